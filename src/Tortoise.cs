/*
 * Exposes the joint that FrogOntoTurtBehaviour parents the animated object to.
 */
using UnityEngine;

public class Tortoise : MonoBehaviour
{
    public Transform ParentJoint;
}
