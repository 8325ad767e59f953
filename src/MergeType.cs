/*
 * Three merge choices, numbered Merge 0, Split 1 and SplitTable 2.
 */
namespace RibbonTests.Icons
{
    public enum MergeType
    {
        Merge, Split, SplitTable
    }
}
