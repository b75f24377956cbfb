// Stand-in for the first-person controller package's MainMenu: gives the player every weapon.
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public void LoadAllWeapon()
    {
        PlayerWeapons playerWeapons = FindObjectOfType<PlayerWeapons>();
        if (playerWeapons == null)
        {
            return;
        }
        foreach (GameObject weapon in playerWeapons.weaponOrder)
        {
            WeaponBehavior behavior = weapon.GetComponent<WeaponBehavior>();
            if (behavior)
            {
                behavior.haveWeapon = true;
            }
        }
    }
}
