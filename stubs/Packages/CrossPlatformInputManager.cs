// Stand-in for the standard assets' CrossPlatformInputManager: reads the desktop input buttons.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButton(string name)
        {
            return UnityEngine.Input.GetButton(name);
        }

        public static bool GetButtonDown(string name)
        {
            return UnityEngine.Input.GetButtonDown(name);
        }
    }
}
