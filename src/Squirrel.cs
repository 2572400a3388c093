/*
 * Fires the squirrel's Animator triggers and keeps its starting parent and local pose from Awake.
 * Unparent uses them to return the squirrel after it has been attached elsewhere.
 */
using DG.Tweening;
using UnityEngine;

public class Squirrel : MonoBehaviour
{
    private Transform _startParent;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private Animator _animator;
    
    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _startParent = transform.parent;
        _startPosition = transform.localPosition;
        _startRotation = transform.localRotation;
    }

    public void JumpOffTree()
    {
        _animator.SetTrigger("JumpOffTree");
    }

    public void TriggerAnimation(string trigger)
    {
        // The trim lets a name with surrounding spaces, such as " JumpOffTree ", still match the
        // trigger.
        trigger = trigger.Trim();
        _animator.SetTrigger(trigger);
    }

    public void Unparent()
    {
        transform.SetParent(_startParent);
        // Position and rotation ease back together over 0.3 s.
        transform.DOLocalMove(_startPosition, 0.3f).SetEase(Ease.InOutQuad);
        transform.DOLocalRotateQuaternion(_startRotation, 0.3f).SetEase(Ease.InOutQuad);
    }
}
