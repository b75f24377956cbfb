// Stand-in for the HUD marker package's bl_Hud: the marker over an enemy, hidden when it dies.
using UnityEngine;

public class bl_Hud : MonoBehaviour
{
    public bool hidden;

    public void Hide()
    {
        hidden = true;
        enabled = false;
    }
}
