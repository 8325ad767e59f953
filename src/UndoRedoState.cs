/*
 * Two history actions; Undo is 0 and the default, and Redo is 1.
 */
namespace RibbonTests.Icons
{
    public enum UndoRedoState
    {
        Undo, Redo
    }
}
