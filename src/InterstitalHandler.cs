/*
 * Plays a rewarded brand-engagement video through the SponsorPay plugin singleton and tells a
 * caller whether it was watched to the end. PlayInterstital stores the callback and either starts
 * a loaded offer or requests one and flags it to start on arrival. Response and error handlers
 * update shared static flags. The result handler invokes the callback once, clears it, and
 * requests the next offer so one stays preloaded.
 */
using System;

using UnityEngine;
	
public class InterstitalHandler
{
	public static bool startAdWhenAvailible = false;
	public static bool isAdAvailible = false;
	public static bool noAdsFound = false;
	public static Action<bool> callback;
	public static bool initialized; // Set once the first offer request has been made
	
	/// <summary>
	/// A later call replaces any callback still waiting for a result.
	/// </summary>
	public static void PlayInterstital(Action<bool> callback)
	{
		InterstitalHandler.callback = callback;
		
		if(!isAdAvailible)
		{
			startAdWhenAvailible = true;
			
			RequestInterstital();
		} 
		else
		{
			SponsorPayPluginMonoBehaviour.PluginInstance.StartBrandEngage();
		}
		
	}
	
	/// <summary>
	/// Each handler is removed before being added, so repeated requests leave one subscription
	/// rather than firing the handler several times.
	/// </summary>
	public static void RequestInterstital()
	{
		noAdsFound = false;
		
		// Initialize the API if we haven't done so already
		if (!initialized)
		{ initialized = true;	}
		
		// Register for auto request callbacks.
		SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageRequestResponseReceived -= new SponsorPay.BrandEngageRequestResponseReceivedHandler(OnSPBrandEngageResponseReceived);
		SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageRequestResponseReceived += new SponsorPay.BrandEngageRequestResponseReceivedHandler(OnSPBrandEngageResponseReceived);
			
		SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageRequestErrorReceived -= new SponsorPay.BrandEngageRequestErrorReceivedHandler(OnSPBrandEngageErrorReceived);
		SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageRequestErrorReceived += new SponsorPay.BrandEngageRequestErrorReceivedHandler(OnSPBrandEngageErrorReceived);
			
		// Register for interstitial result callbacks.
		SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageResultReceived -= new SponsorPay.BrandEngageResultHandler(OnMBEResultReceived);
		SponsorPayPluginMonoBehaviour.PluginInstance.OnBrandEngageResultReceived += new SponsorPay.BrandEngageResultHandler(OnMBEResultReceived);
			
		SponsorPayPluginMonoBehaviour.PluginInstance.RequestBrandEngageOffers( "revive", false );
	}
	
	   public static void OnSPBrandEngageResponseReceived( bool offersAvailable ) 
	   {		  
		  if( offersAvailable ) 
		   {
				// Clearing the flag after starting keeps later preloads from auto-playing.
				if(startAdWhenAvailible)
				{
					SponsorPayPluginMonoBehaviour.PluginInstance.StartBrandEngage();
					startAdWhenAvailible = false;
				}
				
				isAdAvailible = true;
		   } 
		   else 
		   {
				  isAdAvailible = false;
				  // The next request clears this flag, so it tells an empty response apart from
				  // one still pending.
				  noAdsFound = true;
				  
				  Debug.LogWarning("No Brand Offers Availible");
		   }
	   }
	   
	   /// <summary>
	   /// startAdWhenAvailible stays set here, so a later successful response would still start the
	   /// video.
	   /// </summary>
	   public static void OnSPBrandEngageErrorReceived( string message ) 
		{
			isAdAvailible = false;
			Debug.LogError( "Error Aquiring Brand Offer: " + message );
		}
	
	   public static void OnMBEResultReceived( string message ) 
	   {
		    // Only a full view reports true; unknown messages invoke no callback but still reset
		    // state below.
		    switch(message)
			{
				case "CLOSE_FINISHED":
					if(callback != null)
						callback(true);
					break;
				case "CLOSE_ABORTED":
					if(callback != null)
						callback(false);
					break;
				case "ERROR":
					if(callback != null)
						callback(false);
					break;
				default:
					break;
			}
			
			callback = null;
			
			isAdAvailible = false;
			RequestInterstital();
	   }
	
	
	
}
