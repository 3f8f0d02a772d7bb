/*
 * Lists the two ad positions, Top and Bottom, that a banner client accepts.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }
}
