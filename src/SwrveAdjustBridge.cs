/*
 * Starts the Adjust SDK in the Sandbox environment. Each attribution change is forwarded to Swrve
 * as user attributes with keys prefixed "swrve.".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SwrveAdjustBridge : MonoBehaviour
{
    void Start()
    {
        com.adjust.sdk.AdjustConfig config = new com.adjust.sdk.AdjustConfig("YOUR_ADJUST_APP_TOKEN", com.adjust.sdk.AdjustEnvironment.Sandbox);

        config.setAttributionChangedDelegate(AttributionChangedDelegate, "Adjust");

        com.adjust.sdk.Adjust.start(config);
    }

    public void AttributionChangedDelegate(com.adjust.sdk.AdjustAttribution data)
    {

        // Null or empty attribution fields become empty strings before they are stored.
        String activityKind = !string.IsNullOrEmpty(data.clickLabel) ? data.clickLabel : string.Empty;
        String network = !string.IsNullOrEmpty (data.network) ? data.network : string.Empty;
        String campaign = !string.IsNullOrEmpty(data.campaign) ? data.campaign : string.Empty;
        String adgroup = !string.IsNullOrEmpty(data.adgroup) ? data.adgroup : string.Empty;
        String creative = !string.IsNullOrEmpty(data.creative) ? data.creative : string.Empty;
        String trackerName = !string.IsNullOrEmpty(data.trackerName) ? data.trackerName : string.Empty;
        String trackerToken = !string.IsNullOrEmpty(data.trackerToken) ? data.trackerToken : string.Empty;

        // A fresh dictionary on each callback keeps the Add calls from throwing on duplicate keys.
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        // This uses the raw fields, and C# concatenation treats null as empty: campaign "spring"
        // and creative "banner" give "spring.banner", and both null give ".".
        attributes.Add("swrve.referrer_id", data.campaign + "." + data.creative);
        attributes.Add("swrve.activityKind", activityKind);
        attributes.Add("swrve.network", network);
        attributes.Add("swrve.campaign", campaign);
        attributes.Add("swrve.adgroup", adgroup);
        attributes.Add("swrve.creative", creative);
        attributes.Add("swrve.trackerName", trackerName);
        attributes.Add("swrve.trackerToken", trackerToken);

        SwrveComponent.Instance.SDK.UserUpdate(attributes);
    }
}
