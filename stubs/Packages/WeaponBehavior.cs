// Stand-in for the first-person controller package's WeaponBehavior: ammo and whether the player has it.
using UnityEngine;

public class WeaponBehavior : MonoBehaviour
{
    public int ammo;
    public bool haveWeapon;
}
