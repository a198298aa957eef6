/*
 * One enum of image kinds; its only value is UNKNOWN.
 */
namespace Bralefen.User.Inventory
{
    public enum ImageType
    {
        UNKNOWN,
    }
}
