using System.Collections.Generic;

namespace Swrve
{
    /// <summary>
    /// A wrapper around basic Unity only features that allows us to re-use more code in a .NET environment.
    /// </summary>
    public static class CrossPlatformUtils
    {
        public static UnityEngine.WWW MakeWWW(string url, byte[] encodedData, Dictionary<string, string> headers)
        {
            // Unity's WWW sends a POST when encodedData is non-null and a GET when it is null.
            return new UnityEngine.WWW(url, encodedData, headers);
        }
    }
}
