/*
 * Declares frame-rate counters and a refresh interval on a scene component.
 */
using UnityEngine;

public class FPSLogger : MonoBehaviour {

    int frameCounter = 0;
    double timeCounter = 0;
    double lastFrameRate = 0;
    float refreshTime = 6;
    void Update()
    {
    }
}
