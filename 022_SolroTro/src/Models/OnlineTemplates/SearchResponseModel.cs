/*
 * One search hit: a name, a description, and address strings for a project file and an image.
 */
namespace SolroTro.Models.OnlineTemplates
{
    public class SearchResponseModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string MppUrl { get; set; }
        public string ImageUrl { get; set; }
    }
}
