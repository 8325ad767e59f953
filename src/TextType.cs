/*
 * Ten text actions, numbered Grow 0 through ChangeCase 9 in order.
 */
namespace RibbonTests.Icons
{
    public enum TextType
    {
        Grow, Shrink, Bold, Italic, Underline, Strikethrough, ClearFormatting, Superscript,
        Subscript, ChangeCase
    }
}
