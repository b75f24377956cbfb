// Stand-in for the first-person controller package's FPSPlayer: the player's hit points and death.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100;
    public bool restarting;
    public Ironsights IronsightsComponent;
    public PlayerWeapons PlayerWeaponsComponent;

    bool dead;

    void Awake()
    {
        if (IronsightsComponent == null)
        {
            IronsightsComponent = GetComponent<Ironsights>();
        }
        if (PlayerWeaponsComponent == null)
        {
            PlayerWeaponsComponent = GetComponent<PlayerWeapons>();
        }
    }

    // Lowers hit points, not below 0; reaching 0 the first time tells the mission that the player died.
    public void ApplyDamage(float damage)
    {
        hitPoints = Mathf.Max(0, hitPoints - damage);
        if (hitPoints <= 0 && !dead)
        {
            dead = true;
            GamePlayController gamePlay = FindObjectOfType<GamePlayController>();
            if (gamePlay)
            {
                gamePlay.PlayerDead();
            }
        }
    }
}
