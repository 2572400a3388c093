/*
 * Drives this car's Animator on request: most public methods fire one named trigger, while
 * OwlOnboard may vibrate and then clears a waiting flag.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    private Animator _animator;

    private void Awake()
    {
        // Cached once; every method below needs an Animator on this GameObject.
        _animator = GetComponent<Animator>();
    }

    public void Crack()
    {
        _animator.SetTrigger("CarCrack");
    }

    public void Dip()
    {
        _animator.SetTrigger("CarDip");
    }

    public void BreakAway()
    {
        _animator.SetTrigger("CarBreakAway");
    }

    public void FallOff()
    {
        _animator.SetTrigger("CarFallOff");
    }

    public void SquirrelOnboard()
    {
        _animator.SetTrigger("SquirrelOnboard");
    }

    public void OwlOnboard()
    {
        var vm = FindObjectOfType<VibrationsManager>();
        // With no VibrationsManager found, vibration is skipped but the flag below is still
        // cleared.
        if (vm != null) vm.Vibrate(0.5f, 2f);

        _animator.SetBool("WaitingForOwl", false);
    }
}
