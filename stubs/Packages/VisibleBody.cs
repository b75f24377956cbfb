// Stand-in for the first-person controller package's VisibleBody (only referenced).
using UnityEngine;

public class VisibleBody : MonoBehaviour
{
}
