/*
 * On leaving the state, attaches the animated object to the Car, if one exists, and calls
 * SquirrelOnboard.
 */
using UnityEngine;

public class ParentToCar : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Car car = FindObjectOfType<Car>();
        if (car != null)
        {
            animator.transform.SetParent(car.transform);
            car.SquirrelOnboard();
        }
    }
}
