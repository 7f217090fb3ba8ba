/*
 * Copies each tweened position into this object's local position.
 */
using UnityEngine;


public class EvolutionTweenHelper :MonoBehaviour
{
	private void _Tween_OnTweenUpdate(Vector3 position)
	{
		transform.localPosition = position;
    }
}
