/*
 * Data holders for a virtual-currency response. VCSResponse pairs the inherited success flag with
 * either a RequestError (type, code, message) or a SuccessfulCurrencyResponse describing the
 * latest transaction: its id, the coin delta as a double, and the currency id and name.
 */
using System;

namespace SponsorPay
{
    public class VCSResponse : AbstractResponse
    {
        public VCSResponse()
        { }

        public RequestError error { get; set; }
        public SuccessfulCurrencyResponse transaction { get; set; }
    }

    public class SuccessfulCurrencyResponse
    {
        public SuccessfulCurrencyResponse()
        { }

        public string LatestTransactionId { get; set; }
        public double DeltaOfCoins { get; set; }
        public string CurrencyId { get; set; }
        public string CurrencyName { get; set; }
    }

    public class RequestError
    {
        public RequestError()
        {
        }

        public string Type { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
