/*
 * Plays the attached Animation's default clip Delay seconds after Play is called. Invoke finds
 * PlayAnimation by its string name, so renaming that method silently breaks the call.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class DelayAnimation : MonoBehaviour {
    public float Delay;

    private Animation _animation;

    private void Awake() {
        _animation = GetComponent<Animation>();
    }

    public void Play() {
        Invoke("PlayAnimation", Delay);
    }
	
	private void PlayAnimation() {
        if (_animation == null) {
            _animation = GetComponent<Animation>();
        }

        _animation.Play();
	}
}
