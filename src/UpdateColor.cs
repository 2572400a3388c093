/*
 * Sets the _TintColor property on this renderer's own material whenever UpdateColour is called,
 * unless updates have been paused with ToggleIgnoreUpdate.
 */
using UnityEngine;

public class UpdateColor : MonoBehaviour {
    private Material _mat;

    private int _propertyID;

    private bool _ignoreUpdate;

    private void Awake() {
        _propertyID = Shader.PropertyToID("_TintColor");
        _mat = GetComponent<Renderer>().material;
    }

    public void ToggleIgnoreUpdate(bool ignoreUpdate) {
        _ignoreUpdate = ignoreUpdate;
    }

    public void UpdateColour(Color color) {
        // Also skips quietly when Awake found no material.
        if (_mat == null || _ignoreUpdate) {
            return;
        }

        _mat.SetColor(_propertyID, color);
    }
}
