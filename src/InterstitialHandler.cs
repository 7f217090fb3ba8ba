/*
 * Wraps the SponsorPay plugin in static state to play "revive" video ads and to run an offer wall
 * that credits jade. PlayInterstitial stores the caller's callback. It plays at once if an ad is
 * already loaded; otherwise it sets startAdWhenAvailable and requests one, and the response
 * handler starts playback when offers arrive. When playback ends, the result handler reports true
 * only for a finished view, clears the callback and requests the next ad so one is preloaded.
 * Offer wall results trigger CSOfferWall.CheckCoins, and a positive currency delta is credited on
 * the server before the bank is synced.
 */
using System;
using UnityEngine;

public class InterstitialHandler
{
    public static bool startAdWhenAvailable = false;
    public static bool isAdAvailable = false;
    public static bool noAdsFound = false;
    public static Action<bool> callback;

    public static bool initialized = false;
    public static bool initializedCallbacks = false;

    /// <summary>
    /// Each call replaces the stored callback, so an earlier caller whose ad never finished is not
    /// notified.
    /// </summary>
    public static void PlayInterstitial(Action<bool> callback)
    {
        InterstitialHandler.callback = callback;

        if(isAdAvailable)
        {
            //play ad
            SponsorPayPluginMonoBehaviour.PluginInstance.StartBrandEngage();
        }
        else
        {
            //start ad when available
            startAdWhenAvailable = true;
            RequestInterstitial();
        }
    }

    public static void RequestInterstitial()
    {
        noAdsFound = false;

        if (!initialized)
        {
            initialized = true;
        }

        // Handlers are subscribed only once; subscribing on every request would run each handler
        // several times per event.
        if (!initializedCallbacks)
        {
            SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
            SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageResultReceived += OnMBEResultReceived;
            SponsorPayPluginMonoBehaviour.PluginInstance.OnOfferWallResultReceived += OnOFWResultReceived;
            SponsorPayPluginMonoBehaviour.PluginInstance.OnSuccessfulCurrencyRequestReceived += OnSuccessfulCurrencyRequestReceived;
            SponsorPayPluginMonoBehaviour.PluginInstance.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;

            initializedCallbacks = true;
        }

        SponsorPayPluginMonoBehaviour.PluginInstance.RequestBrandEngageOffers("revive", false);
    }

    public static void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        if (offersAvailable)
        {
            // Clearing the pending flag after starting means later responses only mark the ad as
            // available.
            if (startAdWhenAvailable)
            {
                SponsorPayPluginMonoBehaviour.PluginInstance.StartBrandEngage();
                startAdWhenAvailable = false;
            }
            isAdAvailable = true;
        }
        else
        {
            // noAdsFound stays true until the next RequestInterstitial resets it.
            isAdAvailable = false;
            noAdsFound = true;
        }
    }

    /// <summary>
    /// An error leaves startAdWhenAvailable set, so a pending play still starts if a later response
    /// brings offers.
    /// </summary>
    public static void OnSPBrandEngageErrorReceived(string message)
    {
        isAdAvailable = false;
    }

    /// <summary>
    /// Only "CLOSE_FINISHED" reports true; aborts, errors and any other message report false.
    /// </summary>
    public static void OnMBEResultReceived(string message)
    {
        switch (message)
        {
            case "CLOSE_FINISHED":
                {
                    if (callback != null)
                        callback(true);

                    break;
                }
            case "CLOSE_ABORTED":
                {
                    if (callback != null)
                        callback(false);

                    break;
                }
            case "ERROR":
                {
                    if (callback != null)
                        callback(false);

                    break;
                }
            default:
                {
                    if (callback != null)
                        callback(false);

                    break;
                }
        }

        // The callback is cleared so it cannot fire twice. A new request follows, so the next
        // PlayInterstitial can start as soon as offers arrive.
        callback = null;
        isAdAvailable = false;
        RequestInterstitial();
    }

    //OfferWall

    public static void ShowOfferWall(string customCurrencyName = null)
    {
        SponsorPayPluginMonoBehaviour.PluginInstance.LaunchOfferWall(customCurrencyName);
    }

    public static void RequestNewCoins(string credentialsTokens = "null", string currencyName = "Jade", string currencyID = "jade")
    {
        SponsorPayPluginMonoBehaviour.PluginInstance.RequestNewCoins();
    }

    public static void OnOFWResultReceived(string message)
    {
        CSOfferWall.CheckCoins();
    }

    public static void OnSuccessfulCurrencyRequestReceived(SponsorPay.SuccessfulCurrencyResponse response)
    {
        Debug.Log("Coins received: " + response.DeltaOfCoins); 

        // Only positive deltas are credited; zero or negative deltas are ignored, which also keeps
        // the uint cast in range.
        if (response.DeltaOfCoins > 0)
        {
            PublicHolder.Instance.GlobalData.client.AddJade(PublicHolder.Instance.GlobalData.myId, (uint)response.DeltaOfCoins, true);
            PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();

            CSOfferWall.CheckedCoins();
        }
    }

    public static void OnSPDeltaOfCoinsRequestFailed(SponsorPay.RequestError error)
    {
        Debug.Log("Request Coin Error: " + error.Message);
    }
}
