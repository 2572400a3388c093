using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Last step of quitting to the title: reloads scene 0, unpaused and at normal speed.
/// </summary>
public class LoadingHandler : MonoBehaviour
{
	public void Reload()
	{
		// The load takes effect at the end of the frame, so the title starts with these cleared.
		GameEngine.Paused = false;
		Time.timeScale = 1f;
		SceneManager.LoadScene(0);
	}
}
