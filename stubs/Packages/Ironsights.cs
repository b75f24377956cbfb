// Stand-in for the first-person controller package's Ironsights: only the reload flag.
using UnityEngine;

public class Ironsights : MonoBehaviour
{
    public bool reloading;
}
