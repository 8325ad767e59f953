/*
 * Four modify targets, numbered Cell 0, Column 1, Row 2 and Table 3.
 */
namespace RibbonTests.Icons
{
    public enum ModifyState
    {
        Cell, Column, Row, Table
    }
}
