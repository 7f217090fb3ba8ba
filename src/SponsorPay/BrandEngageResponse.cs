/*
 * Response for a brand-engage offer check: whether offers are available, plus an error text.
 */
namespace SponsorPay
{
    public class BrandEngageResponse : AbstractResponse
    {
        public BrandEngageResponse()
        {
        }

        public string error { get; set; }
        public bool offersAvailable { get; set; }
    }
}
