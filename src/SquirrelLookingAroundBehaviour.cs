/*
 * Counts entries into this state and fires RunUpTree on a randomly chosen entry.
 */
using UnityEngine;

public class SquirrelLookingAroundBehaviour : StateMachineBehaviour
{
    private int _numTimesIn;
    private int _targetTimesLookingAround = -1;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_targetTimesLookingAround == -1)
        {
            // The int overload excludes 5, so the target is 3 or 4, picked once per instance.
            _targetTimesLookingAround = Random.Range(3, 5);
        }

        _numTimesIn++;
        if (_numTimesIn == _targetTimesLookingAround)
        {
            animator.SetTrigger ("RunUpTree");
        }
    }
}
