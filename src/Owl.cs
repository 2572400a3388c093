/*
 * Moves the owl through a fixed sequence, one step per Advance call: a swoop from behind, a second
 * swoop, a landing on the car and a take-off. The swoops play on an Animation held by the parent
 * transform. The landing and the take-off set that parent to a landing pose and fire Animator
 * triggers. ParentToCar, UnParent and MoveOutOfFrame are public hooks that move the owl between
 * the car, its original parent and off screen.
 */
using DG.Tweening;
using UnityEngine;

public class Owl : MonoBehaviour
{
    private enum OwlState
    {
        None,
        SwoopFromBehind,
        SwoopFromRight,
        LandOnCar,
        OnCar
    }

    [SerializeField] private Vector3 _landingStartPos;
    [SerializeField] private Vector3 _landingStartRot;

    private Car _car;
    private Transform _startParent;
    private Animation _parentAnimation;
    private Animator _animator;
    private OwlState _lastState;

    private void Awake()
    {
        _lastState = OwlState.None;
        // The owl must have a parent holding an Animation; that parent is also kept for UnParent.
        _parentAnimation = transform.parent.GetComponent<Animation>();
        _animator = GetComponent<Animator>();
        _car = FindObjectOfType<Car>();
        _startParent = transform.parent;
    }

    private void Update()
    {
    }

    public void Advance()
    {
        // _lastState records the last step run; after the take-off it holds OnCar, and further
        // calls do nothing.
        switch(_lastState)
        {
            case OwlState.None:
                SwoopFromBehind();
                _lastState = OwlState.SwoopFromBehind;
                break;
            case OwlState.SwoopFromBehind:
                SwoopFromRight();
                _lastState = OwlState.SwoopFromRight;
                break;
            case OwlState.SwoopFromRight:
                FlyToCar();
                _lastState = OwlState.LandOnCar;
                break;
            case OwlState.LandOnCar:
                FlyOffCar();
                _lastState = OwlState.OnCar;
                break;
            case OwlState.OnCar:
            default:
                // No action for OnCar state.
                break;
        }
    }

    private void SwoopFromBehind()
    {
        _parentAnimation.Play("ParentSwoopFromBehind");
    }

    private void SwoopFromRight()
    {
        _parentAnimation.Play("ParentSwoopFromLeft");
    }

    private void FlyToCar()
    {
        // The parent's swoop is stopped so it cannot override the landing pose set next.
        _parentAnimation.Stop();
        transform.parent.localPosition = _landingStartPos;
        transform.parent.localEulerAngles = _landingStartRot;
        _animator.SetTrigger("LandOnCar");
    }

    private void FlyOffCar()
    {
        // The owl goes back to its original parent first, so the tweens below move the transform
        // it is attached to again.
        UnParent();

        _parentAnimation.Stop();
        transform.parent.DOLocalMove(_landingStartPos, 0.1f);
        transform.parent.DOLocalRotate(_landingStartRot, 0.1f);
        _animator.SetTrigger("FlyOffCar");
    }

    public void ParentToCar()
    {
        // The Car is looked up again because it can still be null from Awake.
        if (_car == null)
        {
            _car = FindObjectOfType<Car>();
        }
        
        Debug.Log("parent to car");
        transform.SetParent(_car.transform);
        _car.OwlOnboard();
    }

    public void UnParent()
    {
        transform.SetParent(_startParent);
    }

    public void MoveOutOfFrame()
    {
        // The owl ends hidden: the object is deactivated once the 0.3 s move completes.
        transform.DOLocalMove(new Vector3(0.00237475f, 0.04917932f, 0.56f), 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
