namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// A set of images picked by index; the platform loads them at start.
    /// </summary>
    public class ImageList
    {
        public Image[] Images;
        public Color TransparentColor { get; set; }

        public void Dispose()
        {
            if (Images == null) return;
            foreach (var image in Images)
            {
                image?.Dispose();
            }
        }
    }
}
