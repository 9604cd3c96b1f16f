/*
 * Clone contract under this namespace; adds nothing to System.ICloneable.
 */
namespace ValdeTra.Support.Collections
{
    public interface ICloneable : System.ICloneable
    {
    }
}
