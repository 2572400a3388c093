/*
 * Destroys its GameObject when another PersistentSound already exists, and adds an AudioListener
 * child if the scene has none.
 */
using UnityEngine;

public class PersistentSound : MonoBehaviour
{
    private void Awake ()
    {
	if (FindObjectsOfType <PersistentSound> ().Length > 1)
	{
	    // Destroy takes effect later in the frame, so the listener check below still runs for this
	    // copy.
	    Destroy (gameObject);
	}

	if (FindObjectOfType <AudioListener> () == null)
	{
	    GameObject audioListenerGo = new GameObject ("AudioListener");
	    audioListenerGo.transform.parent = transform;
	    audioListenerGo.transform.localPosition = Vector3.zero;
	    audioListenerGo.AddComponent <AudioListener> ();
	}

    }
}
