/*
 * Holds the settings for dates shown on progress lines: a show flag, an integer Value, a label
 * font and the owning MPPFile.
 */
namespace ValdeTra.Mpp
{
    public class ProgressLinesDateDisplay
    {
        private MPPFile mFile;

        private bool mShow;
        public bool Show
        {
            get { return this.mShow; }
            set { this.mShow = value; }
        }

        private int mValue;
        public int Value
        {
            get { return this.mValue; }
            set { this.mValue = value; }
        }

        private MPPFont mLabel;
        public MPPFont Label
        {
            get { return this.mLabel; }
            set { this.mLabel = value; }
        }

        public MPPFile File
        {
            get { return this.mFile; }
            set { this.mFile = value; }
        }

        /// <summary>
        /// Defaults to hidden, Value 26 and an 8-point regular Arial label; the file reference is
        /// stored as given.
        /// </summary>
        public ProgressLinesDateDisplay(MPPFile mFile)
	    {
            this.mFile = mFile;
            this.Show = false;
            this.Value = 26;
            this.Label = MPPFont.Get("Arial", 8, MPPFontStyle.Regular);
	    }
    }
}
