/*
 * Four directions, numbered Up 0 through Right 3 in declaration order.
 */
namespace RibbonTests.Icons
{
    public enum ModifyDirection
    {
        Up, Down, Left, Right
    }
}
