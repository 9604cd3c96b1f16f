/*
 * Tells automatic from manual scheduling; TaskModel.FromMpp maps each task's mode onto it.
 */
namespace Velvario.Graph.Mpp.Models
{
    public enum TaskModes
    {
       AutomaticallyScheduled,
       ManuallyScheduled
    }
}
