/*
 * Draws this object in place of the hidden system pointer, following the mouse each frame in world
 * space at the depth it started at.
 */
using UnityEngine;
using DG.Tweening;

public class Cursor : MonoBehaviour
{
    [SerializeField] private Camera _camera;

    private float _zPosition;

    void Awake()
    {
        _zPosition = transform.position.z;
        UnityEngine.Cursor.visible = false;
    }

    private void Update()
    {
        // Input.mousePosition has z of 0, so the projected point sits at the camera's depth and
        // only its x and y are used.
        Vector3 mousePosition = _camera.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(mousePosition.x + 0.4f, mousePosition.y - 0.4f, _zPosition);
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            UnityEngine.Cursor.visible = false;
    }
}
