/*
 * Names three platform kinds as enum values: macOS, Windows and web.
 */
namespace Velvario.Graph.Mpp.Models
{
    public enum PlatformType
    {
       MacOS,
       Windows,
       Web,
    }
}
