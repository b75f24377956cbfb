/*
 * Loads the GamePlay scene at a level index and then moves time forward with "wait" commands or
 * single 1/30 s frames from EngineHost.Frame. It checks the enemy's FSM state, its Animator flags,
 * whether its NavMeshAgent is stopped, the player's hit points, the rewards stored in PlayerPrefs
 * and the HUD text. UntilAttack treats the Animator's IsAttack flag as the sign that an attack has
 * begun. Several later assertions count their timing from that moment.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using State = FSMBehavior.FSMState;

// Jobs 19-21 (zombie AI, damage and death, attacks on the player) through the GamePlay scene.
public class EnemyTests : GameTest
{
    /// <summary>
    /// The name must match an object in the loaded scene. Enemies are named by level, step and
    /// kind, such as L2S0_Zombie1.
    /// </summary>
    static FSMBehavior Enemy(string name) { return Obj(name).GetComponent<FSMBehavior>(); }

    // Frames until the zombie's attack state starts (at most 15 s).
    static void UntilAttack(FSMBehavior z)
    {
        // 450 frames of 1/30 s make 15 s of game time. If IsAttack never turns on, the loop simply
        // ends, and the caller's next assertion is the one that fails.
        for (int i = 0; i < 450 && !z.GetComponent<Animator>().GetBool("IsAttack"); i++) EngineHost.Frame(1 / 30f);
    }

    [Fact]
    public void AlertedZombieChasesAttacksChasesAgainAndIdlesOnPlayerDeath()
    {
        Play(2, 0.1f);
        var z = Enemy("L2S0_Zombie1");
        var anim = z.GetComponent<Animator>();
        var player = Find<FPSPlayer>();
        // Play already ran 0.1 s, so the zombie is still Idle at 4.6 s and is chasing at 5.6 s.
        // Its alert falls between those two times.
        Do("wait 4.5");
        Assert.Equal(State.Idle, z.currentState);
        Do("wait 1");
        Assert.Equal(State.Chase, z.currentState);
        Assert.True(z.transform.position.z < 14);
        UntilAttack(z);
        Assert.Equal(State.Attack, z.currentState);
        // The attack starts only once the zombie is within attackDistance, and the agent is
        // stopped while it attacks.
        Assert.True(Vector3.Distance(z.transform.position, player.transform.position) <= z.attackDistance);
        Assert.True(z.GetComponent<NavMeshAgent>().isStopped);

        // The player steps back beyond chaseDistance: the chase starts again, then the attack.
        player.transform.position += new Vector3(0, 0, -3);
        // A single frame is enough to go back to Chase, clear IsAttack and restart the agent.
        EngineHost.Frame(1 / 30f);
        Assert.Equal(State.Chase, z.currentState);
        Assert.False(anim.GetBool("IsAttack"));
        Assert.False(z.GetComponent<NavMeshAgent>().isStopped);
        UntilAttack(z);
        Assert.Equal(State.Attack, z.currentState);

        // 1000 is far more than the player's 100 hit points. Within 0.1 s of the death the zombie
        // drops back to Idle with its agent stopped.
        player.ApplyDamage(1000);
        Do("wait 0.1");
        Assert.Equal(State.Idle, z.currentState);
        Assert.True(z.GetComponent<NavMeshAgent>().isStopped);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BodyHitHurtsAndHeadShotKillsWithRewards()
    {
        // After 6.1 s the zombie has left its idle start, since the first test shows it chasing by
        // 5.6 s.
        Play(2, 0.1f);
        Do("wait 6");
        var z = Enemy("L2S0_Zombie1");
        // A 25-point body hit takes TotalHealth from 100 to 75, fires HitTrigger and stops the
        // agent.
        Do("call L2S0_Zombie1_Body HitPointZombie.ApplyDamage 25", "wait 0.1");
        Assert.Equal(75, z.TotalHealth);
        Assert.True(z.GetComponent<Animator>().GetTrigger("HitTrigger"));
        Assert.True(z.GetComponent<NavMeshAgent>().isStopped);

        // At 75 health, a 25-point head hit kills outright. Later in this class, a 10-point head
        // hit also kills at 40 health.
        Do("call L2S0_Zombie1_Head HitPointZombie.ApplyDamage 25");
        Assert.True(z.Dead);
        Assert.False(z.gameObject.activeSelf);
        Assert.True(z.GetComponent<bl_Hud>().hidden);
        Assert.Equal("Head Shot", Find<GamePlayController>().hitText.text);
        // One kill here is worth 30 XP and 20 score, and the enemies-left counter goes down to 3.
        Assert.Equal(30, PlayerPrefs.GetInt("XPReward"));
        Assert.Equal(20, PlayerPrefs.GetInt("PlayerGameScore"));
        Assert.Equal("3", Find<UIController>().enemiesLeftText.text);
        var ragdoll = Obj("L2S0_Zombie1_Ragdoll");
        Assert.NotNull(ragdoll);
        // Killed while chasing: the ragdoll falls as it is, with no impulse.
        Assert.Equal(0, ragdoll.GetComponentInChildren<Rigidbody>().lastForce.magnitude, 3);
        Do("wait 0.1");
        // Assert.False works because a destroyed UnityEngine.Object converts to false.
        Assert.False(z);
        Assert.Null(Obj("L2S0_Zombie1_Body"));
        // The ragdoll is gone within about 4.1 s of the death.
        Do("wait 4");
        Assert.Null(Obj("L2S0_Zombie1_Ragdoll"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AttackHitsOncePerLoopInsideTheWindowAndHandTouchesPlayer()
    {
        Play(2, 0.1f);
        // Killing Zombie2 leaves one attacker, so every change in hit points comes from Zombie1.
        Do("call L2S0_Zombie2_Head HitPointZombie.ApplyDamage 25"); // one attacker left
        var z = Enemy("L2S0_Zombie1");
        var player = Find<FPSPlayer>();
        UntilAttack(z);
        // Log holds Console output, which GameTest redirects.
        Assert.Contains("Player damage...", Log.ToString());
        Do("wait 0.25");
        // The times are counted from the start of the attack: 100 at 0.25 s, 90 by 0.45 s, still
        // 90 at 0.95 s, and 80 by 1.95 s. This shows one 10-point hit per loop, landing between
        // 0.25 and 0.45 s into each loop.
        Assert.Equal(100, player.hitPoints);
        Do("wait 0.2");
        Assert.Equal(90, player.hitPoints);
        Do("wait 0.5");
        Assert.Equal(90, player.hitPoints);
        Do("wait 1");
        Assert.Equal(80, player.hitPoints);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DifficultyRaisesTheDamageTheAttackDeals()
    {
        // Difficulty must be set before Play so the enemies read it when they are set up. Level 2
        // gives 15 damage and level 3 gives 20.
        Constants.difficulty = 2;
        Play(2, 0.1f);
        Assert.Equal(15, Enemy("L2S0_Zombie1").attackDamage);
        Constants.difficulty = 3;
        // Loading a second time in the same test does not run GameTest's reset, so difficulty 3
        // stays in effect.
        Play(2, 0.1f);
        Do("call L2S0_Zombie2_Head HitPointZombie.ApplyDamage 25");
        var z = Enemy("L2S0_Zombie1");
        Assert.Equal(20, z.attackDamage);
        UntilAttack(z);
        Do("wait 0.5");
        // One 20-point hit within 0.5 s of the attack takes the player from 100 to 80.
        Assert.Equal(80, Find<FPSPlayer>().hitPoints);
    }

    [Fact]
    public void DamageRulesForBombPartsGrenadesHitReactionsAndTheDead()
    {
        Play(2, 0.1f);
        var z = Enemy("L2S0_Zombie1");
        var anim = z.GetComponent<Animator>();
        var body = Obj("L2S0_Zombie1_Body").GetComponent<HitPointZombie>();
        var head = Obj("L2S0_Zombie1_Head").GetComponent<HitPointZombie>();
        body.isBombDie = true;
        // A bomb-only body part ignores a float hit, so health stays at 100.
        body.ApplyDamage(25f);
        Assert.Equal(100, z.TotalHealth);
        body.ApplyDamage(true); // the grenade form deals Damage, bomb part or not
        Assert.Equal(75, z.TotalHealth);
        Assert.Equal(z.hitTrg, anim.GetFloat("HitType"));
        head.ApplyDamage(30f, true); // a grenade on the head is no head shot
        // 75 - 30 = 45, because the grenade form on the head deals its plain amount.
        Assert.Equal(45, z.TotalHealth);
        Assert.NotEqual("Head Shot", Find<GamePlayController>().hitText.text);

        UntilAttack(z);
        head.ApplyDamage(5f, true);
        // A hit during an attack sets HitType to 1 instead of hitTrg.
        Assert.Equal(1, anim.GetFloat("HitType")); // hit mid-attack
        Do("wait 1.8");
        Assert.False(z.GetComponent<NavMeshAgent>().isStopped);

        Assert.Equal(State.Attack, z.currentState);
        head.ApplyDamage(10f);
        Assert.True(z.Dead);
        // Killed out of the chase: the ragdoll's part named after the zombie is pushed away.
        Assert.Equal(40, Obj("L2S0_Zombie1_Ragdoll").GetComponentInChildren<Rigidbody>().lastForce.magnitude, 3);
        // Hitting a dead zombie changes nothing. Health stays 0, the 30 XP and 20 score are not
        // paid twice, and the kill count stays at 1.
        head.ApplyDamage(10f);
        body.ApplyDamage(true);
        Assert.Equal(0, z.TotalHealth);
        Assert.Equal(30, PlayerPrefs.GetInt("XPReward"));
        Assert.Equal(1, Find<uh_LevelManager>().totalEnemyDie);
        Assert.Equal("20", Find<GamePlayController>().scoreTxt.text);
    }

    [Fact]
    public void EveryEnemyKindTheLevelWakesChasesWhenAlerted()
    {
        Play(1, 0.1f);
        Do("wait 5.5");
        Assert.Equal(State.Chase, Enemy("L1S0_Zombie1").currentState);
        Assert.Equal(State.Chase, Enemy("L1S0_Sniper2").currentState);
        // Both step-0 enemies die. After 1.5 s, the test calls the popup's continue and
        // StartNextStep directly, then waits 0.5 s for step 1 to spawn.
        Do("call L1S0_Zombie1_Head HitPointZombie.ApplyDamage 25", "call L1S0_Sniper2_Head HitPointZombie.ApplyDamage 25",
            "wait 1.5", "call LevelManager uh_LevelManager.NextStepPopupContinue", "call LevelManager uh_LevelManager.StartNextStep", "wait 0.5");
        var boss = Enemy("L1S1_Boss1");
        var insect = Enemy("L1S1_Insect2");
        Assert.Equal(State.Idle, boss.currentState);
        // The boss is still Idle when step 1 starts, and it is chasing 0.6 s later.
        Do("wait 0.6");
        Assert.Equal(State.Chase, boss.currentState);
        Assert.Equal(State.Chase, insect.currentState);
        Assert.Empty(EngineHost.Errors);
    }
}
