/*
 * Checks the game's rules on the loaded scene by setting fields directly and reading the results
 * through on-screen texts, PlayerPrefs and public fields. The rules covered are health limits, the
 * end-of-game score and gold, the enemy's growth with the multiplier, enemy choice by batch, the
 * damage tables, the countdown, the music choice and the gacha draw. Fight tests call StartFight
 * first so the clock is running. Most of them set Enemy.isPaused so that only the test changes the
 * fighters' states.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the game rests on: health, score, the enemy's growth and choice, the exchange
/// tables, the clock and music, the gacha draw.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void HealthShowsDamageAndStaysWithinZeroAndMaximum()
    {
        GameObject fighter = new GameObject("Fighter");
        CharacterHealth health = fighter.AddComponent<CharacterHealth>();
        health.maxHealth = 100;
        // The bar and text are assigned before the wait, so the health component has both when it
        // starts.
        health.HealthBar = new GameObject("Bar").AddComponent<Slider>();
        Text text = new GameObject("Text").AddComponent<Text>();
        health.HealthText = text;
        Driver.Wait(0.1f);

        // ChangeHealthValue subtracts its argument. 10 from 100 shows 90/100, -50 heals but stops
        // at the maximum, and 92 then 10 ends at 0, not -2.
        health.ChangeHealthValue(10);
        Assert.Equal("90/100", text.text);
        health.ChangeHealthValue(-50);
        Assert.Equal("100/100", text.text);
        health.ChangeHealthValue(92);
        health.ChangeHealthValue(10);
        Assert.Equal(0, health.currentHealth);
    }

    [Fact]
    public void ScoreDoublesWithMultiplierLosesWithRoundsAndBestOnlyRises()
    {
        // A stored best of 500 lets the test see when the best score is kept and when it is
        // replaced.
        PlayerPrefs.SetInt("SCORE", 500);
        ScoreManager score = Find<ScoreManager>("Managers");
        LevelData level = Find<LevelData>("Managers");

        level.multiplier = 3;
        level.round = 2;
        // At multiplier 3 and round 2 the result is 180 score and 30 gold. The gold is saved at
        // once, but 180 does not beat the stored best of 500.
        score.DisplayGameResult();
        Assert.Equal("180", Shown("VictoryScore"));
        Assert.Equal("30", Shown("VictoryGold"));
        Assert.Equal(30, PlayerPrefs.GetInt("GOLD"));
        Assert.Equal(500, PlayerPrefs.GetInt("SCORE"));

        level.multiplier = 1;
        level.round = 4;
        score.DisplayGameResult();
        // Using more rounds can push the result below zero.
        Assert.Equal("-30", Shown("VictoryScore"));

        level.multiplier = 5;
        level.round = 1;
        score.DisplayGameResult();
        // Multiplier 5 in one round beats 500, so 940 becomes both the saved and the shown best.
        // goldTotal reaches 90 after the three results.
        Assert.Equal(940, PlayerPrefs.GetInt("SCORE"));
        Assert.Equal("940", Shown("BestScore"));
        Assert.Equal(90, score.goldTotal);
    }

    [Fact]
    public void EnemyGrowsByAQuarterPerMultiplierUpToTen()
    {
        StartFight();
        SpawnManager spawn = Find<SpawnManager>("Managers");
        LevelData level = Find<LevelData>("Managers");
        Assert.Equal(1, spawn.enemy.GetComponent<EnemyStateController>().maxAttackNum);

        level.multiplier = 2;
        // Respawning raises the multiplier by one, so 2 becomes 3. At 10 it stays at 10.
        spawn.RespawnEnemy(false);
        Assert.Equal(3, level.multiplier);
        // The numbers fit a base of 100 health, 5 hit and 10 uppercut, grown by a quarter per step
        // above 1 and rounded down. At multiplier 3 the factor is 1.25² = 1.5625, giving 156.25 →
        // 156, 7.8 → 7 and 15.6 → 15. At 10 the health is 100 × 1.25⁹ = 745.06 → 745.
        Assert.Equal(156, spawn.enemy.GetComponent<CharacterHealth>().maxHealth);
        Assert.Equal(7, spawn.enemy.GetComponent<CharacterDamage>().hitDamage);
        Assert.Equal(15, spawn.enemy.GetComponent<CharacterDamage>().uppercutDamage);
        Assert.Equal(3, spawn.enemy.GetComponent<EnemyStateController>().maxAttackNum);
        Assert.Equal(2, spawn.enemy.GetComponent<EnemyStateController>().attackInterval);

        level.multiplier = 10;
        spawn.RespawnEnemy(false);
        Assert.Equal(10, level.multiplier);
        Assert.Equal(5, spawn.enemy.GetComponent<EnemyStateController>().maxAttackNum);
        Assert.Equal(1, spawn.enemy.GetComponent<EnemyStateController>().attackInterval);
        // The wait lets the health text catch up with the new maximum before it is read.
        Driver.Wait(0.1f);
        Assert.Equal("745/745", Shown("EnemyHealthText"));
    }

    [Fact]
    public void EnemiesDoNotRepeatAndMoveOnWhenABatchIsUsed()
    {
        StartFight();
        SpawnManager spawn = Find<SpawnManager>("Managers");
        string[] batchOne = { "Nitro", "Ogre", "Razor" };
        spawn.enemyBatchID = 1;
        // Three spawns from batch 1 must name each of its three enemies once, in any order.
        string[] picked = Enumerable.Range(0, 3).Select(i =>
        {
            spawn.SpawnEnemy();
            return Shown("EnemyName");
        }).ToArray();
        Assert.Equal(batchOne, picked.OrderBy(n => n));

        // Once batch 1 is used up, the next spawn moves on to batch 2.
        spawn.SpawnEnemy();
        Assert.Equal(2, spawn.enemyBatchID);
        Assert.Contains(Shown("EnemyName"), new[] { "Scar", "Thunder", "Viper", "Wrecker" });

        // Battle 10 brings the Champion whatever the batch.
        Find<LevelData>("Managers").battleNum = 10;
        spawn.SpawnEnemy();
        Assert.Equal("Champion", Shown("EnemyName"));
    }

    [Fact]
    public void PlayerAttackMeetsTheEnemyStateTable()
    {
        StartFight();
        Enemy.isPaused = true;
        var table = new (EnemyStateController.CharacterState enemy, PlayerStateController.CharacterState player, int damage)[]
        {
            (EnemyStateController.CharacterState.IDLE, PlayerStateController.CharacterState.LEFTHIT, 5),
            (EnemyStateController.CharacterState.IDLE, PlayerStateController.CharacterState.UPPERCUT, 10),
            (EnemyStateController.CharacterState.IDLE, PlayerStateController.CharacterState.LEFTDODGE, 0),
            (EnemyStateController.CharacterState.BLOCK, PlayerStateController.CharacterState.RIGHTHIT, 3),
            (EnemyStateController.CharacterState.BLOCK, PlayerStateController.CharacterState.UPPERCUT, 10),
            (EnemyStateController.CharacterState.LEFTDODGE, PlayerStateController.CharacterState.RIGHTHIT, 5),
            (EnemyStateController.CharacterState.LEFTDODGE, PlayerStateController.CharacterState.LEFTHIT, 0),
            (EnemyStateController.CharacterState.LEFTDODGE, PlayerStateController.CharacterState.UPPERCUT, 10),
            (EnemyStateController.CharacterState.RIGHTDODGE, PlayerStateController.CharacterState.LEFTHIT, 5),
            (EnemyStateController.CharacterState.RIGHTDODGE, PlayerStateController.CharacterState.JAB, 0),
            (EnemyStateController.CharacterState.UPPERCUT, PlayerStateController.CharacterState.JAB, 5),
        };
        CharacterHealth enemyHealth = Enemy.GetComponent<CharacterHealth>();
        foreach (var row in table)
        {
            // Each row heals by 100, which the maximum clamps, so the enemy starts the row at full
            // health. The damage is then 100 minus what is left.
            enemyHealth.ChangeHealthValue(-100);
            Enemy.currentState = row.enemy;
            Player.currentState = row.player;
            Player.CheckEnemyState();
            // The row text names the failing row in the assertion message.
            Assert.True(row.damage == 100 - enemyHealth.currentHealth, row.ToString());
        }
    }

    [Fact]
    public void EnemyAttackMeetsThePlayerStateTable()
    {
        StartFight();
        Enemy.isPaused = true;
        var table = new (PlayerStateController.CharacterState player, EnemyStateController.CharacterState enemy, int damage)[]
        {
            (PlayerStateController.CharacterState.IDLE, EnemyStateController.CharacterState.JAB, 5),
            (PlayerStateController.CharacterState.IDLE, EnemyStateController.CharacterState.UPPERCUT, 10),
            (PlayerStateController.CharacterState.BLOCK, EnemyStateController.CharacterState.LEFTHIT, 3),
            (PlayerStateController.CharacterState.BLOCK, EnemyStateController.CharacterState.UPPERCUT, 10),
            (PlayerStateController.CharacterState.LEFTDODGE, EnemyStateController.CharacterState.LEFTHIT, 0),
            (PlayerStateController.CharacterState.LEFTDODGE, EnemyStateController.CharacterState.RIGHTHIT, 5),
            (PlayerStateController.CharacterState.RIGHTDODGE, EnemyStateController.CharacterState.JAB, 0),
            (PlayerStateController.CharacterState.RIGHTDODGE, EnemyStateController.CharacterState.LEFTHIT, 5),
            (PlayerStateController.CharacterState.LEFTHIT, EnemyStateController.CharacterState.RIGHTHIT, 5),
            (PlayerStateController.CharacterState.JAB, EnemyStateController.CharacterState.UPPERCUT, 10),
        };
        foreach (var row in table)
        {
            // As in the other table, each row starts at full health. Dodging to the matching side
            // avoids the attack, block cuts a hit to 3, and an uppercut always does 10.
            Player.Health.ChangeHealthValue(-100);
            Player.currentState = row.player;
            Enemy.currentState = row.enemy;
            Enemy.CheckEnemyState();
            Assert.True(row.damage == 100 - Player.Health.currentHealth, row.ToString());
        }
    }

    [Fact]
    public void ClockShowsTwoDigitSecondsAndTheSecondsLeft()
    {
        StartFight();
        Enemy.isPaused = true;
        CountdownManager countdown = Find<CountdownManager>("Managers");
        // After 55 seconds of fighting, fewer than ten seconds remain. The timer must show them
        // with a leading zero, and CountRemainingTime must report the same count.
        Driver.Wait(55f);
        Assert.InRange(countdown.second, 1, 9);
        Assert.Equal("0" + countdown.second, Shown("Timer"));
        Assert.Equal(countdown.second, countdown.CountRemainingTime());
    }

    [Fact]
    public void MusicFollowsTheEnemyBatchExceptAtBattleTwenty()
    {
        CountdownManager countdown = Find<CountdownManager>("Managers");
        SpawnManager spawn = Find<SpawnManager>("Managers");
        LevelData level = Find<LevelData>("Managers");
        AudioSource music = Find<AudioSource>("Music");
        level.round = 2;

        spawn.enemyBatchID = 1;
        // The clip is checked right after starting the coroutine, with no wait, so the choice must
        // happen before its first yield.
        countdown.StartCoroutine(countdown.StartPreFightCountdown());
        Assert.Equal("Level B", music.LastOneShot.name);
        spawn.enemyBatchID = 2;
        countdown.StartCoroutine(countdown.StartPreFightCountdown());
        Assert.Equal("Level C", music.LastOneShot.name);
        // After batch 2's music the batch ID goes back to 0.
        Assert.Equal(0, spawn.enemyBatchID);
        level.battleNum = 20;
        countdown.StartCoroutine(countdown.StartPreFightCountdown());
        Assert.Equal("Level B", music.LastOneShot.name);
    }

    [Fact]
    public void GachaDrawFallsInItsThreeBands()
    {
        GachaManager gacha = Find<GachaManager>("Menu");
        // DecideGachaResult is private, so it is reached through reflection.
        MethodInfo decide = typeof(GachaManager).GetMethod("DecideGachaResult", BindingFlags.Instance | BindingFlags.NonPublic);
        int[] draws = Enumerable.Range(0, 4000).Select(i => (int)decide.Invoke(gacha, null)).ToArray();
        // The 4000 draws use the random seed 7 set in SceneTest. Every value from 0 to 15 must
        // appear, and nothing else.
        Assert.Equal(Enumerable.Range(0, 16), draws.Distinct().OrderBy(d => d));
        // Draws 0–8 must make up 57–65% and draws 12–15 must make up 7–11%, which leaves the rest
        // to 9–11.
        Assert.InRange(draws.Count(d => d < 9) / 4000f, 0.57f, 0.65f);
        Assert.InRange(draws.Count(d => d >= 12) / 4000f, 0.07f, 0.11f);
    }
}
