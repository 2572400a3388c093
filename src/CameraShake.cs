/*
 * Jitters the local position for a moment after Shake, then rests it at zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	private float _shake;
	[SerializeField] private float _shakeAmount = 0.02f;
	[SerializeField] private float _decreaseFactor = 0.1f;

	public void Shake() {
		// With _decreaseFactor at 0.1 per second this lasts 1 s (0.1 / 0.1).
		_shake = 0.1f;
	}

	// Update is called once per frame
	private void Update () {
		if (_shake > 0)
		{
			transform.localPosition = Random.insideUnitSphere * _shakeAmount;
			_shake -= Time.deltaTime * _decreaseFactor;
		}
		else
		{
			_shake = 0f;
			transform.localPosition = Vector3.zero;
		}
	}
}
