/*
 * Exposes the MPPFile that an implementing object is attached to.
 */
using ValdeTra.Mpp;
namespace Velvario.ProjectMac
{
public interface IAttachedMpp
{
    MPPFile MppFile { get; }
}
}
