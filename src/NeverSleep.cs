/*
 * Keeps the screen awake, since -1 is SleepTimeout.NeverSleep.
 */
using UnityEngine;
public class NeverSleep : MonoBehaviour
{
	private void Awake()
	{
		Screen.sleepTimeout = -1;
	}
}
