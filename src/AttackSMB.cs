/*
 * Animator state behaviour for enemy attacks. Entering the state finds the player's FPSPlayer
 * through GameManager and plays a random SFX clip on the animator's AudioSource. While the state
 * runs with isGiveDamage set, it deals the FSMBehavior's attackDamage to the player once per
 * animation loop, inside a normalized time window, and plays another clip at the hit.
 */
using UnityEngine;

public class AttackSMB : StateMachineBehaviour
{
    public bool isGiveDamage;
    public float damageAmt;
    public float attackStartTime;
    public float attackEndTime;
    [Header("Sound Setup")]
    public AudioSource audioSource;
    public AudioClip[] SFX;

    private FPSPlayer playerController;
    private FSMBehavior fsmBehavior;
    private bool isAttack;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (GameManager.Instance)
        {
            playerController = GameManager.Instance.levelManager.Player.GetComponent<FPSPlayer>();
        }
        // Audio and damage setup need both the player and an FSMBehavior on the animated object;
        // fsmBehavior is only assigned when isGiveDamage is set.
        if (playerController && animator.GetComponent<FSMBehavior>())
        {
            audioSource = animator.GetComponent<AudioSource>();
            if (isGiveDamage)
            {
                playerController = GameManager.Instance.levelManager.Player.GetComponent<FPSPlayer>();
                fsmBehavior = animator.GetComponent<FSMBehavior>();
                if (playerController)
                {
                    Debug.Log("Player controller found...");
                }
            }
            if (audioSource)
            {
                audioSource.PlayOneShot(SFX[Random.Range(0, SFX.Length)]);
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (isGiveDamage && playerController && fsmBehavior)
        {
            // normalizedTime % 1 is the progress within the current loop. At 2.35 with a window of
            // 0.3 to 0.5, the progress is 0.35, so the hit lands once and isAttack blocks repeats.
            if (stateInfo.normalizedTime % 1 >= attackStartTime && stateInfo.normalizedTime % 1 <= attackEndTime && !isAttack)
            {
                isAttack = true;
                playerController.ApplyDamage(fsmBehavior.attackDamage);
                Debug.Log("Attack Player sound + Damage...");

               
                if (audioSource)
                {
                    audioSource.PlayOneShot(SFX[Random.Range(0, SFX.Length)]);
                }
            }
            else if (stateInfo.normalizedTime % 1 > attackEndTime)
            {
                // Once progress passes attackEndTime, the hit is re-armed for the next loop.
                isAttack = false;
            }
        }
    }

}
