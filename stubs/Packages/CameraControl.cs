// Stand-in for the first-person controller package's CameraControl (only referenced).
using UnityEngine;

public class CameraControl : MonoBehaviour
{
}
