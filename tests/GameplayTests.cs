/*
 * Plays the game's scene through a driver that clicks, swipes, taps, presses keys and advances
 * time, then checks the text on screen, what is visible, the saved PlayerPrefs and the state of
 * components. Each test starts from a freshly launched scene. Some tests call Reload to start a
 * new run, so the keys they saved before it are what that run reads back. StartFight brings a test
 * straight into a round, and Player and Enemy reach the two fighters' controllers; tests set
 * Enemy.isPaused so that only the player's moves change the health bars.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, played through the example's scene.
/// </summary>
public class GameplayTests : SceneTest
{
    [Fact]
    public void LaunchWritesDefaultsThenShowsTheSavedData()
    {
        // A first launch must both show and save the defaults: 0 gold, sound ON, and character 0
        // unlocked, with an unlock key written up to Char15L, which covers 16 characters.
        Assert.Equal("0", Shown("Gold"));
        Assert.Equal("0", Shown("BestScore"));
        Assert.True(Find<Toggle>("MenuSound").isOn);
        Assert.Equal(0, PlayerPrefs.GetInt("GOLD"));
        Assert.Equal("ON", PlayerPrefs.GetString("SOUND"));
        Assert.Equal(1, PlayerPrefs.GetInt("Char0L"));
        Assert.True(PlayerPrefs.HasKey("Char15L"));

        // These keys are saved before Reload, so the next run reads 730 gold and 120 best score
        // instead of writing the defaults again.
        PlayerPrefs.SetInt("GOLD", 730);
        PlayerPrefs.SetInt("SCORE", 120);
        Reload();

        Assert.Equal("730", Shown("Gold"));
        Assert.Equal("120", Shown("BestScore"));
        Assert.True(OnScreen("Fight"));
    }

    [Fact]
    public void MenuCharacterSpeaksWhileTheMenuIsUp()
    {
        // The menu line must not appear before 3.5 seconds and must appear by 4.5 seconds.
        Driver.Wait(3.5f);
        Assert.False(OnScreen("Dialogue"));
        Driver.Wait(1f);
        Assert.True(OnScreen("Dialogue"));
        // The list is private, so reflection reads it; the shown text must be one of its lines.
        List<string> special = (List<string>)typeof(MenuDialogueManager)
            .GetField("specialCharacterDialogue", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Find<MenuDialogueManager>("Menu"));
        Assert.Contains(Shown("Dialogue"), special);

        // Opening the shop must hide the dialogue within 0.7 seconds.
        Driver.Click("Shop");
        Driver.Wait(0.7f);
        Assert.False(OnScreen("Dialogue"));
    }

    [Fact]
    public void ShopBrowsesAndPutsTheChosenCharacterBack()
    {
        Driver.Click("Shop");
        // While the fade runs, the overlay is on screen and catches input; 1.1 seconds later its
        // alpha is back to 0.
        Assert.True(OnScreen("FadeOverlay") && Find<Image>("FadeOverlay").raycastTarget);
        Driver.Wait(1.1f);
        Assert.Equal(0f, Find<Image>("FadeOverlay").color.a);
        Assert.Equal("Ace", Shown("CharacterName"));
        Assert.True(Find<Toggle>("Select").isOn);

        // A left swipe goes forward from Ace to Blaze, which is locked, so Locked shows and Select
        // is hidden.
        Driver.Swipe(Left);
        Driver.Wait(1f);
        Assert.Equal("Blaze", Shown("CharacterName"));
        Assert.True(OnScreen("Locked"));
        Assert.False(OnScreen("Select"));

        // The right arrow goes back to Ace.
        Driver.Key(KeyCode.RightArrow);
        Driver.Wait(1f);
        Assert.Equal("Ace", Shown("CharacterName"));
        Assert.True(OnScreen("Select"));

        // Prev from the first character gives Tank, so browsing wraps round to the end of the
        // list.
        Driver.Click("Prev");
        Driver.Wait(1f);
        Assert.Equal("Tank", Shown("CharacterName"));

        // Back must undo the browsing: the chosen character 0 is displayed again, and only its
        // model is active.
        Driver.Click("Back");
        Driver.Wait(2f);
        Assert.True(OnScreen("Fight"));
        CharacterSelectionManager selection = Find<CharacterSelectionManager>("Menu");
        Assert.Equal(0, selection.currObjID);
        Assert.True(selection.playerCharacters[0].activeSelf);
        Assert.False(selection.playerCharacters[15].activeSelf);
    }

    [Fact]
    public void BoughtCharacterChosenStaysChosenNextRun()
    {
        Driver.Click("Shop");
        Driver.Wait(1.1f);
        Driver.Click("Next");
        Driver.Wait(1f);
        // The Buy button's event is invoked directly, without a click.
        Find<Button>("Buy").onClick.Invoke();
        // The purchase unlocks Blaze but does not select it, and Blaze's renderer then shows the
        // palette material.
        Assert.Equal(1, PlayerPrefs.GetInt("Char1L"));
        Assert.False(OnScreen("Locked"));
        Assert.False(Find<Toggle>("Select").isOn);
        Assert.Equal("palette", Find<CharacterSelectionManager>("Menu").displayedCharacter.GetComponent<MeshRenderer>().sharedMaterial.name);

        // Select saves the choice right away as DISPLAY_CHAR 1.
        Driver.Click("Select");
        Assert.Equal(1, PlayerPrefs.GetInt("DISPLAY_CHAR"));
        Driver.Click("Back");
        Driver.Wait(2f);
        // After Reload, the new run must display a clone of Blaze as the chosen character.
        Reload();

        CharacterSelectionManager selection = Find<CharacterSelectionManager>("Menu");
        Assert.Equal(1, selection.chosenID);
        Assert.Equal("Blaze(Clone)", selection.displayedCharacter.name);
        Assert.True(selection.displayedCharacter.activeSelf);
    }

    [Fact]
    public void GachaChargesFiveHundredAndUnlocksTheChosenPrize()
    {
        // 400 gold is under the 500 a draw costs, so the click must leave gold at 400 and bring no
        // prize.
        PlayerPrefs.SetInt("GOLD", 400);
        Driver.Click("Gacha");
        Driver.Wait(1.5f);
        Driver.Click("Draw");
        Driver.Wait(2f);
        Assert.Equal(400, PlayerPrefs.GetInt("GOLD"));
        Assert.False(OnScreen("Prize"));

        // 1200 − 500 = 700, and the gold label updates at once while the Draw button hides.
        PlayerPrefs.SetInt("GOLD", 1200);
        Driver.Click("Draw");
        Assert.Equal("700", Shown("Gold"));
        Assert.False(OnScreen("Draw"));
        Driver.Wait(1.5f);
        Assert.True(OnScreen("Prize"));
        CharacterSelectionManager selection = Find<CharacterSelectionManager>("Menu");
        // Exactly one character model is active during the reveal, and that model is the prize.
        GameObject prize = selection.playerCharacters.Single(c => c.activeSelf);
        // Reading .material gives the renderer an instanced copy whose name ends in " (Instance)",
        // so the suffix is removed before the names are compared.
        Assert.Equal("palette", prize.GetComponent<MeshRenderer>().material.name.Replace(" (Instance)", string.Empty));
        int id = selection.playerCharacters.IndexOf(prize);

        Driver.Click("Prize");
        Driver.Click("Back");
        Driver.Wait(2f);
        // Collecting the prize and going back unlocks it and makes it the displayed character.
        Assert.Equal(1, PlayerPrefs.GetInt("Char" + id + "L"));
        Assert.Equal(id, PlayerPrefs.GetInt("DISPLAY_CHAR"));
        Assert.Same(prize, selection.displayedCharacter);
        Assert.True(prize.activeSelf && OnScreen("Fight"));

        // Leaving before the reveal still unlocks the paid prize, and it stays put away.
        Driver.Click("Gacha");
        Driver.Wait(1.5f);
        Driver.Click("Draw");
        Driver.Click("Back");
        Driver.Wait(3f);
        // 700 − 500 = 200.
        Assert.Equal(200, PlayerPrefs.GetInt("GOLD"));
        // Character 0, the first prize and the second prize make three unlocked, so the second
        // draw gave a character that was not owned yet.
        Assert.Equal(3, Enumerable.Range(0, 16).Count(i => PlayerPrefs.GetInt("Char" + i + "L") == 1));
        Assert.Equal(new[] { prize }, selection.playerCharacters.Where(c => c.activeSelf));
    }

    [Fact]
    public void FightStartsAtTheRingWithTheTutorialCountdownAndClock()
    {
        // Fight hides the menu and opens the tutorial; after 2.5 seconds the camera sits at the
        // ring view.
        Driver.Click("Fight");
        Assert.False(OnScreen("Fight"));
        Assert.True(OnScreen("Tutorial"));
        Driver.Wait(2.5f);
        Assert.Equal(Find<Transform>("RingView").position, Camera.main.transform.position);

        // Closing the tutorial starts the countdown at 3 and plays the Level A clip. After 4.5
        // seconds the 60-second clock shows, with Ace against one of nine enemy names, both at
        // full health.
        Driver.Click("Close");
        Assert.Equal("3", Shown("PreFight"));
        Assert.Equal("Level A", Find<AudioSource>("Music").LastOneShot.name);
        Driver.Wait(4.5f);
        Assert.True(OnScreen("Timer"));
        Assert.Equal("60", Shown("Timer"));
        Assert.Equal("Ace", Shown("PlayerName"));
        Assert.Contains(Shown("EnemyName"), new[] { "Brute", "Crusher", "Fang", "Grizzly", "Havoc", "Iron Jaw", "Jackal", "Kraken", "Mauler" });
        Assert.Equal("100/100", Shown("PlayerHealthText"));
        Assert.Equal("100/100", Shown("EnemyHealthText"));
    }

    [Fact]
    public void PlayerGesturesPunchBlockAndDodge()
    {
        StartFight();
        // With the enemy paused, only the player's moves change its health.
        Enemy.isPaused = true;

        // A tap takes 5 from the enemy: 100 → 95.
        Driver.Tap();
        Driver.Wait(0.6f);
        Assert.Equal("95/100", Shown("EnemyHealthText"));
        // A right swipe followed by a left swipe take 10 in all: 95 → 85.
        Driver.Swipe(Right);
        Driver.Wait(0.7f);
        Driver.Swipe(Left);
        Driver.Wait(0.7f);
        Assert.Equal("85/100", Shown("EnemyHealthText"));
        // An up swipe takes 10: 85 → 75.
        Driver.Swipe(Up);
        Driver.Wait(0.9f);
        Assert.Equal("75/100", Shown("EnemyHealthText"));

        // Each dodge button sets its dodge state at once, and 0.7 seconds is waited before the
        // next move.
        Driver.Click("DodgeLeft");
        Assert.Equal(PlayerStateController.CharacterState.LEFTDODGE, Player.currentState);
        Driver.Wait(0.7f);
        Driver.Click("DodgeRight");
        Assert.Equal(PlayerStateController.CharacterState.RIGHTDODGE, Player.currentState);
        Driver.Wait(0.7f);

        // A touch that moves 60 px down and is then held for two frames turns into a block with
        // blockhold set. Releasing it clears blockhold, and the enemy stays at 75, so a block does
        // no damage.
        Driver.Touch(TouchPhase.Began, new Vector2(500f, 500f));
        Driver.Touch(TouchPhase.Moved, new Vector2(500f, 440f));
        Driver.Touch(TouchPhase.Stationary, new Vector2(500f, 440f));
        Driver.Touch(TouchPhase.Stationary, new Vector2(500f, 440f));
        Assert.Equal(PlayerStateController.CharacterState.BLOCK, Player.currentState);
        Assert.True(Player.PlayerAnimator.GetBool("blockhold"));
        Driver.Touch(TouchPhase.Ended, new Vector2(500f, 440f));
        Driver.Wait(0.1f);
        Assert.False(Player.PlayerAnimator.GetBool("blockhold"));
        Assert.Equal("75/100", Shown("EnemyHealthText"));
    }

    [Fact]
    public void EnemyAttacksHurtShakeTheCameraAndTaunt()
    {
        StartFight();
        bool taunted = false, shaken = false;
        // 200 steps of 0.1 seconds give 20 seconds of play for the enemy to hit, taunt and shake
        // the camera.
        for (int i = 0; i < 200; i++)
        {
            Driver.Wait(0.1f);
            taunted |= Host.Objects.Any(go => go.name == "Bubble" && go.activeInHierarchy);
            // The pan stays at the views' height; only a shake leaves it.
            shaken |= Mathf.Abs(Camera.main.transform.position.y - 2f) > 0.001f;
        }
        Assert.True(Player.Health.currentHealth < 100);
        Assert.True(taunted);
        Assert.True(shaken);
    }

    [Fact]
    public void KnockoutSavesTheWinAndLeadsToAStrongerEnemy()
    {
        StartFight();
        Enemy.isPaused = true;
        // Ten up swipes at 10 each take exactly 100, which knocks the enemy out.
        for (int i = 0; i < 10; i++)
        {
            Driver.Swipe(Up);
            Driver.Wait(0.9f);
        }
        Assert.True(Enemy.isKnockedOut);
        Assert.True(OnScreen("NextStage"));
        // The win pays 40 score and 10 gold; both are saved, and the menu's gold label already
        // shows the 10.
        Assert.Equal("40", Shown("VictoryScore"));
        Assert.Equal("10", Shown("VictoryGold"));
        Assert.Equal(10, PlayerPrefs.GetInt("GOLD"));
        Assert.Equal(40, PlayerPrefs.GetInt("SCORE"));
        Assert.Equal("10", Shown("Gold"));

        // The next stage begins with a countdown against an enemy of 125 health; the multiplier
        // and battle number are both 2.
        Driver.Click("NextStage");
        Driver.Wait(0.1f);
        Assert.False(OnScreen("NextStage"));
        Assert.Equal("3", Shown("PreFight"));
        Assert.Equal("125/125", Shown("EnemyHealthText"));
        Assert.Equal(2, Find<LevelData>("Managers").multiplier);
        Assert.Equal(2, Find<LevelData>("Managers").battleNum);
        Assert.False(Enemy.isKnockedOut);
    }

    [Fact]
    public void TimeOutOffersANewRoundWithAFreshEnemy()
    {
        StartFight();
        Enemy.isPaused = true;
        string firstEnemy = Shown("EnemyName");
        // 65 seconds covers the 60-second clock, which stops at "00" and offers a new round.
        Assert.True(WaitFor("NextRound", 65f));
        Assert.Equal("00", Shown("Timer"));

        // A new round counts as round 2, brings a different enemy and resets the clock to 60 after
        // the countdown.
        Driver.Click("NextRound");
        Driver.Wait(0.1f);
        Assert.False(OnScreen("NextRound"));
        Assert.Equal(2, Find<LevelData>("Managers").round);
        Assert.NotEqual(firstEnemy, Shown("EnemyName"));
        Driver.Wait(4.5f);
        Assert.True(OnScreen("Timer"));
        Assert.Equal("60", Shown("Timer"));
    }

    [Fact]
    public void KnockedOutPlayerRevivesOrGivesUpAndGoesBackToTheMenu()
    {
        StartFight();
        // Revive must show within 40 seconds of play, by which point the player is knocked out.
        Player.Health.ChangeHealthValue(95);
        Assert.True(WaitFor("Revive", 40f));
        Assert.True(Player.isKnockedOut);

        // Reviving restores full health and moves on to round 2.
        Driver.Click("Revive");
        Assert.Equal("100/100", Shown("PlayerHealthText"));
        Assert.False(Player.isKnockedOut);
        Assert.Equal(2, Find<LevelData>("Managers").round);
        // The new round's pan sets out from the ring's middle.
        Driver.Wait(4.2f);
        // 4.2 seconds in, the camera must still be within 0.25 of the ring view.
        Assert.True((Find<Transform>("RingView").position - Camera.main.transform.position).magnitude < 0.25f);
        Driver.Wait(0.3f);

        Player.Health.ChangeHealthValue(95);
        Assert.True(WaitFor("GiveUp", 40f));
        // Giving up without a win reports a total of 0 score and 0 gold.
        Driver.Click("GiveUp");
        Assert.Equal("TOTAL SCORE: 0", Shown("GameOverScore"));
        Assert.Equal("0", Shown("GameOverGold"));

        // Going back to the menu removes both fighters and resets round, multiplier and battle
        // number to 1.
        Driver.Click("Menu");
        Driver.Wait(3f);
        Assert.True(OnScreen("Fight"));
        Assert.False(OnScreen("Game Canvas"));
        Assert.DoesNotContain(Host.Objects, go => go.name == "Player" || go.name == "Enemy");
        LevelData level = Find<LevelData>("Managers");
        Assert.Equal(new[] { 1, 1, 1 }, new[] { level.round, level.multiplier, level.battleNum });
    }

    [Fact]
    public void PauseFreezesTheRoundAndResumeCountsBackIn()
    {
        StartFight();
        Driver.Wait(2f);
        // After 2 seconds of play, Pause freezes the clock, and it stays frozen for 3 more
        // seconds.
        Driver.Click("Pause");
        Assert.True(OnScreen("Resume"));
        string frozen = Shown("Timer");
        Driver.Wait(3f);
        Assert.Equal(frozen, Shown("Timer"));

        // Resume restarts the countdown at 3. The clock stays frozen through the first 3 seconds
        // and runs again by 5.5 seconds, once the countdown is gone.
        Driver.Click("Resume");
        Assert.False(OnScreen("Resume"));
        Assert.Equal("3", Shown("PreFight"));
        Driver.Wait(3f);
        Assert.Equal(frozen, Shown("Timer"));
        Driver.Wait(2.5f);
        Assert.False(OnScreen("PreFight"));
        Assert.NotEqual(frozen, Shown("Timer"));
    }

    [Fact]
    public void SoundSettingMutesEverySourceAndIsKept()
    {
        // The menu and game toggles share one setting: turning one off turns the other off, saves
        // SOUND as OFF and mutes every audio source.
        Driver.Click("MenuSound");
        Assert.Equal("OFF", PlayerPrefs.GetString("SOUND"));
        Assert.False(Find<Toggle>("GameSound").isOn);
        Assert.True(Find<AudioSource>("Music").mute);
        Assert.True(Find<AudioSource>("Gacha Machine").mute);

        // The OFF setting survives Reload.
        Reload();
        Assert.False(Find<Toggle>("MenuSound").isOn);
        Assert.False(Find<Toggle>("GameSound").isOn);
        Assert.True(Find<AudioSource>("Music").mute);

        // Fighters spawned while sound is off start muted, and switching sound on from the game
        // unmutes them and the music.
        StartFight();
        Assert.True(Find<AudioSource>("Player").mute);
        Driver.Click("GameSound");
        Assert.Equal("ON", PlayerPrefs.GetString("SOUND"));
        Assert.True(Find<Toggle>("MenuSound").isOn);
        Assert.False(Find<AudioSource>("Player").mute);
        Assert.False(Find<AudioSource>("Enemy").mute);
        Assert.False(Find<AudioSource>("Music").mute);
    }

    [Fact]
    public void ScreenshotIsWrittenAsAPng()
    {
        Driver.Click("Screenshot");
        // Exactly one file appears in the screenshots folder, and its name starts with the screen
        // size.
        string shot = Directory.GetFiles(Path.Combine(Folder, "screenshots")).Single();
        Assert.StartsWith("screen_1080x720_", Path.GetFileName(shot));
        byte[] png = File.ReadAllBytes(shot);
        // The first eight bytes must be the PNG signature; bytes 16 to 23 hold the header's width
        // and height fields.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
        Assert.Equal(new byte[] { 0, 0, 4, 56, 0, 0, 2, 208 }, png.Skip(16).Take(8));
    }
}
