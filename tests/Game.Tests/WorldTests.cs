/*
 * Checks the world props and screen-space UI: a coin's pickup and respawn, barrels that burn down
 * and set each other off, a target's red tint, a bullseye that breaks apart, the loading screen's
 * pause, legacy GUI layout at two resolutions, and the menu's level-load button. Props come from
 * the WorldParts, EnemyParts and MenuParts builders. Time advances through EngineLoop.Run and
 * Frame, and results are read from LevelStats, the score text and objects' active state. Several
 * tests call LevelStats.ResetValues after building props and before the first frame, so only what
 * the test does is counted.
 */
using UnityEngine;
using Xunit;

public class WorldTests : TestBase
{
    [Fact]
    public void J30_WalkingIntoACoinScores_ThenItComesBackAfter10s()
    {
        var score = WorldParts.ScoreText();
        var coins = WorldParts.Coins(1, new Vector3(0, 0, 3));
        var player = PlayerParts.Player(Vector3.zero).GetComponent<CharacterController>();
        EngineLoop.Run(0.2f);
        var coin = coins.Coins[0];
        Assert.Equal(new Vector3(0, 0, 3), coin.transform.position);
        Assert.Equal(0, LevelStats.Score);

        // Six moves of 0.5 carry the player from z 0 to the coin at z 3.
        for (int i = 0; i < 6; i++) { player.Move(new Vector3(0, 0, 0.5f)); EngineLoop.Frame(); }
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(1, LevelStats.Score);
        Assert.Equal(1, LevelStats.Coins);
        // The score text is zero-padded to six digits.
        Assert.Equal("000001", score.gui.text);
        Assert.True(coins.audio.isPlaying);

        // The player steps back so the coin isn't picked up again as it returns.
        player.Move(new Vector3(0, 0, -3f));
        EngineLoop.Run(9.8f);
        // 0.2 s of walking plus 9.8 s leaves the coin still gone; 0.3 s later it is back, so the
        // return lands close to 10 s after pickup, and the coin count stays 1.
        Assert.False(coin.gameObject.activeSelf);
        EngineLoop.Run(0.3f);
        Assert.True(coin.gameObject.activeSelf);
        Assert.Equal(1, LevelStats.Coins);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J31_BarrelHitBelow50_BurnsDown_Explodes_Scores_AndComesBack()
    {
        WorldParts.SoundManager();
        var score = WorldParts.ScoreText();
        var barrels = WorldParts.Barrels(2, new Vector3(3, 0, 0), new Vector3(5, 0, 0));
        LevelStats.ResetValues();
        EngineLoop.Run(0.1f);
        Barrel barrel = barrels.Barrels[0], other = barrels.Barrels[1];
        var burn = barrel.BurnParticles;
        var mesh = barrel.BarrelMesh.renderer.material;
        var own = mesh.color;
        barrel.HitColor = new Color(1f, 0.2f, 0.1f); // red, its green and blue below the barrel's own

        // 55 damage takes the barrel from 100 to 45, below 50, which starts the burn.
        barrel.AdjustCurrentHealth(-55);
        Assert.Equal(45, barrel.curHealth);
        Assert.True(mesh.color.r > own.r); // the flash is on
        Assert.True(barrel.audio.isPlaying);
        EngineLoop.Frame();
        Assert.True(burn.emit && barrel.BurnAudio.isPlaying);

        float t = 0;
        // Frames are counted at 1/30 s each until the barrel deactivates, with 20 s as a cap.
        while (barrel.gameObject.activeSelf && t < 20) { EngineLoop.Frame(); t += 1 / 30f; }
        Assert.InRange(t, 13f, 14.2f); // 1 health per 0.3 s from 45, then Kill after 0.4 s
        Assert.True(barrel.Destroyed);
        Assert.Equal(1, LevelStats.BarrelsDestroyed);
        // 45 health at 0.3 s each is 13.5 s, plus the 0.4 s before Kill gives 13.9 s, inside the
        // asserted range. The kill scores the barrel's PointsForKillingMe, shown as "000005".
        Assert.Equal(barrel.PointsForKillingMe, LevelStats.Score);
        Assert.Equal("000005", score.gui.text);
        Assert.NotNull(Object.FindObjectOfType<ExplosionSimple>());
        EngineLoop.Run(0.2f);
        Assert.InRange(other.curHealth, 1, 49); // the explosion 2 m away took about 68 and set it burning
        Assert.True(other.BurnParticles.emit);

        // The second barrel burns down from its reduced health within 14.3 s and counts as the
        // second one destroyed, and the explosion object is gone by then.
        EngineLoop.Run(14.3f);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.Equal(2, LevelStats.BarrelsDestroyed);
        Assert.Null(Object.FindObjectOfType<ExplosionSimple>());
        EngineLoop.Run(1f);
        // About 1 s later the first barrel is back at full health, with its own colour and no
        // burning.
        Assert.True(barrel.gameObject.activeSelf);
        Assert.Equal(100, barrel.curHealth);
        Assert.Equal(own, mesh.color);
        Assert.False(burn.emit || barrel.Destroyed);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CoinAndBarrelTheManagersFoundNoSpawnerFor_ArePickedUpAndExplodeAsTheOthers()
    {
        var score = WorldParts.ScoreText();
        WorldParts.SoundManager();
        WorldParts.Coins(2, new Vector3(0, 0, 3)); // two coins on one spawner
        // Element 1 is the barrel with no position of its own.
        var barrel = WorldParts.Barrels(2, new Vector3(8, 0, 0)).Barrels[1];
        var player = PlayerParts.Player(Vector3.zero).GetComponent<CharacterController>();
        LevelStats.ResetValues();
        EngineLoop.Run(0.2f);
        for (int i = 0; i < 6; i++) { player.Move(new Vector3(0, 0, 0.5f)); EngineLoop.Frame(); }
        Assert.Equal(2, LevelStats.Coins);
        Assert.Equal("000002", score.gui.text);

        barrel.transform.position = new Vector3(-8, 0, 0);
        // 100 damage destroys it outright; within 0.5 s it is deactivated and an explosion exists.
        barrel.AdjustCurrentHealth(-100);
        EngineLoop.Run(0.5f);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<ExplosionSimple>());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TargetHealth_RedTintFollowsTheHealthLost_NotTheFramesPassed()
    {
        var target = EnemyParts.Target(Vector3.zero);
        var mesh = target.TargetMesh.material;
        // Red starts at 0.2.
        mesh.color = new Color(0.2f, 0.5f, 0.5f);
        EngineLoop.Frame();
        target.curHealth = 90f; // 10 lost, no enemy near
        EngineLoop.Run(1f);
        // Losing 10 health raises red by 0.1, to 0.3, after a whole second of frames, so the tint
        // follows the health lost and not the frame count.
        Assert.Equal(0.3f, mesh.color.r, 4);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J32_BullseyeDestroyed_Scores_FallsApart_AndComesBack()
    {
        WorldParts.SoundManager();
        var score = WorldParts.ScoreText();
        var targets = WorldParts.Bullseyes(1, new Vector3(0, 1.5f, 6));
        LevelStats.ResetValues();
        EngineLoop.Run(0.1f);
        var target = targets.Targets[0];

        // 40 damage destroys the bullseye; its hit sound plays at once, and after a frame it is
        // gone and scored.
        target.AdjustCurrentHealth(-40);
        Assert.True(target.audio.isPlaying);
        EngineLoop.Frame();
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(1, LevelStats.BullseyesDestroyed);
        Assert.Equal(1, LevelStats.Score);
        Assert.Equal("000001", score.gui.text);
        var pieces = Object.FindObjectOfType<DestroyedBullseye>();
        // The pieces appear where the bullseye stood. One frame later the two bodies fly apart,
        // one left and one right.
        Assert.Equal(new Vector3(0, 1.5f, 6), pieces.transform.position);
        EngineLoop.Frame();
        Assert.True(pieces.Bodies[0].velocity.x < 0 && pieces.Bodies[1].velocity.x > 0);

        // The pieces remove themselves within 3.1 s.
        EngineLoop.Run(3.1f);
        Assert.Null(Object.FindObjectOfType<DestroyedBullseye>());
        EngineLoop.Run(6.7f);
        // 9.8 s after the hit the bullseye is still gone, and 0.3 s later it is back with 30
        // health.
        Assert.False(target.gameObject.activeSelf);
        EngineLoop.Run(0.3f);
        Assert.True(target.gameObject.activeSelf);
        Assert.Equal(30, target.curHealth);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J20_LoadingScreenHoldsPause_UntilFirstTouch_OrMouseUpOnDesktop()
    {
        PlayerParts.Player(Vector3.zero);
        var screen = WorldParts.LoadingScreen();
        EngineLoop.Run(1f);
        // While the loading screen is up, the game stays paused with time scale 0.
        Assert.Equal(GameState.Pause, PlayerManager.State);
        Assert.Equal(0f, Time.timeScale);
        Input.SetTouches(NewTouch(100, 100, TouchPhase.Began));
        EngineLoop.Frame();
        Assert.Equal(GameState.Play, PlayerManager.State);
        Assert.Equal(1f, Time.timeScale);
        // The == null check goes through the engine's object equality, which treats the destroyed
        // loading screen as null.
        Assert.True(screen == null);

        EngineLoop.Reset();
        SystemInfo.deviceType = DeviceType.Desktop;
        PlayerParts.Player(Vector3.zero);
        screen = WorldParts.LoadingScreen();
        // On desktop a touch doesn't dismiss the screen, and neither does pressing the mouse;
        // releasing it does.
        Input.SetTouches(NewTouch(100, 100, TouchPhase.Began));
        EngineLoop.Run(0.5f);
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Assert.Equal(GameState.Pause, PlayerManager.State);
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
        Assert.Equal(GameState.Play, PlayerManager.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J44_LegacyGuiScalesAndShiftsFor1136x640_AndKeeps960x640()
    {
        foreach (int width in new[] { 1136, 960 })
        {
            // The menu's about-us text and picture, and the second play level's target health bar.
            EngineLoop.Reset();
            Screen.SetResolution(width, 640, true);
            // r scales by width over 960, and shift is 88 from 1100 pixels up. At 1136, r is about
            // 1.1833, so the text x is 355 + 88 = 443 and the health bar x is about 449.7 with no
            // shift. At 960, r is 1 and shift is 0.
            float r = width / 960f, shift = width >= 1100 ? 88 : 0;
            MenuParts.BuildMenuLevel();
            var text = GameObject.Find("AboutText").guiText;
            var moved = GameObject.Find("AboutPicture").guiTexture;
            // Only the text's pixel offset is compared; both rects get zero size.
            Near(new Rect(300 * r + shift, 200, 0, 0), new Rect(text.pixelOffset.x, text.pixelOffset.y, 0, 0));
            // The picture both scales in size and takes the shift, while the play level's health
            // bar below scales but isn't shifted.
            Near(new Rect(330 * r + shift, 260, 300 * r, 200 * r), moved.pixelInset);
            Application.LoadLevel(Levels.Play2);
            EngineLoop.Frame();
            var stretched = GameObject.Find("TargetHealthBar").guiTexture;
            Near(new Rect(380 * r, 590, 200 * r, 20), stretched.pixelInset);
        }
        Assert.Empty(EngineLoop.Errors);
    }

    static void Near(Rect e, Rect a)
    {
        // All four rect components are compared within 0.001.
        Assert.Equal(new[] { e.x, e.y, e.width, e.height }, new[] { a.x, a.y, a.width, a.height }, (x, y) => System.Math.Abs(x - y) < 1e-3f);
    }

    [Fact]
    public void J16_LoadLevelButton_TouchBeganOnItLoadsItsLevelAndTints_ElsewhereNot()
    {
        // The menu's level screen holds the button (inset 380, 240, 200 x 80, clear of the daily-goal button): hidden on the
        // main screen, then shown.
        MenuParts.BuildMenuLevel();
        // The loader does nothing, so the menu stays built while loadedLevel changes, and the
        // button's colour can still be read afterwards.
        EngineLoop.LevelLoader = level => { };
        var button = GameObject.Find("LoadLevelButton").GetComponent<LoadLevelButton>();
        var original = button.GUI.color;
        EngineLoop.Frame();
        // A touch on the button's area while the level screen is hidden doesn't load anything.
        Input.SetTouches(NewTouch(450, 270, TouchPhase.Began));
        EngineLoop.Frame();
        Assert.Equal(Levels.Boot, Application.loadedLevel);
        Part.Tap(GameObject.Find("PlayButton"));
        // Once the Play button has shown the level screen, a touch elsewhere neither loads a level
        // nor tints the button.
        Input.SetTouches(NewTouch(50, 50, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches(NewTouch(50, 50, TouchPhase.Ended));
        EngineLoop.Frame();
        Assert.Equal(Levels.Boot, Application.loadedLevel);
        Assert.Equal(original, button.GUI.color);

        // A touch that begins inside the inset loads the play level, sets DownColor, and leaves
        // the daily-goal menu flag unset.
        Input.SetTouches(NewTouch(450, 270, TouchPhase.Began));
        EngineLoop.Frame();
        Assert.Equal(Levels.Play, Application.loadedLevel);
        Assert.Equal(button.DownColor, button.GUI.color);
        Assert.False(DailyGoal_Menu.MenuLaunched);
        Assert.Empty(EngineLoop.Errors);
    }
}
