/*
 * Provides a coroutine wait measured in real time, so it is unaffected by Time.timeScale.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{

	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}

}
