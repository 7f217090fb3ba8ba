/*
 * Base class for the SponsorPay response types, carrying only a success flag.
 */
namespace SponsorPay
{
    public class AbstractResponse
    {
        public AbstractResponse() {}

        public bool success { get; set; }
    }
}
