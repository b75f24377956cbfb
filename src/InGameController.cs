/*
 * Sets up the player's weapon at level start and on each weapon change. It finds the slot in
 * PlayerWeapons.weaponOrder whose GameObject name matches the gun InputControl reports, then tells
 * InputControl to switch to that slot.
 */
using UnityEngine;
using System.Collections;

public class InGameController : MonoBehaviour {

	public InputControl inputcontroller;
	public MainMenu menucontroller;
	public PlayerWeapons playerweapons;
	public CameraControl cameraconroller;
	public VisibleBody visiblebody;
    public GunSelectionScript ref_GunSelectionScript;


	int WeaponIndex=1;
	
	void Awake () {
		SetInitialRefernce ();

	}
	/// <summary>
	/// Fills only the references left empty in the Inspector, by scene lookup.
	/// </summary>
	void SetInitialRefernce()
	{
		if (inputcontroller == null) {
			inputcontroller = FindObjectOfType<InputControl> ();
		}
		if (menucontroller == null) {
			menucontroller = FindObjectOfType<MainMenu> ();
		}
		if (playerweapons == null) {
			playerweapons = FindObjectOfType<PlayerWeapons> ();
		}
        if (ref_GunSelectionScript == null)
        {
            ref_GunSelectionScript = FindObjectOfType<GunSelectionScript>();
        }
	}
	
	public void LoadAll()
	{
		inputcontroller.SetInitailReferences ();
		UpdateWeaponIndex ();
		StartCoroutine (GunLoadatStart ());
	}
	void UpdateWeaponIndex()
	{
		// The last matching name wins; with no match, WeaponIndex keeps its previous value, which
		// starts at 1.
		for (int i = 0; i < playerweapons.weaponOrder.Length; i++) {
			if(playerweapons.weaponOrder[i].gameObject.name.Equals(inputcontroller.GetGunName()))
			{
				WeaponIndex = i;
				print("found");
			}
		}
	}
	/// <summary>
	/// Waits 0.5 s before loading weapons and switching, then 1.5 s more before RemoveAllWeapons.
	/// </summary>
	IEnumerator GunLoadatStart()
	{
		yield return new WaitForSeconds (0.5f);
		menucontroller.LoadAllWeapon ();
		inputcontroller.ChangeWeapon (WeaponIndex);
		yield return new WaitForSeconds (1.5f);
		inputcontroller.RemoveAllWeapons ();
	}

	void InputControlls()
	{
	}
	public void ChangeWeapon()
	{
		string NextGunName = inputcontroller.GetNextGunName ();
		for (int i = 0; i < playerweapons.weaponOrder.Length; i++) {
			if(playerweapons.weaponOrder[i].gameObject.name.Equals(NextGunName))
			{
				WeaponIndex = i;
				print("found");
			}
		}
		inputcontroller.ChangeWeapon (WeaponIndex);
	}
}
