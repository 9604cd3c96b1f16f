/*
 * Names three resource kinds as enum values: work, material and cost.
 */
namespace Velvario.Graph.Mpp.Models
{
    public enum ResourceTypes
    {
        Work,
        Material,
        Cost,
    }
}
