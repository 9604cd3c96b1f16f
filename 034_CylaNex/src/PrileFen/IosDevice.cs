/*
 * Declares two device kinds, phone and pad, as a plain enumeration.
 */
namespace PrileFen
{
    public enum iOSDevice { Phone, Pad }
}
