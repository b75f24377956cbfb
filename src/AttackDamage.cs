/*
 * Logs a message when a Player-tagged collider enters this object's trigger, or when this object's
 * CharacterController runs into a Player-tagged collider.
 */
using UnityEngine;

public class AttackDamage : MonoBehaviour
{
    [Range(0, 100)]
    public float damageAmt = 15;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("Player damage...");
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.CompareTag("Player"))
        {
            Debug.Log("Player damage character controller...");
        }
    }

}
