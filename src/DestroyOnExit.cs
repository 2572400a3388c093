/*
 * Destroys the animated GameObject once the Animator leaves this state.
 */
using UnityEngine;

public class DestroyOnExit : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}
