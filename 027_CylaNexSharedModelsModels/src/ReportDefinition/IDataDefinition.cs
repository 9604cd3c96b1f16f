/*
 * Contract for definitions that return a hash code through GetDataDefinitionHashCode.
 */
namespace CylaNex.SharedModels.Models.ReportDefinition
{
    public interface IDataDefinition
    {
        int GetDataDefinitionHashCode();
    }
}
