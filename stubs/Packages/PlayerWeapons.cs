// Stand-in for the first-person controller package's PlayerWeapons: weapon slots and switching.
using System.Collections;
using UnityEngine;

public class PlayerWeapons : MonoBehaviour
{
    // One object a slot; the last slot is the grenade.
    public GameObject[] weaponOrder;
    public int currentWeapon;
    // The slot held before switching to the grenade.
    public int prevWepToGrenIndex;

    InputControl inputControl;

    void Start()
    {
        inputControl = GetComponent<InputControl>();
        if (inputControl == null)
        {
            inputControl = FindObjectOfType<InputControl>();
        }
    }

    // Switches to the slot that InputControl's selectWeapNPress flags ask for.
    void Update()
    {
        if (inputControl == null)
        {
            return;
        }
        int slot = -1;
        if (inputControl.selectWeap1Press) slot = 1;
        else if (inputControl.selectWeap2Press) slot = 2;
        else if (inputControl.selectWeap3Press) slot = 3;
        else if (inputControl.selectWeap4Press) slot = 4;
        else if (inputControl.selectWeap5Press) slot = 5;
        else if (inputControl.selectWeap6Press) slot = 6;
        else if (inputControl.selectWeap7Press) slot = 7;
        else if (inputControl.selectWeap8Press) slot = 8;
        else if (inputControl.selectWeap9Press) slot = 9;

        if (slot >= 0 && slot != currentWeapon && slot < weaponOrder.Length)
        {
            StartCoroutine(SelectWeapon(slot, false, false));
        }
    }

    // Shows the weapon of that slot and hides the others.
    public IEnumerator SelectWeapon(int index, bool isDropping, bool startup)
    {
        if (index < 0 || index >= weaponOrder.Length)
        {
            yield break;
        }
        if (index == weaponOrder.Length - 1 && currentWeapon != index)
        {
            prevWepToGrenIndex = currentWeapon;
        }
        for (int i = 0; i < weaponOrder.Length; i++)
        {
            weaponOrder[i].SetActive(i == index);
        }
        currentWeapon = index;
        yield return null;
    }
}
