// Stand-in for the touch controls package's ETCInput: reads the desktop input axes.
using UnityEngine;

public static class ETCInput
{
    public static float GetAxis(string axisName)
    {
        return Input.GetAxis(axisName);
    }
}
