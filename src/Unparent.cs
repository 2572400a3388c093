/*
 * When the state ends, returns the animated object's Squirrel, if it has one, to its starting
 * parent and pose.
 */
using UnityEngine;

public class Unparent : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Squirrel squirrel = animator.GetComponent<Squirrel>();
        if (squirrel != null)
        {
            squirrel.Unparent();
        }
    }
}
