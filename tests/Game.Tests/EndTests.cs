/*
 * Tests the end-of-level flows by building scenes from parts, advancing time with EngineLoop and
 * reading singletons and PlayerPrefs. The flows are the daily bonus and daily goal menu, death
 * with ragdoll and death camera, paid revives with a countdown, pause and app pause, the
 * tutorial's closing popup, and the game-over menu's saved totals. Tests start either through
 * PlayLevel, which builds a play level from parts, or by loading a level and tapping the screen
 * with TouchAt to begin. DieAndCancelRevive reaches the game-over menu the same way each time it
 * is used. Every test ends by asserting that the loop logged no errors.
 */
using UnityEngine;
using Xunit;

public class EndTests : TestBase
{
    [Fact]
    public void J19_DailyBonusBadge_AndDailyGoalMenuClose()
    {
        PlayLevel();
        var open = PauseMenu_OpenButton.Instance.gameObject;
        var resume = PauseMenu_CloseButton.Instance.gameObject;
        // With only these kills and headshots set, the bonus shows +500 but stays incomplete; it
        // completes only once BarrelsDestroyed is set below.
        LevelStats.EnemiesKilled = 50; LevelStats.EnemiesKilledWithHeadshots = 10;
        EngineLoop.Frame();
        Part.Tap(open);
        var bonus = Object.FindObjectOfType<PauseMenu_DailyBonus>();
        Assert.Equal("+500", bonus.BonusText.text);
        Assert.True(bonus.DefaultTexture.enabled);
        Assert.False(bonus.CompletedTexture.enabled);

        Part.Tap(resume);
        LevelStats.BarrelsDestroyed = 5;
        EngineLoop.Frame();
        // Reopening checks the same bonus component, so its textures are switched in place when
        // the menu opens again.
        Part.Tap(open);
        Assert.True(bonus.CompletedTexture.enabled);
        Assert.False(bonus.DefaultTexture.enabled);

        Part.Tap(resume);
        var menu = EndParts.DailyGoalMenu();
        var list = menu.transform.Find("GoalList").gameObject;
        int closed = 0;
        // The close event is subscribed through the type, so the handler is removed again before
        // the assert to keep it from counting closes outside this test.
        DailyGoal_CloseMenu.EventHandler count = () => closed++;
        DailyGoal_CloseMenu.onCloseMenu += count;
        EngineLoop.Frame();
        // The first touch opens the goal list; the second, at the far corner, closes it.
        TouchAt(480, 130);
        Assert.True(list.activeSelf);
        Assert.True(DailyGoal_Menu.MenuLaunched);
        TouchAt(850, 550);
        DailyGoal_CloseMenu.onCloseMenu -= count;
        Assert.Equal(1, closed);
        Assert.False(list.activeSelf);
        // Closing raises one event and hides the list at once, but MenuLaunched stays true until
        // about 0.4 s have passed.
        Assert.True(DailyGoal_Menu.MenuLaunched);
        EngineLoop.Run(0.4f);
        Assert.False(DailyGoal_Menu.MenuLaunched);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J38_DeathRagdollCameraAnchors_RevivePaidFromBalance_CountdownEndsInGameOver()
    {
        // Revive prices are 200·n² for the nth death, counting from zero: 0, 200, then 800.
        // Starting from 500, the free revive and the 200 one leave 300, which cannot pay the
        // third.
        PlayerPrefs.SetInt("revive_equiped", 1);
        PlayerPrefs.SetInt("total_score", 500);
        // A wave of two out of their spawners when the player first dies: the first revive kills both, ending the wave.
        foreach (var x in new[] { -5f, 5f }) EnemyParts.Spawner(new Vector3(x, 0f, 40f), new Vector3(x, 0f, 37f));
        var melee = EnemyParts.Prefab("Melee");
        // Ranks 0 to 100 share one wave of two melee enemies, followed by a boss wave of one.
        var player = PlayLevel(EnemyParts.Ranks(0, 100, new[] { EnemyParts.Wave("Wave", 2, melee, melee) }, EnemyParts.Wave("Boss", 1)));
        // Ten seconds give both spawners time to release their enemies, which the next assert
        // checks have left the Spawn state.
        EngineLoop.Run(10f);
        var wave = EnemySpawnManager.Instance.activeEvent;
        Assert.All(wave.enemyControllers, e => Assert.True(e.gameObject.activeSelf && e.State != EnemyController.EnemyState.Spawn));
        var health = PlayerHealth.Instance;
        var revive = Object.FindObjectOfType<HUD_RevivePlayer>();
        var joystick = HudParts.Get<Joystick>("Joystick").gameObject;
        var gone = Part.New("GoneAnchor", HudParts.Hud());
        Part.Add<HUD_IngameAnchor>(gone);
        EngineLoop.Frame();
        Object.Destroy(gone); // one anchor gone: the others stay registered and still hide and show
        EngineLoop.Frame();
        for (int n = 0; n < 3; n++)
        {
            health.AdjustCurrentHealth(-100000);
            health.AdjustCurrentHealth(-100000);
            Assert.False(player.activeSelf);
            Assert.Equal(GameState.GameOver, PlayerManager.State);
            Assert.True(health.Ragdoll.gameObject.activeSelf);
            Assert.True(health.deathCamera.camera.enabled);
            Assert.False(joystick.activeSelf);
            Assert.True(revive.Background.enabled);
            // Each death shows a price of 0, 200 and 800 in turn and a five-second countdown that
            // reads 4 a second later.
            Assert.Equal((200 * n * n).ToString(), revive.PriceText.text);
            Assert.Equal("5", revive.ReviveTimeCounter.text);
            EngineLoop.Run(1f);
            Assert.Equal("4", revive.ReviveTimeCounter.text);
            // The third death is not revived, so the loop leaves the player dead with the offer
            // showing.
            if (n == 2) break;
            Part.Tap(revive.RevivePlayerButton.gameObject);
            Assert.True(player.activeSelf);
            Assert.Equal(GameState.Play, PlayerManager.State);
            Assert.Equal(health.maxHealth, health.curHealth);
            Assert.False(health.Ragdoll.gameObject.activeSelf);
            Assert.False(health.deathCamera.camera.enabled);
            Assert.True(joystick.activeSelf);
            Assert.False(revive.Background.enabled);
            Assert.True(wave.Completed);
            EngineLoop.Frame();
        }
        // 500 − 0 − 200 = 300 remains, so the 800 revive shows NotEnoughCash and hides its button.
        Assert.Equal(300, PlayerPrefs.GetInt("total_score"));
        Assert.True(revive.NotEnoughCash.enabled);
        Assert.False(revive.RevivePlayerButton.gameObject.activeSelf);
        Assert.False(GameOver_Menu.Instance.MenuObjects[0].activeSelf);
        // About four seconds of countdown are left; once they run out, the offer closes and the
        // game-over menu opens.
        EngineLoop.Run(5.5f);
        Assert.False(revive.Background.enabled);
        Assert.True(GameOver_Menu.Instance.MenuObjects[0].activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J38_HitToExactlyZeroKills_WithoutRagdollTheDeathCameraLooksAtThePlayer_ReviveBringsItBack()
    {
        PlayerPrefs.SetInt("revive_equiped", 1);
        var player = PlayLevel();
        var health = PlayerHealth.Instance;
        health.Ragdoll = null;
        // Armour is stripped first so the second hit lands wholly on health and leaves exactly
        // zero, the boundary case for death.
        health.AdjustCurrentHealth(-(int)health.Armor.CurArmor);
        health.AdjustCurrentHealth(-health.curHealth);
        Assert.False(player.activeSelf);
        Assert.Equal(GameState.GameOver, PlayerManager.State);
        // With no ragdoll, the death camera follows the player's own transform.
        Assert.Same(player.transform, health.deathCamera.target);
        Part.Tap(Object.FindObjectOfType<HUD_RevivePlayer>().RevivePlayerButton.gameObject);
        Assert.True(player.activeSelf);
        Assert.Equal(GameState.Play, PlayerManager.State);
        Assert.Equal(health.maxHealth, health.curHealth);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J39_PauseMenu_OpenOrAppPause_CloseResumes_MainMenuEndsThroughDeath()
    {
        var player = PlayLevel();
        var open = PauseMenu_OpenButton.Instance.gameObject;
        var panel = PauseMenu_CloseButton.Instance.transform.parent.gameObject;
        var joystick = HudParts.Get<Joystick>("Joystick").gameObject;
        Assert.False(panel.activeSelf);
        // The score text uses the n0 format, which groups thousands by the current culture.
        LevelStats.Score = 12345;
        Part.Tap(open);
        Assert.Equal(GameState.Pause, PlayerManager.State);
        // Pausing stops time entirely; closing the menu restores a time scale of 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(panel.activeSelf);
        Assert.False(open.activeSelf);
        Assert.False(joystick.activeSelf);
        Assert.Equal(string.Format("{0:n0}", 12345), panel.GetComponentInChildren<PauseMenu_ScoreText>().gui.text);

        Part.Tap(PauseMenu_CloseButton.Instance.gameObject);
        EngineLoop.Frame();
        Assert.Equal(GameState.Play, PlayerManager.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(panel.activeSelf);
        Assert.True(open.activeSelf);
        Assert.True(joystick.activeSelf);

        // App pause opens the same panel as the open button does.
        Program.AppPause();
        Assert.Equal(GameState.Pause, PlayerManager.State);
        Assert.True(panel.activeSelf);
        Part.Tap(panel.transform.Find("PauseMainMenu").gameObject);
        // Main Menu ends the run as a death: game over, time restored and the player hidden.
        Assert.Equal(GameState.GameOver, PlayerManager.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(player.activeSelf);
        Assert.False(open.activeInHierarchy);
        // An app pause during game over leaves the state unchanged.
        Program.AppPause();
        Assert.Equal(GameState.GameOver, PlayerManager.State);
        EngineLoop.Run(0.6f);
        Assert.True(GameOver_Menu.Instance.MenuObjects[0].activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J42_TutorialWavesAtFakeRank_DeathShowsPopup_ButtonSavesAndLoadsMenuLoader()
    {
        PlayerPrefs.SetInt("player_rank", 1);
        Application.LoadLevel(Levels.Tutorial);
        EngineLoop.Frame();
        // A touch starts the tutorial, and its waves begin after about three seconds.
        TouchAt(480, 320);
        var spawn = (Tutorial_EnemySpawnManager)EnemySpawnManager.Instance;
        var popup = Object.FindObjectOfType<Tutorial_Manager>().popupPanel;
        var joystick = HudParts.Get<Joystick>("Joystick").gameObject;
        EngineLoop.Run(3.1f);
        // The tutorial raises the rank to 5, even though rank 1 was saved.
        Assert.Equal(5, PlayerHealth.Instance.ManagerScript.rank);
        foreach (var name in new[] { "Tutorial_Melee_0", "Tutorial_Swat_1", "Tutorial_Boss_2" })
        {
            var wave = spawn.activeEvent;
            Assert.Equal(name, wave.name);
            EngineLoop.Run(1.5f);
            // Each wave is killed outright after 1.5 s, so the next one takes over within the
            // following half second.
            foreach (var e in wave.enemyControllers) e.HealthScript.Kill();
            EngineLoop.Run(0.5f);
        }
        Assert.False(joystick.activeSelf);
        Assert.False(popup.activeSelf);
        // After the last wave the joystick hides, and the popup appears three seconds later.
        EngineLoop.Run(3f);
        Assert.True(popup.activeSelf);
        Assert.Empty(EngineLoop.Errors);

        Application.LoadLevel(Levels.Tutorial);
        EngineLoop.Frame();
        TouchAt(480, 320);
        var health = PlayerHealth.Instance;
        Assert.IsType<Tutorial_PlayerHealth>(health);
        var armor = health.Armor; // an armour prefab without PlayerArmor leaves it in place
        var slot = Part.New("BareArmorSlot");
        Part.Add<Tutorial_PlayerArmorSlot>(slot, a => a.ArmorPrefab = Part.Prefab("Armor_Bare"));
        Part.Activate(slot);
        Assert.Same(armor, health.Armor);
        health.AdjustCurrentHealth(-100000);
        health.Ragdoll = null; // no ragdoll, and a hit that leaves exactly zero health
        health.AdjustCurrentHealth(-health.curHealth);
        Assert.Same(health.transform, health.deathCamera.target);
        var manager = Object.FindObjectOfType<Tutorial_Manager>();
        // The popup and cutscene camera come between 4.9 and 5.1 s after death.
        EngineLoop.Run(4.9f);
        Assert.False(manager.popupPanel.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.True(manager.popupPanel.activeSelf);
        Assert.True(manager.cutsceneCamera.enabled);
        Assert.Empty(EngineLoop.Errors);
        // tutorial_done is written only by the popup button, not by the death itself.
        Assert.False(PlayerPrefs.HasKey("tutorial_done"));
        Part.Tap(manager.button.gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_done"));
        EngineLoop.Frame();
        // The button goes back to the boot level, which, with tutorial_done set, moves on to the
        // menu two frames later.
        Assert.Equal(Levels.Boot, Application.loadedLevel);
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal(Levels.Menu, Application.loadedLevel);
    }

    [Fact]
    public void J43_CancelledReviveOpensGameOver_KeepsRankTotalsProgressScore_ButtonsLoadLevelOrMenu()
    {
        PlayerPrefs.SetInt("player_rank", 2);
        PlayerPrefs.SetInt("TotalKills", 900);
        PlayerPrefs.SetInt("TotalShotsFired", 100);
        PlayerPrefs.SetInt("total_score", 1000);
        PlayerPrefs.SetInt("revive_equiped", 1);
        Application.LoadLevel(Levels.Play);
        EngineLoop.Frame();
        TouchAt(480, 320);
        LevelStats.EnemiesKilled = 200;
        LevelStats.RoundsShot = 4900;
        LevelStats.Score = 250;
        // The rank saved at game over comes from the manager's rank, not from the prefs.
        PlayerHealth.Instance.ManagerScript.rank = 3;
        DieAndCancelRevive();
        var menu = GameOver_Menu.Instance;
        Assert.True(menu.MenuObjects[0].activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("player_rank"));
        // Run totals are added to the saved ones: 900 + 200 = 1100 kills, 100 + 4900 = 5000 shots,
        // and 1000 + 250 = 1250 score.
        Assert.Equal(1100, PlayerPrefs.GetInt("TotalKills"));
        Assert.Equal(5000, PlayerPrefs.GetInt("TotalShotsFired"));
        // The reported achievement progress is 110 for kills and 100 for shots.
        Assert.Equal(110, Social.ReportedProgress["grp.Kills_1"]);
        Assert.Equal(100, Social.ReportedProgress["grp.Shots_1"]);
        Assert.Equal(1250, PlayerPrefs.GetInt("total_score"));
        Assert.Empty(EngineLoop.Errors);

        // The main menu button loads the menu level on the next frame.
        Part.Tap(menu.MainMenuButton.gameObject);
        EngineLoop.Frame();
        Assert.Equal(Levels.Menu, Application.loadedLevel);
        Application.LoadLevel(Levels.Play);
        EngineLoop.Frame();
        TouchAt(480, 320);
        // A second run of the same level dies again to reach the Play Again button.
        DieAndCancelRevive();
        string status = Program.Line("tap PlayAgain"); // the same level again: the host runs its first frame too
        Assert.StartsWith("level 3 | state Pause", status);
        Assert.EndsWith("score 0 | health 400 armour 50", status); // health and armour of rank 3, full
        Program.Quit();
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The play level's player, HUD, enemy registry and what kills report to, then this area's parts.</summary>
    static GameObject PlayLevel(params EnemySpawnManager.RankedSpawnEvent[] waves)
    {
        var player = PlayerParts.Player(Vector3.zero);
        EnemyParts.KillFeedback();
        // Passing null when no waves are given leaves the enemy manager's own wave setup in place.
        EnemyParts.EnemyManager(waves.Length > 0 ? waves : null, EnemyParts.WaveBanner("WaveMessage"), EnemyParts.WaveBanner("BossWaveMessage"));
        EndParts.AddToPlayLevel();
        // Half a second lets every part start up before the test acts.
        EngineLoop.Run(0.5f);
        return player;
    }

    /// <summary>The player dies; the revive offer shows and is cancelled, which opens the game-over menu at once.</summary>
    static void DieAndCancelRevive()
    {
        PlayerHealth.Instance.Kill(5f);
        var revive = Object.FindObjectOfType<HUD_RevivePlayer>();
        // Before the cancel, the revive offer is showing and the game-over menu is still hidden.
        Assert.True(revive.Background.enabled);
        Assert.False(GameOver_Menu.Instance.MenuObjects[0].activeSelf);
        Part.Tap(revive.CancelReviveButton.gameObject);
        Assert.False(revive.Background.enabled);
    }

    static void TouchAt(float x, float y)
    {
        // The Began touch lasts exactly one frame and is then cleared, so later frames do not see
        // it again.
        Input.SetTouches(NewTouch(x, y, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches();
    }
}
