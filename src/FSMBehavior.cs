/*
 * Drives a zombie through a state machine on its NavMeshAgent and Animator. The zombie idles until
 * Alert starts the Behavior coroutine, which runs the handler for currentState once per frame.
 * Chase steers toward target and switches to Attack inside attackDistance. Attack turns toward the
 * target and falls back to Chase beyond chaseDistance, and both drop to Idle once the player's
 * hitPoints reach zero. getDamage lowers TotalHealth and plays hit reactions. On death it awards
 * XP and score, swaps in a ragdoll and destroys the zombie. OnGUI draws a screen-space health bar
 * whose colours HideHealthBar fades.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
public class FSMBehavior : MonoBehaviour
{
    /// <summary>
    /// Walk and Gethit have no handler in Behavior, so the coroutine does nothing while in them.
    /// </summary>
    public enum FSMState
    {
        Idle,
        Walk,
        Chase,
        Attack,
        Gethit,
        Die,
    }

    public enum ZombieType
    {
        Normal,
        Boss,
    }
    
    public FSMState currentState;
    [Header("General Setting")]
    public float turnSpeed = 50; //<<< This will spin the Body of Zombie  
    [Range(100, 1500)]
    public float TotalHealth = 100;
    public ZombieType zombieType;

    [Header("Chase Setup")]

    public Transform target;
    public float chaseSpeed;
    public float chaseDistance;
    public float chaseAnimation = 4;

    [Header("Attack Setup")]
    
    public float attackDistance;
    public float attackAnimation = 1;
    /// <summary>
    /// Raised by difficulty in Awake and read by AttackSMB as the damage each attack deals.
    /// </summary>
    public float attackDamage;

    [Header("SlowMode Setup")]
    public float slowModeSpeed;

    [Header("MediumMode Setup")]
    public float mediumModeSpeed;

    [Header("FastMode Setup")]
    public float fastModeSpeed;

    [Header("CrawlingMode Setup")]
    public float crawlingModeSpeed;

    [Header("Collider Height Setup")]
    public float normalSize;
    public float crawlingSize;

    public float stoppingDistance;
    public float idleAnimation;
    public float hitTrg;
    public float destroyTime = 5;

    [Header("Hit Setup")]
    public bool Dead;

    [Header("Sound Setup")]
    public AudioSource audioSource;
    public AudioClip[] attackSounds;
    public AudioClip[] deathSounds;
    private FPSPlayer playerController; //<<< reference to FPSPlayer to check if alive
    private Transform bodyHitted;
    private float bodyForceTime;
    private bool OnHit;

    Animator anim;
    NavMeshAgent agent;
    bool isAlive;

    public GameObject ragdoll;
    /// <summary>
    /// Captured in Awake before any damage, so the health bar can show the remaining share.
    /// </summary>
    private float startHealth;

    // Zombie HP 3D
    private Transform deadBody;
    public Texture2D healthEmpty;
    public Texture2D healthFull;
    Color fillColor;
    Color fillBGColor;

    /// <summary>
    /// World offsets for the health bar. offset raises it, and offsetx is subtracted from x and
    /// held at -0.2 while the target is near.
    /// </summary>
    public float offset, offsetx;
    bool showHealth;

    Vector3 barWorldPos;
    Vector3 barScreenPos;
    Rect barRect;

    /// <summary>
    /// Sets the Animator blend floats once. It also raises attackDamage by 5 on difficulty 2 and by
    /// 10 on difficulty 3, so 20 becomes 30 on difficulty 3; other difficulties keep the inspector
    /// value.
    /// </summary>
    void Awake()
    {
        startHealth = TotalHealth;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        agent.stoppingDistance = stoppingDistance;
        anim.SetFloat("IdleType", idleAnimation);
        anim.SetFloat("AttackType", attackAnimation);

        // difficulty
        if (Constants.difficulty == 2)
        {
            attackDamage = attackDamage + 5;
        }
        else if (Constants.difficulty == 3)
        { 
            attackDamage = attackDamage + 10;
        }
    }

    // Use this for initialization
    void Start()
    {

        // fillColor and fillBGColor start at their default, fully transparent, so this fade
        // briefly shows the bar at spawn.
        StartCoroutine(HideHealthBar()); // health bar

        // GameManager.Instance and its level's Player must exist by Start.
        target = GameManager.Instance.levelManager.Player.transform;
        currentState = FSMState.Idle;

    }

    /// <summary>
    /// This is the only place the Behavior coroutine starts and playerController is set, so attack
    /// logic runs only after an alert.
    /// </summary>
    public void Alert()
    {
        agent.isStopped = false;
        agent.speed = chaseSpeed;
        anim.SetFloat("Locomotion", 3f);
        anim.SetFloat("ChaseType", chaseAnimation);

        isAlive = true;
        playerController = target.GetComponent<FPSPlayer>();
        currentState = FSMState.Chase;

        StartCoroutine(Behavior());
    }

    IEnumerator Behavior()
    {
        print("behaviour coroutine");
        // The loop ends when the component is disabled or OnDie clears isAlive.
        while (enabled && isAlive)
        {
            switch (currentState)
            {
                case FSMState.Idle:
                    Idle();
                    break;
                case FSMState.Walk:
                    break;
                case FSMState.Chase:
                    OnChase();
                    break;
                case FSMState.Attack:
                    OnAttack();
                    break;
                case FSMState.Gethit:
                    break;
                case FSMState.Die:
                    OnDie();
                    break;
            }

            

            yield return null;
        }
        yield return null;
    }

    //  Zombie is Idle -> The zombie is doing nothing
    void Idle()
    {
        anim.SetFloat("Locomotion", 1f);
        agent.isStopped = true;
    }

    /// <summary>
    /// The destination is refreshed every frame so the agent follows a moving target.
    /// </summary>
    void OnChase()
    {
        if (target == null)
        {
            return;
        }

        agent.SetDestination(target.position);

        // Attack starts at attackDistance, but chase resumes only at chaseDistance. With 2 and 3,
        // the zombie keeps attacking between 2 and 3 units away.
        if (CalculateDistance(transform, target) <= attackDistance)
        {
            currentState = FSMState.Attack;
            agent.speed = 0;
            agent.isStopped = true;
            anim.SetBool("IsAttack", true);
        }

        if (playerController == null)
        {
            return;
        }

        // Chase stops and the agent halts once the player's hitPoints are 0 or below.
        if (!isPlayerAlive())
        {
            currentState = FSMState.Idle;
            agent.speed = 0;
            agent.isStopped = true;
        }
    }

    void OnAttack()
    {
        if (playerController.hitPoints <= 0)
        {
            currentState = FSMState.Idle;
            return;
        }

        // OnTurn is only called from here, so turning happens only while attacking.
        OnTurn();
        
        // Returning to Chase restores chaseSpeed and clears isStopped, which OnChase itself never
        // does.
        if (CalculateDistance(transform, target) >= chaseDistance)
        {
            currentState = FSMState.Chase;
            agent.speed = chaseSpeed;
            agent.isStopped = false;
            anim.SetBool("IsAttack", false);
        }

        if (playerController == null)
        {
            return;
        }

        if (!isPlayerAlive())
        {
            currentState = FSMState.Idle;
            agent.speed = 0;
            agent.isStopped = true;
        }

    }

    /// <summary>
    /// Clearing isAlive ends the Behavior loop at its next check.
    /// </summary>
    void OnDie()
    {
        agent.speed = 0;
        agent.isStopped = true;
        isAlive = false;
    }

    bool isPlayerAlive()
    {
        return playerController.hitPoints > 0;
    }

    // Zombie Attack
    // This makes the player take damage
    public void OnGiveDamage()
    {
        if (playerController)
        {
            playerController.ApplyDamage(15f);
        }
    }


    /// <summary>
    /// The square root of sqrMagnitude is the straight-line distance. A null target gives 0, so
    /// OnGUI treats it as near.
    /// </summary>
    float CalculateDistance(Transform _current, Transform _target)
    {
        if (_target == null)
        {
            return 0;
        }

        return Mathf.Sqrt((_current.position - _target.position).sqrMagnitude);
    }

    //This makes enemies take damage
    //Called from HitPointZombie and HitPointBossZombie
    // Also make them die
    public void getDamage(float value, Transform bodyPart, bool isGrenadeDie)
    {
        if (Dead)
        {
            return;
        }

        TotalHealth -= value;
        showHealth = true;
        fillColor = Color.red;
        fillBGColor = Color.gray;

        StartCoroutine(HideHealthBar());

        // Clamping to 0 keeps the bar width from going negative.
        if (TotalHealth <= 0)
        {
            TotalHealth = 0;
            Dead = true;
            // GetInt returns 0 when the key is missing, so the first kill stores 30 XP.
            PlayerPrefs.SetInt("XPReward", PlayerPrefs.GetInt("XPReward") + 30);
            // The ragdoll below picks its form from the state the zombie died in.
            FSMState diedInState = currentState;
            currentState = FSMState.Die;

            // Only a moving agent is stopped; velocity is zeroed so it halts at once.
            if (agent.speed != 0)
            {
                agent.speed = 0;
                agent.velocity = Vector3.zero;
                agent.isStopped = true;
            }

            bodyHitted = bodyPart;
            bodyForceTime = Time.time + 0.15f;

            // death with head shot
            bool isHeadShot = bodyPart.CompareTag("Head");

            anim.SetTrigger("IsDead");
            anim.SetFloat("DieType", 2);

            // The level manager is notified and 20 points are added for every kill.
            GameManager.Instance.levelManager.EnemyDie();
            GameManager.Instance.AddScore(20);

            GetComponent<bl_Hud>().Hide();

            //we hurt ourselves
            if (ragdoll)
            {
                GameObject _ragdol;

                //break those limbs
                if (chaseAnimation == 4 && diedInState == FSMState.Chase)
                {
                    _ragdol = Instantiate(ragdoll, transform.position, ragdoll.transform.rotation) as GameObject;
                }
                //end of the line
                else
                {
                    _ragdol = Instantiate(ragdoll, transform.position, transform.rotation) as GameObject;
                    deadBody = _ragdol.transform;

                    Collider[] cols = deadBody.GetComponentsInChildren<Collider>();
                    Rigidbody[] components = deadBody.GetComponentsInChildren<Rigidbody>();

                    foreach (Rigidbody child in components)
                    {
                        Vector3 dir = (child.transform.position - target.position).normalized;
                        // Only rigidbodies whose name matches this zombie's get an impulse of 40,
                        // pointed away from the target.
                        if (child.gameObject.name == this.name)
                        {
                            child.AddForce(dir * 40, ForceMode.Impulse);
                        }
                    }
                }

                // Hiding the zombie at once lets the ragdoll take its place until Destroy removes
                // the object at the end of the frame.
                gameObject.SetActive(false);
                Destroy(_ragdol, 4); //<<< Destroy the zombie ragdoll
            }
            //we respect our dead
            Destroy(gameObject);
        }
        else if (!OnHit)
        {
            // currentState is unchanged. The agent stays stopped until HitState runs 1.75 seconds
            // later, because OnChase never clears isStopped.
            agent.isStopped = true;
            // Resetting first drops any queued trigger, so only one hit reaction plays.
            anim.ResetTrigger("HitTrigger");
            anim.SetTrigger("HitTrigger");
            if (currentState == FSMState.Attack)
            {
                // Hit reaction 1 is used while attacking; other states use the inspector value
                // hitTrg.
                anim.SetFloat("HitType", 1);
            }
            else
            {
                anim.SetFloat("HitType", hitTrg);
            }
            Invoke("HitState", 1.75f);
        }
    }


    void HitState()
    {
        agent.isStopped = false;
    }

    /// <summary>
    /// Turns only about the vertical axis, because the target's height is replaced with the
    /// zombie's own.
    /// </summary>
    void OnTurn()
    {
        if (target == null)
        {
            return;
        }
        var TargetRot = Quaternion.identity;
        var CurrentRot = Vector3.zero;
        Vector3 TargetPos = Vector3.zero;

        switch (currentState)
        {
            case FSMState.Attack:
            case FSMState.Chase:
                TargetPos = new Vector3(target.position.x, transform.position.y, target.position.z) - transform.position;
                // turnSpeed is in radians per second. At 60 fps, 50 allows about 0.83 radians,
                // roughly 48 degrees, per frame.
                CurrentRot = Vector3.RotateTowards(transform.forward, TargetPos, turnSpeed * Time.deltaTime, 0f);
                break;
        }

        transform.rotation = Quaternion.LookRotation(CurrentRot); //Makes enemies rotate to player
    }

   /// <summary>
   /// OnGUI can run more than once per frame, so both rectangles are rebuilt on every call.
   /// </summary>
   void OnGUI()
    {
        if (CalculateDistance(transform, target) < 8)
        {
            // Within 8 units, any offsetx above -0.2 snaps to -0.2, and lower values climb by
            // 0.005 per call until they reach it.
            offsetx += 0.005f;
            if (offsetx > -0.2f) offsetx = -0.2f;
        }

        barWorldPos = new Vector3(transform.position.x - offsetx, transform.position.y + offset, transform.position.z);
        barScreenPos = Camera.main.WorldToScreenPoint(barWorldPos);
        // Screen points count y from the bottom and GUI from the top, so y is flipped.
        barScreenPos = new Vector3(barScreenPos.x, Screen.height - barScreenPos.y, barScreenPos.z);
        // The background is a fixed 100 by 10 pixels.
        barRect = new Rect(barScreenPos, new Vector2(100, 10));

        GUI.color = fillBGColor;
        GUI.DrawTexture(barRect, healthFull);

        barWorldPos = new Vector3(transform.position.x - offsetx, transform.position.y + offset, transform.position.z);
        barScreenPos = Camera.main.WorldToScreenPoint(barWorldPos);
        barScreenPos = new Vector3(barScreenPos.x, Screen.height - barScreenPos.y, barScreenPos.z);
        // Bar width is the share of starting health left, over the 100 px background.
        barRect = new Rect(barScreenPos, new Vector2(TotalHealth / startHealth * 100, 10));

        // With 60 of 100 health left, the fill is 60 pixels wide and drawn over the gray
        // background.
        GUI.color = fillColor;
        GUI.DrawTexture(barRect, healthEmpty);
    }

    /// <summary>
    /// t grows by half the frame time, so the fade lasts about 2 seconds. At t equal to 0.5 the
    /// alpha is 0.5. Overlapping fades from repeated hits all write the same colours.
    /// </summary>
    IEnumerator HideHealthBar()
    {
        float alpha = 1;
        for (float t = 0; t < 1; t += Time.deltaTime * 0.5f)
        {
            alpha = Mathf.Lerp(1, 0, t);
            fillColor = new Color(Color.red.r, Color.red.g, Color.red.b, alpha);
            fillBGColor = new Color(Color.gray.r, Color.gray.g, Color.gray.b, alpha);
            yield return null;
        }
        // showHealth is cleared about 5 seconds after the fade starts.
        yield return new WaitForSeconds(3);
        showHealth = false;
    }
}
