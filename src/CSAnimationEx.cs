/*
 * Plays an animation clip as a coroutine, so it must be started with StartCoroutine. With
 * useTimeScale true it only calls Play. Otherwise it advances the clip by hand using
 * Time.realtimeSinceStartup, which ignores Time.timeScale, so the clip still moves when timeScale
 * is 0.
 */
using System;using SmoothMoves;
using System.Collections;

using UnityEngine;

public class CSAnimationEx: MonoBehaviour
{
    public IEnumerator Play(Animation animation, string clipName, bool useTimeScale)
    {
        if (!useTimeScale)
        {
            AnimationState _currState = animation[clipName];
            
            bool isPlaying = true;
            float _progressTime = 0F;
            float _timeAtLastFrame = 0F;
            float _timeAtCurrentFrame = 0F;
            float deltaTime = 0F;
            
            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;

            
            _progressTime += deltaTime;
            // Normalized time is elapsed over length, e.g. 0.5 s into a 2 s clip gives 0.25, and
            // Sample applies that pose at once.
            _currState.normalizedTime = _progressTime / _currState.length;
            animation.Sample();
            
            
            
            // A non-looping clip ends once elapsed reaches its length. A looping one resets to
            // zero and keeps the coroutine running indefinitely.
            if (_progressTime >= _currState.length)
            {
                if (_currState.wrapMode != WrapMode.Loop)
                    isPlaying = false;
                else
                    _progressTime = 0.0f;
            }
            
            yield return new WaitForEndOfFrame();
            }
            yield return null;
        }
        else
        {
            animation.Play(clipName);
        }
    }
}
