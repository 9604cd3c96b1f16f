namespace SolroTro.Funks
{
    public static class ExternalFunkLinkBuilder
    {
        /// <summary>
        /// The id is written as decimal text, so 42 gives "...RedirectToFunk.aspx?id=42".
        /// </summary>
        public static string GetLink(int id)
        {                                                                       
            return string.Format("https://www.planning-service.example/hfunks/RedirectToFunk.aspx?id={0}", id);
        }
    }
}
