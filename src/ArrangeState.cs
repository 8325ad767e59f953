/*
 * Four arrange choices, implicitly numbered 0 (BringToFront) to 3 (SendBackward).
 */
namespace RibbonTests.Icons
{
    public enum ArrangeState
    {
        BringToFront, BringForward, SendToBack, SendBackward
    }
}
