// Stand-in for the first-person controller package's FPSRigidBodyWalker: only the sprint flag.
using UnityEngine;

public class FPSRigidBodyWalker : MonoBehaviour
{
    public bool sprintActive;
}
