/*
 * Defines three horizontal alignments, numbered 0 to 2: left, center, right.
 */
namespace ValdeTra.Mpp
{
    public enum AlignTypes { Left, Center, Right }
}
