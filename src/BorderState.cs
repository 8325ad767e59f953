/*
 * Twelve border choices, numbered 0 (Bottom) through 11 (DiagonalUp) in order.
 */
namespace RibbonTests.Icons
{
    public enum BorderState
    {
        Bottom, Top, Left, Right, None, All, Outside, Inside, Horizontal, Vertical, DiagonalDown,
        DiagonalUp
    }
}
