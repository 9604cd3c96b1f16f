/*
 * Empty NMacMenuItem subclass that inherits all linking and activation behavior unchanged.
 */
namespace Nevron.Nov.Mac
{
	public class NCancelMenuItem : NMacMenuItem
    {
	}
}
