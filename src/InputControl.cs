/*
 * Collects the player's input into public flags and axes, and drives the player along a NavMesh
 * path toward cover points. SetPlayerDest starts a walk. Each Update then calls CharacterMove,
 * which turns the agent's desired velocity into movement axes until the player is within one unit.
 * On arrival it opens the cover panel or shows the HUD. Update then combines those axes with stick
 * and look input and reads the fire and weapon buttons. UI buttons call the public methods to
 * toggle crouch, zoom, auto aim and grenades and to pick weapons, while the grenade count lives in
 * PlayerPrefs under "Grenade".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
public class InputControl : MonoBehaviour
{

    /// <summary>
    /// Update reads input only while this component exists and the player is not restarting.
    /// </summary>
    private FPSPlayer FPSPlayerComponent;

    private FPSRigidBodyWalker ref_FPSRigidBody;

    [HideInInspector]
    public bool fireHold;              //press and hold
    [HideInInspector]
    public bool firePress;             //same as above, press and hold

    [HideInInspector]
    public bool reloadPress;           //press to reload

    [HideInInspector]
    public bool fireModePress;         //press and hold to toggle fire modes


    [HideInInspector]
    public bool jumpHold;            //press and hold = bunny hopping. GTA San Andreas players take note.
    [HideInInspector]
    public bool jumpPress;           //press

    [HideInInspector]
    public bool crouchHold;          //toggle

    [HideInInspector]
    public bool proneHold;           //toggle

    [HideInInspector]
    public bool sprintHold;          //toggle
    [HideInInspector]
    public bool zoomHold;            //toggle

    [HideInInspector]
    public bool zoomPress;

    [HideInInspector]
    public bool leanLeftHold;
    [HideInInspector]
    public bool leanRightHold;

    [HideInInspector]
    public bool useHold;

    [HideInInspector]
    public bool usePress;


    [HideInInspector]
    public bool usePressUp;

    [HideInInspector]
    public bool toggleCameraHold;     //switch between 1st/3rd person


    [HideInInspector]
    public bool toggleCameraDown;     //switch between 1st/3rd person
    public bool grenadeHold;

    [HideInInspector]
    public bool deadzonePress;

    [HideInInspector]
    public bool meleePress;

    [HideInInspector]
    public bool flashlightPress;

    [HideInInspector]
    public bool holsterPress;

    [HideInInspector]
    public bool dropPress;

    [HideInInspector]
    public bool bulletTimePress;

    // TwinStick
    [HideInInspector]
    public bool moveHold;

    // TwinStick
    [HideInInspector]
    public bool movePress;


    [HideInInspector]
    public bool throwHold;

    [HideInInspector]
    public bool helpPress;

    [HideInInspector]
    public bool menuPress;

    [HideInInspector]
    public bool pausePress;


    [HideInInspector]
    public bool selectNextPress;


    [HideInInspector]
    public bool selectPrevPress;

    [HideInInspector]
    public bool selectGrenPress;

    [HideInInspector]
    public bool selectWeap1Press;

    [HideInInspector]
    public bool selectWeap2Press;

    [HideInInspector]
    public bool selectWeap3Press;

    [HideInInspector]
    public bool selectWeap4Press;

    [HideInInspector]
    public bool selectWeap5Press;

    [HideInInspector]
    public bool selectWeap6Press;

    [HideInInspector]
    public bool selectWeap7Press;

    [HideInInspector]
    public bool selectWeap8Press;

    [HideInInspector]
    public bool selectWeap9Press;

    [HideInInspector]
    public bool selectWeap0Press;

    [HideInInspector]
    public float mouseWheel;


    //Basic movements
    [HideInInspector]
    public bool leftHold;

    [HideInInspector]
    public bool rightHold;

    [HideInInspector]
    public bool forwardHold;

    [HideInInspector]
    public bool backHold;

    [HideInInspector]
    public float deadzone = 0.25f;


    /// <summary>
    /// Set by CharacterMove from the NavMesh agent while walking, and added to the stick input in
    /// Update to give moveX.
    /// </summary>
    [HideInInspector]
    public float moveXButton;

    [HideInInspector]
    public float moveYButton;

    Vector2 moveInput;

    Vector2 lookInput;


    [HideInInspector]
    public float moveX;
    [HideInInspector]
    public float moveY;

    [HideInInspector]
    public float lookX;

    [HideInInspector]
    public float lookY;

    //--Xbox 360 D-pad's vars
    [HideInInspector]
    public bool xboxDpadLeftHold;
    [HideInInspector]
    public bool xboxDpadRightHold;
    [HideInInspector]
    public bool xboxDpadUpHold;
    [HideInInspector]
    public bool xboxDpadDownHold;

    [HideInInspector]
    public bool xboxDpadLeftPress;

    [HideInInspector]
    public bool xboxDpadRightPress;

    [HideInInspector]
    public bool xboxDpadUpPress;

    [HideInInspector]
    public bool xboxDpadDownPress;

    bool xbdpLstate = false;
    bool xbdpRstate = false;
    bool xbdpUstate = false;
    bool xbdpDstate = false;
    //--

    public CameraControl cameraconroller;
    public List<WeaponBehavior> Guns;
    public List<WeaponBehavior> Sniper;
    public GameObject WeaponSwitcherButton;
    public int activeGunIndex;
    private int sniperGunNo = -1;
    public NavMeshAgent navMeshAgent;
    Transform DestPoint;
    public AudioClip[] MovingSound;
    AudioSource audioSource;
    public GameObject thisObject;
    public GunSelectionScript ref_GunSelectionScript;
    public GamePlayController ref_GameController;
    public InGameController ref_InGameController;
    public GameObject coverPanel;
    public GameObject CrouchButton;
    public bool AutoShoot;
    public GameObject ShootButton, grenadeButton;
    public Button autoAimBtn;
    public string CurrentGunName = "non";
    Transform currentPoint;
    /// <summary>
    /// changePoint stays true while the player walks to a cover point, and during that time Update
    /// leaves lookX and lookY to CharacterMove. isAutoAim starts true, and AutoFire flips it.
    /// </summary>
    [HideInInspector] public bool changePoint=false,isAutoAim=true;
    /// <summary>
    /// On level 0 this lets only the first arrival show the HUD; on other levels every arrival
    /// shows it.
    /// </summary>
    bool firstTime;
    // In Game Weapon Zoom Change
    bool isThirdPerson = false;
    public GameObject ZoomImage;
    public GameObject[] ScopeObject;
    public WeaponBehavior ref_WeaponBehavior;
    public Camera WeaponCamera;
    float StoreFarFlipView;

    /// <summary>
    /// The shoot button is hidden whenever automatic shooting is on, so only one firing mode is
    /// offered at a time.
    /// </summary>
    public void WeaponOperateState(bool value)
    {
        AutoShoot = value;
        ShootButton.SetActive(!AutoShoot);
    }

    /// <summary>
    /// Flips auto aim, colours its button green when on and white when off, and then uses the same
    /// value as the auto-shoot state.
    /// </summary>
    public void AutoFire()
    {
        isAutoAim = !isAutoAim;
        if (isAutoAim)
        {
            autoAimBtn.GetComponent<Image>().color = Color.green;
        }
        else
        {
            autoAimBtn.GetComponent<Image>().color = Color.white;
        }
        WeaponOperateState(isAutoAim);
    }

    int isZoom = 1;

    /// <summary>
    /// Storing "Croucing_Open" = "Set" stops CharacterMove from reopening this panel on later
    /// arrivals; closing it also alerts the enemies and shows the HUD.
    /// </summary>
    public void CrouchPanelDisable()
    {
        coverPanel.SetActive(false);
        PlayerPrefs.SetString("Croucing_Open", "Set");
        GameManager.Instance.levelManager.AlertEnemeies();
        GameManager.Instance.uiController.SetHUD(true);
    }

    public void CrouchPanelOpen()
    {
        coverPanel.SetActive(true);
    }


    /// <summary>
    /// Guns must hold at least six entries, because Guns[5] takes its ammo from the stored grenade
    /// count. The grenade button is hidden when that count is zero or less.
    /// </summary>
    void Awake()
    {
        if (PlayerPrefs.GetInt("Grenade") <= 0)
        {
            grenadeButton.SetActive(false);
        }


        Guns[5].ammo = PlayerPrefs.GetInt("Grenade");

        thisObject = transform.gameObject;
        // Adds a new AudioSource to this object every time Awake runs.
        audioSource = thisObject.AddComponent<AudioSource>();

        FPSPlayerComponent = GetComponent<FPSPlayer>();

        ref_FPSRigidBody = GetComponent<FPSRigidBodyWalker>();

        #region Null Reference Check

        // Any controller not assigned in the inspector is looked up in the scene instead.
        if (cameraconroller == null)
        {
            cameraconroller = FindObjectOfType<CameraControl>();
        }

        if (ref_GunSelectionScript == null)
        {
            ref_GunSelectionScript = FindObjectOfType<GunSelectionScript>();
        }

        if (ref_GameController == null)
        {
            ref_GameController = FindObjectOfType<GamePlayController>();
        }

        if (ref_InGameController == null)
        {
            ref_InGameController = FindObjectOfType<InGameController>();
        }

        // The agent is always taken from this object, replacing any inspector value.
        navMeshAgent = GetComponent<NavMeshAgent>();
        #endregion


        //For Pistol Locked/Unlocked check
        PlayerPrefs.SetString("M1911_status", "purchased");
    }

    /// <summary>
    /// The loop adds at most one gun, Guns[Constants.currentSelectedGun], to Sniper, and only if
    /// that index lies within Guns. It then records the gun's name and index, clears zoom and turns
    /// sprint on.
    /// </summary>
    public void SetInitailReferences()
    {
        for (int i = 0; i < Guns.Count; i++)
        {
            if (i == Constants.currentSelectedGun)
            {
                Sniper.Add(Guns[i]);
            }
        }

        UpdateGunIndex();

        zoomHold = false;
        sprintHold = true;
    }

    /// <summary>
    /// If Constants.currentSelectedGun is outside Guns, CurrentGunName and activeGunIndex keep
    /// their old values.
    /// </summary>
    public void UpdateGunIndex()
    {
        for (int i = 0; i < Guns.Count; i++)
        {
            if (i == Constants.currentSelectedGun)
            {
                CurrentGunName = Guns[i].gameObject.name;
                print("CurrentGunName" + CurrentGunName);
                print("GunIndex" + i);
                activeGunIndex = i;
            }
        }
    }

    /// <summary>
    /// Removes the Sniper entry whose position equals Constants.currentSelectedGun, if Sniper is
    /// that long, and then asks InGameController to change weapon.
    /// </summary>
    public void RemoveWeaponFromList()
    {
        for (int i = 0; i < Sniper.Count; i++)
        {
            if (i == Constants.currentSelectedGun)
            {
                Sniper.RemoveAt(i);
                ref_InGameController.ChangeWeapon();
            }
        }
    }

    public string GetGunName()
    {
        return CurrentGunName;
    }

    /// <summary>
    /// Returns Constants.currentSelectedGun when it is a valid position in Sniper, otherwise -1.
    /// </summary>
    int CurrentGunNo()
    {
        int Gunno =-1;
        for (int i = 0; i < Sniper.Count; i++)
        {
            if (i == Constants.currentSelectedGun)
            {
                Gunno = i;
            }
        }

        return Gunno;
    }

    /// <summary>
    /// Advances through Sniper and wraps around. With 3 entries and activeGunIndex 2, the increment
    /// gives 3, which is above 2, so it becomes 0. Sniper must hold at least one entry, or reading
    /// index 0 throws.
    /// </summary>
    public string GetNextGunName()
    {
        activeGunIndex++;

        if (activeGunIndex > Sniper.Count-1)
        {
            activeGunIndex = 0;
        }
        print("Number" + activeGunIndex);
        CurrentGunName = Sniper[activeGunIndex].gameObject.name;
        return CurrentGunName;
    }

    /// <summary>
    /// Picking the same point twice does nothing. On the first call currentPoint is null, so the
    /// Equals check fails and the walk starts. Zoom is dropped before the agent sets off.
    /// </summary>
    public void SetPlayerDest(Transform point)
    {
        if (point.Equals(currentPoint))
        {
            return;
        }
        currentPoint = point;
        changePoint = true;
        if (zoomHold)
            zoomHold = false;

        int random = Random.Range(0, MovingSound.Length);

        navMeshAgent.isStopped = false;
        DestPoint = point;
        navMeshAgent.SetDestination(DestPoint.position);
    }

    /// <summary>
    /// Runs every frame from Update.
    /// </summary>
    public void CharacterMove()
    {
        if (changePoint)
        {
            // The player keeps walking while more than one unit from the destination.
            if (Mathf.Sqrt((transform.position - DestPoint.position).sqrMagnitude) > 1)
            {
                print("charMove");
                ref_FPSRigidBody.sprintActive = true;
                Vector3 localDesire = navMeshAgent.desiredVelocity;
                // The agent's world-space velocity is turned into the player's local frame. x then
                // gives strafe and z gives forward movement, so FPSRigidBodyWalker moves as if the
                // stick were pushed.
                localDesire = transform.InverseTransformDirection(localDesire);
                moveXButton = localDesire.x;
                moveYButton = localDesire.z;
                lookX = localDesire.x;
                lookY = localDesire.y;
            }
            else
            {
                // The cover panel appears on every arrival until CrouchPanelDisable has stored its
                // key.
                if (!PlayerPrefs.HasKey("Croucing_Open") || !PlayerPrefs.GetString("Croucing_Open").Equals("Set"))
                {
                    CrouchPanelOpen();
                }
                else if (GameManager.Instance.levelManager.currentLevel != 0 || !firstTime)
                {
                    firstTime = true;
                    GameManager.Instance.uiController.SetHUD(true);
                }

                moveXButton = 0;
                moveYButton = 0;
                navMeshAgent.isStopped = true;
                // changeState clears proneHold after 0.05 seconds. It is started by name, so Prone
                // can stop and restart the same coroutine.
                StartCoroutine("changeState");
                changePoint = false;
                // uh_LevelManager is searched for twice, and its obj is hidden only when it is
                // set.
                if (GameObject.FindObjectOfType<uh_LevelManager>().obj != null)
                {
                    GameObject.FindObjectOfType<uh_LevelManager>().obj.SetActive(false);
                }
            }
        }
        else if (navMeshAgent.enabled)
        {
            navMeshAgent.isStopped = true;
            if (!Constants.subtitlecheck)
            {
                Constants.subtitlecheck = true;
                GameManager.Instance.uiController.subtitle.SetActive(false);
            }
        }
    }

    void Update()
    {

        if (FPSPlayerComponent && !FPSPlayerComponent.restarting)
        {
            // CharacterMove must run first so that moveXButton and moveYButton hold this frame's
            // values before they are summed below.
            CharacterMove();

            //FPS Player
            moveX = moveXButton + moveInput.x;
            moveY = moveYButton + moveInput.y;

            if (!changePoint)
            {
                // Look combines the ETCInput touch axis with lookInput shaped by AccelerateInput.
                lookX = ETCInput.GetAxis("Mouse X") + AccelerateInput(lookInput.x);
                lookY = ETCInput.GetAxis("Mouse Y") + AccelerateInput(lookInput.y);
            }

            //Fire
            if (CrossPlatformInputManager.GetButton("Fire"))
            {
                fireHold = true;
            }
            else
            {
                fireHold = false;
            }

            // firePress is true only on the frame the Fire button goes down, while fireHold stays
            // true for as long as it is held.
            if (CrossPlatformInputManager.GetButtonDown("Fire"))
            {
                firePress = true;
            }
            else
            {
                firePress = false;
            }

            mouseWheel = Input.GetAxis("Mouse Scroll Wheel");
            selectNextPress = Input.GetButtonDown("Select Next Weapon");
            selectPrevPress = Input.GetButtonDown("Select Previous Weapon");
            selectGrenPress = Input.GetButtonDown("Select Next Grenade");
        }
        else
        {
            //No User Control
            fireHold = false;
        }
    }

    // In Game Weapon Zoom Change
    public void Zooming()
    {
        // Zoom cannot be toggled while reloading or in third person.
        if (!FPSPlayerComponent.IronsightsComponent.reloading && !isThirdPerson)
        {
            zoomHold = !zoomHold;
        }
    }
    public void SwitchZoom()
    {
    }

    // End of Zoom Change

    public void ToggleZoom()
    {
    }

    /// <summary>
    /// While the player is active, Update overwrites selectNextPress every frame, so a value set
    /// here lasts only until the next Update.
    /// </summary>
    public void SwithcWeapon(bool check)
    {
        Debug.Log("Switch = " + check);
        selectNextPress = check;
    }

    public void GernadeFire(bool Fire)
    {
        grenadeHold = Fire;
    }

    void DeSelectGrenade()
    {
        grenadeHold = false;
    }

    /// <summary>
    /// Lowers the stored grenade count by one and refreshes the grenade UI. When the count falls
    /// from 1 to 0, the grenade button is hidden and the weapon held before the grenade is selected
    /// again.
    /// </summary>
    public void UpdateGrenadeText()
    {
        Debug.LogError("Grenade Count " + PlayerPrefs.GetInt("Grenade"));

        int NewGrenadeCount = PlayerPrefs.GetInt("Grenade");
        NewGrenadeCount--;
        PlayerPrefs.SetInt("Grenade", NewGrenadeCount);

        NewGrenadeCount = PlayerPrefs.GetInt("Grenade");
        GameManager.Instance.uiController.UpdateGrenadeUI();

        if (NewGrenadeCount <= 0)
        {
            grenadeHold = false;
            grenadeButton.SetActive(false);
            StartCoroutine(FPSPlayerComponent.PlayerWeaponsComponent.SelectWeapon(FPSPlayerComponent.PlayerWeaponsComponent.prevWepToGrenIndex, false, false));
        }
    }

    /// <summary>
    /// Sets a short prone pulse. Restarting changeState makes the 0.05-second timer count from the
    /// latest call.
    /// </summary>
    public void Prone()
    {
        proneHold = true;
        StopCoroutine("changeState");
        StartCoroutine("changeState");
    }

    IEnumerator changeState()
    {
        yield return new WaitForSeconds(0.05f);
        proneHold = false;
    }

    /// <summary>
    /// Each call inverts crouchHold.
    /// </summary>
    public void CrouchAction()
    {
        if (crouchHold == true)
        {
            crouchHold = false;
        }
        else
        {
            crouchHold = true;
        }
    }

    /// <summary>
    /// All selection flags are cleared first, so at most one is true. An index outside 1 to 9
    /// leaves them all false, and selectWeap0Press is never set here.
    /// </summary>
    public void ChangeWeapon(int index)
    {
        RemoveAllWeapons();
        switch (index)
        {
            case 1:
                selectWeap1Press = true;

                break;
            case 2:
                selectWeap2Press = true;
                break;
            case 3:
                selectWeap3Press = true;
                break;
            case 4:
                selectWeap4Press = true;
                break;
            case 5:
                selectWeap5Press = true;
                break;
            case 6:
                selectWeap6Press = true;
                break;
            case 7:
                selectWeap7Press = true;
                break;
            case 8:
                selectWeap8Press = true;
                break;
            case 9:
                selectWeap9Press = true;
                break;
            default:
                break;
        }
    }

    public void RemoveAllWeapons()
    {
        selectWeap1Press = false;
        selectWeap2Press = false;
        selectWeap3Press = false;
        selectWeap4Press = false;
        selectWeap5Press = false;
        selectWeap6Press = false;
        selectWeap7Press = false;
        selectWeap8Press = false;
        selectWeap9Press = false;
        selectWeap0Press = false;
    }

    /// <summary>
    /// Sets forward movement and sprint together; neither is cleared in this class.
    /// </summary>
    public void MoveFarward()
    {
        Debug.Log("Move MFr Move");
        forwardHold = true;
        sprintHold = true;
    }

    /// <summary>
    /// Because 0.25 times 4 is 1, this equals input times |input|, scaled by the frame time times
    /// 60, which is about 1 at 60 fps. For example, 0.5 gives about 0.25 and -0.5 gives about
    /// -0.25. Small stick motions are damped while their sign is kept.
    /// </summary>
    float AccelerateInput(float input)
    {
        return 0.25f * input * (Mathf.Abs(input) * 4) * Time.smoothDeltaTime * 60;

    }
}
