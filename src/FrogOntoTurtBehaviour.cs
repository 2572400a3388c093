/*
 * Finds the Tortoise when the state starts and, when the state ends, reparents the animated object
 * onto the tortoise's ParentJoint so it moves with that joint.
 */
using UnityEngine;

public class FrogOntoTurtBehaviour : StateMachineBehaviour
{
    private Tortoise _tortoise;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _tortoise = FindObjectOfType<Tortoise>();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.SetParent(_tortoise.ParentJoint);
    }
}
