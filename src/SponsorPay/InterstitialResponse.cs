/*
 * Two response shapes: one reports whether interstitial ads are available, the other reports why a
 * shown interstitial closed. Both carry an error string and the inherited success flag.
 */
namespace SponsorPay
{
    public class InterstitialResponse : AbstractResponse
    {
        public InterstitialResponse()
        {
        }

        public string error { get; set; }
        public bool adsAvailable { get; set; }
    }

    public class InterstitialAdStatus : AbstractResponse
    {
        public InterstitialAdStatus()
        {
        }

        public string error { get; set; }
        public string closeReason { get; set; }
    }
}
