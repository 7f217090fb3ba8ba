using UnityEngine;
using System.Collections.Generic;
using Swrve;
using Swrve.Messaging;

/// <summary>
/// Starts the Swrve SDK at scene start and turns push-notification and custom-button actions into
/// menu navigation. Both listeners write a destination string into the static
/// menuRoutingDestination and call HandleMenuRouteRequest. That method acts only while the game is
/// in the menu state; otherwise the destination stays stored for a later call. Matched routes clear
/// the destination and, for friends and events, leave a sub-destination in
/// menuRoutingInternalDestination for the opened screen.
/// </summary>
public class SwrveManager : MonoBehaviour {

    /// <summary>
    /// Substrings matched against the routing destination with Contains, so "events" matches
    /// "event" and "friends" matches "friend".
    /// </summary>
    public readonly static string routeMountsString = "mount";
    public readonly static string routeEventsString = "event";
    public readonly static string routeMessagesString = "message";
    public readonly static string routeFriendsString = "friend";
    public readonly static string routeNinjaString = "title";
    /// <summary>
    /// Pending route set by notification or deep-link handlers; empty means nothing to do.
    /// </summary>
    public static string menuRoutingDestination = string.Empty;
    public static string menuRoutingInternalDestination = string.Empty;
    public GameObject SwrvePrefab_iOS;
    public GameObject SwrvePrefab_Android;


    // Used to initialize the SDK as early as possible during start-up.
    private void Awake()
    {   
        // The SDK is set up only when the Android prefab is assigned.
        if (SwrvePrefab_Android != null)
        {
            GameObject swrveComponent = Instantiate(SwrvePrefab_Android);
            swrveComponent.transform.SetParent(gameObject.transform);
            SwrveComponent swrve = swrveComponent.GetComponent<SwrveComponent>();
            // Listeners and the user id are set before Init so they are in place when the SDK
            // starts.
            swrve.SDK.PushNotificationListener = new CustomPushNotificationListener();
            swrve.SDK.GlobalCustomButtonListener = new CustomSwrveDeepLinkListener();
            swrve.Config.UserId = SystemInfo.deviceUniqueIdentifier.Trim();
            swrve.Init(0, "YOUR_SWRVE_API_KEY");

        }
    }

    public static void HandleMenuRouteRequest()
    {

        // Returns with the destination kept when global data is not ready yet, so a later call can
        // still route.
        if (string.IsNullOrEmpty(menuRoutingDestination) || PublicHolder.Instance.GlobalData == null)
        {
            return;
        }

        // Outside the menu state nothing happens and the destination stays pending.
        if (GameState.Menu == PublicHolder.Instance.GlobalData.theGameState)
        {
            // The checks run in a fixed order, so a destination holding several keys takes the
            // first match; "friend_message" routes through the friend branch.
            if (menuRoutingDestination.Contains(routeMountsString))
            {
                CSBtnManager.singleBtnManager.ClickDragon();
                menuRoutingDestination = string.Empty;
            }
            else if (menuRoutingDestination.Contains(routeNinjaString))
            {
                CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
                menuRoutingDestination = string.Empty;
            }
            else if (menuRoutingDestination.Contains(routeFriendsString))
            {
                CSBtnManager.singleBtnManager.ClickMessage();
                menuRoutingDestination = string.Empty;
                // Friends share the message screen, and this value tells the screen to show the
                // friends view.
                menuRoutingInternalDestination = "friends";
            }
            else if (menuRoutingDestination.Contains(routeEventsString))
            {
                CSBtnManager.singleBtnManager.ClickMission();
                menuRoutingDestination = string.Empty;
                menuRoutingInternalDestination = "events";
            }
            else if (menuRoutingDestination.Contains(routeMessagesString))
            {
                CSBtnManager.singleBtnManager.ClickMessage();
                menuRoutingDestination = string.Empty;
            }
        }
    }
}

public class CustomPushNotificationListener : ISwrvePushNotificationListener
{
    public void OnNotificationReceived(System.Collections.Generic.Dictionary<string, object> notificationJson)
    {
        // User code
    }

    public void OnOpenedFromPushNotification(System.Collections.Generic.Dictionary<string, object> notificationJson)
    {
        // User code
        if (notificationJson.ContainsKey("launch_at"))
        {
            // launch_at takes precedence over message; its value becomes the routing destination
            // unchanged.
            string navigateTarget = notificationJson["launch_at"].ToString();
            Debug.Log("PUSH-LAUNCH: " + navigateTarget);
            SwrveManager.menuRoutingDestination = navigateTarget;
            SwrveManager.HandleMenuRouteRequest();
        }
        else if (notificationJson.ContainsKey("message"))
        {
            string message = notificationJson["message"].ToString(); 
            Debug.Log("PUSH-LAUNCH: " + message);
            // The case-sensitive match on "Mount" maps free-text messages to the mounts route, and
            // messages without it do not route.
            if (message.Contains("Mount") == true)
            {
    
                SwrveManager.menuRoutingDestination = SwrveManager.routeMountsString;
                SwrveManager.HandleMenuRouteRequest();
            }
        }
    }
}

public class CustomSwrveDeepLinkListener : ISwrveCustomButtonListener
{
    /// <summary>
    /// Any custom button action is used as the destination, and it routes only if it contains one
    /// of the route keys.
    /// </summary>
    public void OnAction(string customAction)
    {
        Debug.Log("RECIEVED DEEP LINK: " + customAction);

        SwrveManager.menuRoutingDestination = customAction;
        SwrveManager.HandleMenuRouteRequest();
    }
}
