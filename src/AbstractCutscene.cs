/*
 * Base for cutscenes. Play starts every listed Animation, switches the view from the main camera
 * to the scene camera and flips each listed object's active state. Stop reverses the camera change
 * and flips the same objects again. Subclasses supply GetLength.
 */
using UnityEngine;

public abstract class AbstractCutscene : MonoBehaviour, ICutscene
{
	[SerializeField] protected Animation[] _componentsToPlay;
	[SerializeField] protected GameObject[] _objectsToToggle;
    [SerializeField] protected Camera _mainCamera;
    [SerializeField] protected Camera _sceneCamera;

	public abstract float GetLength();
	
	public virtual void Play()
	{
		for (int i = 0; i < _componentsToPlay.Length; i++)
		{
			_componentsToPlay[i].Play();
		}
		
		_mainCamera.enabled = false;
		_sceneCamera.gameObject.SetActive(true);

		for (int i = 0; i < _objectsToToggle.Length; i++)
		{
			// The objects are flipped rather than set, so one Stop after one Play returns each
			// object to its state from before Play.
			_objectsToToggle[i].SetActive(!_objectsToToggle[i].activeSelf);
		}
	}

	public virtual void Stop()
	{
		for (int i = 0; i < _objectsToToggle.Length; i++)
		{
			_objectsToToggle[i].SetActive(!_objectsToToggle[i].activeSelf);
		}

		_mainCamera.enabled = true;
		_sceneCamera.gameObject.SetActive(false);

	}
}
