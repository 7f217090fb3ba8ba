/*
 * Keeps this object alive across scene loads once it starts.
 */
using UnityEngine;

public class PluginManager : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
