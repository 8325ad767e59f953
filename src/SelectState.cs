/*
 * Four selection targets, with the same names and values as ModifyState.
 */
namespace RibbonTests.Icons
{
    public enum SelectState
    {
        Cell, Column, Row, Table
    }
}
