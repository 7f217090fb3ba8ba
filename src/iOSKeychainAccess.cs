/*
 * Static guest ID hooks: saving does nothing and reading returns empty.
 */
using UnityEngine;

public class iOSKeychainAccess : MonoBehaviour
{
    public static void SaveGuestIDToKeychain(string guestID)
    {
    }

    public static string GetGuestIDFromKeychain()
    {
        return string.Empty;
    }
}
