/*
 * Five playback states; Play is 0 and the default, and Skip is 4.
 */
namespace RibbonTests.Icons
{
    public enum PlayStateType
    {
        Play, Pause, Resume, Stop, Skip
    }
}
