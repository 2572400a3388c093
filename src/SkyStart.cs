using UnityEngine;
using DG.Tweening;

/// <summary>
/// Fades the material's tint towards StartColour. The colour is written to the material only while
/// a fade is running.
/// </summary>
public class SkyStart : MonoBehaviour
{
    public Color StartColour;
    
    private Material _mat;
    private Color _currentColour = Color.white;
    private bool _transitioning;
    int _propertyID;

    void Awake()
    {
        // The property id is looked up once so that Update does not hash the name every frame.
        _propertyID = Shader.PropertyToID("_TintColor"); //cache the id of the tint colour property
        // Renderer.material gives this object its own material instance, so the tint does not
        // change other renderers.
        _mat = GetComponent<Renderer>().material;
    }

    public void FadeToColor(float time = 3.5f)
    {
        //start transition
        _transitioning = true;

        //kill tween in case one is currently running
        DOTween.Kill(this);

        //Fade over duration and then stop changing the colour every frame at the end
        DOTween.To(()=>_currentColour, x=> _currentColour = x, StartColour, time).SetTarget(this).OnComplete(SetTransitioningFalse);
    }

    void SetTransitioningFalse()
    {
        _transitioning = false;
    }

    void Update()
    {
        // Outside a fade the material is left untouched, so any colour set by other code stays in
        // place.
        if(_transitioning)
        {
            _mat.SetColor(_propertyID, _currentColour);
        }
    }
}
