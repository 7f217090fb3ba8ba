/*
 * Offers one public method that opens a fixed Twitter page through Application.OpenURL.
 */
using UnityEngine;

public class DialogURLRouter : MonoBehaviour {

    public void RouteToTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleGameAccount");
    }
}
