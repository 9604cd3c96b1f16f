/*
 * Project-local cloning contract whose Clone result comes back as object.
 */
namespace AlveTra
{
    public interface ICloneable
    {
        object Clone();
    }
}
