using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Placed on a zombie body part. Forwards damage to the FSMBehavior or FSMBossBehaviour on the
/// nearest Animator parent.
/// </summary>
public class HitPointZombie : MonoBehaviour {

    bool canDetectPlayer;
    bool canAllowAlert;
    bool canAlertOthers;
    public GameObject _Parent;

    public float Damage = 25;
    private float headShotDamage; //<<< Added to give more damage for player headshots (based on zombie's total health)

    public bool isBombDie;
    
    void OnEnable()
    {
        // Needs an Animator on this object or a parent. It is looked up again each time the object
        // is enabled.
        _Parent = GetComponentInParent<Animator>().gameObject;
    }

    public void doDetect(float radius, bool value, bool alertOthers)
    {
        //when active it's time to detect for enemies.
        canDetectPlayer = value;
        //but we need to allow alert? Z...Zombies.
        canAllowAlert = alertOthers;
        GetComponent<SphereCollider>().radius = radius;
        GetComponent<SphereCollider>().enabled = value;
    }
    //Hey, pay attention... we need to alert our zombies!
    public void alertOthers(bool value)
    {
        canAlertOthers = value;
    }

    /// <summary>
    /// Deals the fixed Damage field and does not check isBombDie.
    /// </summary>
    public void ApplyDamage(bool isGrenade)
    {
        //damage
        if(_Parent.GetComponent<FSMBehavior>())
        {
            _Parent.GetComponent<FSMBehavior>().getDamage(Damage, transform, isGrenade);
        }
        else if (_Parent.GetComponent<FSMBossBehaviour>())
        {
            _Parent.GetComponent<FSMBossBehaviour>().getDamage(Damage, transform, isGrenade);
        }
    }

    //  Attacking Zombie
    public void ApplyDamage(float _weaponDamage, bool isGrenade=false)
    {
        // Parts flagged isBombDie take no weapon damage.
        if(isBombDie)
        {
            return;
        }
        //damage head from player
        if (this.gameObject.tag == "Head" && !isGrenade && _Parent.GetComponent<FSMBehavior>())
        {
            headShotDamage = _Parent.GetComponent<FSMBehavior>().TotalHealth;
            _Parent.GetComponent<FSMBehavior>().getDamage(headShotDamage, transform, isGrenade);
            if (GameManager.Instance)
            {
                GameManager.Instance.AddHeadShot();
            }
        }
        else if(_Parent.GetComponent<FSMBehavior>())
        {
            _Parent.GetComponent<FSMBehavior>().getDamage(_weaponDamage, transform, isGrenade);
        }
        //or damage body from player
        else if(_Parent.GetComponent<FSMBossBehaviour>())
        {
            _Parent.GetComponent<FSMBossBehaviour>().getDamage(_weaponDamage, transform, isGrenade);
        }
    }

}
