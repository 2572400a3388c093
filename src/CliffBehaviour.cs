/*
 * On entering its Animator state, calls the Car method that matches the cliff stage chosen in the
 * inspector, so the cliff animation states drive the car's reactions. The Car is looked up again
 * on each entry.
 */
using UnityEngine;

public class CliffBehaviour : StateMachineBehaviour
{
    enum CliffState
    {
        Crack,
        DipStart,
        BreakAway,
        FallOff
    }

    /// <summary>
    /// This is set on each state's behaviour instance and picks which Car call that state makes.
    /// </summary>
    [SerializeField] CliffState _cliffState;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Car car = FindObjectOfType<Car>();

        switch(_cliffState)
        {
            case CliffState.Crack:
                car.Crack();
                break;
            case CliffState.DipStart:
                car.Dip();
                break;
            case CliffState.BreakAway:
                car.BreakAway();
                break;
            case CliffState.FallOff:
                car.FallOff();
                break;
            default:
                break;
        }
    }
}
