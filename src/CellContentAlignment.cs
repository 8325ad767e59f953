/*
 * Nine cell alignments, ordered row by row from the top; Center is 4.
 */
namespace RibbonTests.Icons
{
    public enum CellContentAlignment
    {
        TopLeft, TopCenter, TopRight, MiddleLeft, Center, MiddleRight, BottomLeft, BottomCenter,
        BottomRight
    }
}
