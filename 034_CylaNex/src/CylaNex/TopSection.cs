/*
 * Base for a fixed-height section drawn from a project file; subclasses such as SCurveTopSection
 * implement Draw using m_File and Height.
 */
using ValdeTra.Mpp;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public abstract class TopSection
    {
        public readonly float Height;
        protected readonly MPPFile m_File;

        public TopSection(MPPFile file, float height)
        {
            m_File = file;
            Height = height;
        }

        public abstract void Draw(Graphics g);
    }
}
