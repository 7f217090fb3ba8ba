/*
 * Keeps a scene's initialization from running twice, and takes support reply count callbacks,
 * storing the count and raising a local notification.
 */
using UnityEngine;

public class InitializationManager : MonoBehaviour
{
    public GameObject disableObject; //disable this to prevent multiple initialization (useful for deep link)
    public static int HelpshiftNotificationCount = 0;
    
    static bool hasInitialized = false;

    /// <summary>
    /// The static flag outlives this instance. The first Awake only records it, and any later
    /// instance with disableObject assigned deactivates that object instead.
    /// </summary>
    void Awake()
    {
        if(disableObject != null && hasInitialized)
        {
            //disable this
            disableObject.SetActive(false);
        }
        else
        {
            hasInitialized = true;
        }
    }

    // callback from HelpshiftClient plugin
    public void didReceiveNotificationCount(string count)
    {
        // Text that doesn't parse leaves the count at 0.
        int.TryParse(count, out HelpshiftNotificationCount);

        if (NativePlugin.instance != null)
            NativePlugin.instance.ShowNotification("You have recieved a reply from Customer Service!", 0, "Speedy Ninja - Customer Service Reply", "Reply Recieved");
    }
}
