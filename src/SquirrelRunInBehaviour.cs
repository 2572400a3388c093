/*
 * Caches the EffectsManager when the run-in state starts and calls SquirrelInTree on it when the
 * state ends.
 */
using UnityEngine;

public class SquirrelRunInBehaviour : StateMachineBehaviour
{
    private EffectsManager _effects;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _effects = FindObjectOfType<EffectsManager>();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _effects.SquirrelInTree();
    }
}
