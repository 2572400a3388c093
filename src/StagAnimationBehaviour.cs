/*
 * On entering its state, reports the DeerAnimationState chosen in the inspector to the
 * AnimationManager, and skips the report when there is none.
 */
using UnityEngine;

public class StagAnimationBehaviour : StateMachineBehaviour
{
    [SerializeField] private DeerAnimationState _animationState;
    private AnimationManager _animationManager;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _animationManager = FindObjectOfType<AnimationManager>();
        if (_animationManager != null)
        {
            _animationManager.SetStateReached(_animationState);
        }
    }
}
