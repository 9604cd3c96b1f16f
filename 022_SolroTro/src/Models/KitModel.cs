/*
 * Kit record read from JSON: a number, a landing page and a location, all strings.
 */
namespace SolroTro.Models
{
    public class KitModel
    {
        public string Number { get; set; }
        public string LandingPage { get; set; }

        public string Location { get; set; }
    }
}
