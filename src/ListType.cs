/*
 * Three list styles; Bullets is 0, so it is the enum's default value.
 */
namespace RibbonTests.Icons
{
    public enum ListType
    {
        Bullets, Numbers, Multilevel
    }
}
