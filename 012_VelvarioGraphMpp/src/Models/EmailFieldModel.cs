/*
 * Plain pair of a field name and its value, both strings.
 */
namespace Velvario.Graph.Mpp.Models;

public class EmailFieldModel
{
    public string FieldName { get; set; }
    public string Value { get; set; }
}
