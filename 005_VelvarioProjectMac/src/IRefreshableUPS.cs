/*
 * Implementers refresh their UI through a single RefreshUIUPS call.
 */
namespace Velvario.ProjectMac
{
public interface IRefreshableUPS
{
    void RefreshUIUPS ();
}
}
