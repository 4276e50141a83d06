/*
 * Lists native ad formats; CustomTemplate is the only one declared.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate,
    }
}
