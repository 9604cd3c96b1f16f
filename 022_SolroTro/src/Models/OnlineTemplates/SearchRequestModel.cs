/*
 * Search input made of a query string and an integer priority.
 */
namespace SolroTro.Models.OnlineTemplates
{
    public class SearchRequestModel
    {	
        public string Query { get; set; }

        public int Priority { get; set; }		
    }
}
