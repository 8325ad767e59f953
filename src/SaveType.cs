/*
 * Two save choices; Save is 0 and the default, and SaveAs is 1.
 */
namespace RibbonTests.Icons
{
    public enum SaveType
    {
        Save, SaveAs
    }
}
