/*
 * Runs the game's level scripts under xUnit on the stub engine. Each test builds a Level through
 * Open, which constructs it and runs one frame so that each Start runs, or through Play, which
 * also presses the start button and waits out the loading. The test then sends car and walker
 * messages, runs frames, and checks dialogs, PlayerPrefs, Time.timeScale and the console lines
 * captured by Output. Player.Open resets prefs, time scale and input, but the static fields of
 * TimeController and Detection2 carry over from test to test, so some tests set them explicitly.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    /// <summary>
    /// The one frame runs each enabled behaviour's Start and Update, so the level's first-frame
    /// state is in place before the test looks.
    /// </summary>
    static Level Open(int scene)
    {
        var level = new Level(scene);
        Player.Frame();
        return level;
    }

    /// <summary>Opens scene 3 and plays the level start.</summary>
    static Level Play()
    {
        var level = Open(3);
        Player.Click(new Vector3(0, 0, 0));
        // In the level-start test, loading is still shown 62 frames (1.9375 s) after the click and
        // gone by 66 frames (2.0625 s). Run(2.1) gives 68 frames, which covers that.
        Player.Run(2.1f);
        return level;
    }

    static bool Shown(GameObject shown) => shown.activeInHierarchy;

    static bool AnyPadShown(GameDialogs dialogs) => Shown(dialogs.gearpad) || Shown(dialogs.breakpad) || Shown(dialogs.racepad);

    static bool CarDriven(Level level) =>
        !level.detection.rigidbody.isKinematic || level.car.GetComponent<CarController>().enabled || level.car.GetComponent<Rotation>().enabled || level.detection.enabled;

    static string Output(Action act)
    {
        // Console.Out is swapped for a StringWriter so that the printed Sound, Ads and SendMessage
        // lines can be checked, and the old writer is put back afterwards.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        act();
        Console.SetOut(console);
        return output.ToString();
    }

    static void AssertFailsInTwoSeconds(Level level)
    {
        // This frame plus Run(1.9), which is 61 frames, makes 62 frames or 1.9375 s with no failed
        // dialog. Run(0.2) adds 7 more frames, reaching 2.156 s, by which point the fail sound and
        // the dialog must have come.
        Player.Frame();
        Assert.False(CarDriven(level));
        Player.Run(1.9f);
        Assert.False(Shown(level.dialogs.failed));
        Assert.Contains("Sound: fail", Output(() => Player.Run(0.2f)));
        Assert.True(Shown(level.dialogs.failed) && Time.timeScale == 0);
    }

    static void AssertSucceedsIn(Level level, float seconds)
    {
        Assert.Contains("Sound: complete", Output(() => Player.Run(seconds)));
        Assert.True(Shown(level.dialogs.success) && !Shown(level.controls) && Time.timeScale == 0);
    }

    /// <summary>Checks a bay's parking, then lets the player drive on.</summary>
    static void AssertParkedAt(Level level, GameObject reference, GameObject bay)
    {
        var car = level.car.transform;
        // Struct equality compares the fields exactly, so the car must sit on the reference's x
        // and z at height 1, with the rotation copied unchanged.
        Assert.Equal(new Vector3(reference.transform.position.x, 1, reference.transform.position.z), car.position);
        Assert.Equal(reference.transform.rotation, car.rotation);
        Assert.True(!Shown(bay) && level.detection.rigidbody.isKinematic && !Shown(level.controls));
        level.detection.rigidbody.isKinematic = false;
        level.controls.SetActive(true);
    }

    [Fact]
    public void LevelStartShowsTheMissionThenLoads()
    {
        var level = Open(3);
        Assert.True(Shown(level.start.MD));
        // A box at x 3, in front of the camera like the start button, catches a click at screen x
        // 3. The start button's box spans x -0.5 to 0.5, so the click misses it and the mission
        // dialog stays.
        level.Put("mission panel").transform.position = new Vector3(3, 50, -9);
        Player.Click(new Vector3(3, 0, 0));
        Player.Frame();
        Assert.True(Shown(level.start.MD) && !Shown(level.start.Loading));

        Player.Click(new Vector3(0, 0, 0));
        Player.Frame();
        Assert.False(Shown(level.start.MD));
        Player.Run(1.9f);
        Assert.True(Shown(level.start.Loading));
        Player.Run(0.1f);
        Assert.False(Shown(level.start.Loading));
        Assert.True(level.pause.GetComponent<BoxCollider>().enabled && level.camera.GetComponent<TimeController>().enabled);
        Assert.True(Shown(level.walker) && Shown(level.controls));
    }

    [Fact]
    public void WalkerEarnsCashAtTheGoalAndFailsOnHazards()
    {
        var level = Play();
        level.Walk(level.destination);
        Assert.Equal(100, PlayerPrefs.GetInt("myCash"));
        Assert.Equal("100", level.dialogs.tmcash.text);
        Assert.True(Shown(level.dialogs.success) && !Shown(level.controls) && Time.timeScale == 0);

        level = Play();
        // The hazard fails on each touch. The controls and the failed dialog are reset before each
        // touch, so the second one is checked afresh.
        for (int touch = 0; touch < 2; touch++)
        {
            level.controls.SetActive(true);
            level.dialogs.failed.SetActive(false);
            level.Walk(level.hazard);
            Assert.True(Shown(level.dialogs.failed) && !Shown(level.controls) && Time.timeScale == 0);
        }
    }

    [Fact]
    public void TargetsAreCountedAndHiddenUntilTheLevelEnds()
    {
        var level = Play();
        var target = level.Target("cars");
        level.Trigger(target);
        Player.Frame();
        Assert.Equal("1", level.detection.targetCounter.text);
        Assert.False(target.GetComponent<BoxCollider>().enabled || target.GetComponent<CharterScript>().enabled);
        Assert.True(target.animation.IsPlaying("death"));
        // One frame plus Run(2.9) makes 94 frames, or 2.9375 s, and the target is still shown.
        // Four more frames reach 3.0625 s, by which point it is hidden.
        Player.Run(2.9f);
        Assert.True(Shown(target));
        Player.Run(0.1f);
        Assert.False(Shown(target));

        level.Trigger(level.Target("cars"));
        Player.Run(3.1f);
        level.Trigger(level.Target("cars"));
        AssertSucceedsIn(level, 1.1f);
        // Resume undoes the success path's freeze; the count still holds, but success came once.
        level.dialogs.Btn_Resume();
        Assert.DoesNotContain("Sound: complete", Output(() => Player.Run(1.1f)));
    }

    static bool CountEndsLevel(int count, int scene)
    {
        var level = Open(scene);
        // Detection2.counterScore is static and survives Open, so each call sets it directly
        // instead of driving targets into the car.
        Detection2.counterScore = count;
        Player.Run(1.1f);
        return Shown(level.dialogs.success);
    }

    [Fact]
    public void EachTargetCountEndsOnlyItsOwnScenes()
    {
        foreach (var (count, scenes) in new[] { (3, new[] { 3, 4 }), (5, new[] { 6, 7 }), (8, new[] { 9, 10 }), (10, new[] { 12, 13 }), (12, new[] { 15 }), (15, new[] { 16 }) })
        {
            foreach (var scene in scenes) Assert.True(CountEndsLevel(count, scene), $"{count} in scene {scene}");
            // Scene 5 is in no row, so none of the listed counts may end it. A count of 4 must not
            // end scene 3 either.
            Assert.False(CountEndsLevel(count, 5), $"{count} in scene 5");
        }
        Assert.False(CountEndsLevel(4, 3));
    }

    [Fact]
    public void Girl1SucceedsAndOtherPedestriansFail()
    {
        var level = Play();
        var girl = level.Target("girl1");
        level.Trigger(girl);
        Assert.True(level.detection.rigidbody.isKinematic && !girl.GetComponent<CharterScript>().enabled);
        AssertSucceedsIn(level, 1);

        foreach (var (tag, death) in new[] { ("girl2", "deathlady2"), ("male1", "deathboy"), ("male2", "deathboy2") })
        {
            level = Play();
            var pedestrian = level.Target(tag);
            level.Trigger(pedestrian);
            Assert.True(pedestrian.animation.IsPlaying(death), tag);
            Assert.True(level.detection.rigidbody.isKinematic && !pedestrian.GetComponent<CharterScript>().enabled);
            AssertFailsInTwoSeconds(level);
        }
    }

    [Fact]
    public void ParkingBaysLeadOneAfterAnotherToSuccess()
    {
        var level = Play();
        var detection = level.detection;

        detection.arrow2.SetActive(true);
        level.Trigger(level.parking2);
        AssertParkedAt(level, detection.parkingRef2, level.parking2);
        Assert.True(!Shown(detection.arrow2) && Shown(detection.arrow3) && Shown(detection.parking33));

        // A no-receiver line is printed when no behaviour on the object has the method, so this
        // checks that a message whose name starts with SetTar went out unanswered.
        Assert.Contains("SendMessage SetTar", Output(() => level.Trigger(level.parking3)));
        AssertParkedAt(level, detection.parkingRef, level.parking3);
        Assert.True(!Shown(detection.arrow3) && Shown(detection.arrow4) && Shown(detection.parking44));
        Assert.Equal(2, TimeController.counter);

        level.Trigger(level.parking4);
        AssertParkedAt(level, detection.parkingRef4, level.parking4);

        // Moving the car off the spot first means the next check shows that parking5 itself places
        // the car at parkingRef4.
        level.car.transform.position = new Vector3(0, 1, 0);
        level.car.transform.rotation = Quaternion.identity;
        level.Trigger(level.parking5);
        AssertParkedAt(level, detection.parkingRef4, level.parking5);
        AssertSucceedsIn(level, 1);
    }

    [Fact]
    public void PizzaHandOverSendsTheWalkerToTheGoal()
    {
        var level = Play();
        level.Trigger(level.parking);
        Assert.False(CarDriven(level) || Shown(level.controls));
        Assert.True(Shown(level.detection.destinationPoint) && Detection2.pizzaboy);

        level.Walk(level.destination);
        Assert.True(Shown(level.dialogs.success));
    }

    [Fact]
    public void BaysAndTheWalkersGoalRunOnce()
    {
        var level = Play();
        // Each bay is triggered twice, with the controls shown again in between. If the controls
        // are still shown afterwards, the second trigger did nothing.
        foreach (var bay in new[] { level.parking, level.parking2, level.parking3, level.parking4 })
        {
            level.Trigger(bay);
            level.controls.SetActive(true);
            level.Trigger(bay);
            Assert.True(Shown(level.controls), bay.name);
        }
        level.Walk(level.destination);
        level.Walk(level.destination);
        Assert.Equal(100, PlayerPrefs.GetInt("myCash"));
    }

    [Fact]
    public void CarReachingTheDestinationSucceeds()
    {
        var level = Play();
        level.Trigger(level.destination);
        AssertSucceedsIn(level, 1);
    }

    [Fact]
    public void CrashFailsOnceUntilTheCarLeavesAndNeverOnSafeTags()
    {
        var level = Play();
        foreach (var tag in new[] { "ground", "girl1", "cars", "parkref" }) level.Crash(level.Put(tag, tag));
        Player.Run(2.1f);
        Assert.False(Shown(level.dialogs.failed));

        var cone = level.Put("cone");
        level.Crash(cone);
        AssertFailsInTwoSeconds(level);
        level.dialogs.failed.SetActive(false);
        Time.timeScale = 1;
        // A second crash into the same cone without leaving it must not fail again, but after
        // Leave the next crash does.
        level.Crash(cone);
        Player.Run(2.1f);
        Assert.False(Shown(level.dialogs.failed));
        level.Leave(cone);
        level.Crash(cone);
        Player.Run(2.1f);
        Assert.True(Shown(level.dialogs.failed));
    }

    [Fact]
    public void LevelCompleteFlagSucceeds()
    {
        var level = Play();
        TimeController.levelCompl = true;
        AssertSucceedsIn(level, 1.1f);
        // The flag is static and Open doesn't reset it, so it is cleared here by hand.
        TimeController.levelCompl = false;
    }

    [Fact]
    public void DialogsShowHidePadsAndPause()
    {
        var level = new Level(5);
        // These are set after the constructor, whose Player.Open clears prefs and resets the time
        // scale, and before the first frame. The asserts show that frame puts timeScale back to 1
        // and writes the saved cash.
        PlayerPrefs.SetInt("myCash", 250);
        Time.timeScale = 0;
        Player.Frame();
        var dialogs = level.dialogs;
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("250", dialogs.tmcash.text);

        dialogs.Dia_Success();
        // Success in scene 5 sets an unset LevelOpen to 4 but leaves a higher value, 9, as it is.
        Assert.Equal(4, PlayerPrefs.GetInt("LevelOpen"));
        PlayerPrefs.SetInt("LevelOpen", 9);
        dialogs.Dia_Success();
        Assert.Equal(9, PlayerPrefs.GetInt("LevelOpen"));

        foreach (var (show, dialog) in new (Action<GameDialogs>, string)[] { (d => d.Dia_Success(), "success"), (d => d.Dia_Failed(), "failed"), (d => d.Dia_GameOver(), "gameover"), (d => d.Dia_TimesUp(), "timesup") })
        {
            // isGamePaused is static and Open doesn't reset it, so each dialog starts from false.
            TimeController.isGamePaused = false;
            dialogs = Open(5).dialogs;
            // The Heyzap stub only prints "shows" after a fetch of the same tag, so a fetch of the
            // default interstitial must have come before.
            Assert.Contains("shows the default interstitial", Output(() => show(dialogs)));
            Assert.True(GameObject.Find(dialog) && Shown(dialogs.allBG) && !AnyPadShown(dialogs) && TimeController.isGamePaused, dialog);
        }

        dialogs.Dia_Paused(true);
        Assert.True(Shown(dialogs.paused) && !AnyPadShown(dialogs));
        Time.timeScale = 0;
        dialogs.Btn_Resume();
        Assert.False(Shown(dialogs.paused) || Shown(dialogs.allBG) || TimeController.isGamePaused);
        Assert.True(Shown(dialogs.gearpad) && Shown(dialogs.breakpad) && Shown(dialogs.racepad) && Time.timeScale == 1);
    }

    [Fact]
    public void ButtonsLoadTheirScenes()
    {
        Open(5).dialogs.Btn_Main();
        Player.Frame();
        Assert.Equal(0, Application.loadedLevel);
        Open(5).dialogs.Btn_Next();
        Player.Frame();
        Assert.Equal(6, Application.loadedLevel);

        var level = Open(5);
        level.controls.SetActive(true);
        level.dialogs.Btn_Restart();
        // Restart shows loading and hides the controls at once, but the scene only reloads on the
        // next frame, which drops every object, the camera included.
        Assert.True(Shown(level.dialogs.loading) && !Shown(level.controls));
        Player.Frame();
        Assert.Equal(5, Application.loadedLevel);
        Assert.Null(GameObject.FindWithTag("MainCamera"));
    }

    [Fact]
    public void AdStartsTheSdkAndHidesThePauseButton()
    {
        var level = Open(5);
        var output = Output(level.dialogs.ShowAdd);
        Assert.Contains("started for publisher " + AdNetworkID_Android.HEYZAP_PUBLISHER_ID, output);
        Assert.Contains("shows the default interstitial", output);
        Assert.False(Shown(level.pause));

        level.dialogs.btn_Paused = null;
        Assert.Contains("shows the default interstitial", Output(level.dialogs.ShowAdd));
    }

    [Fact]
    public void ZeroTimeScaleStallsTheLoadingAndTheSuccessDelay()
    {
        var level = Open(3);
        Player.Click(new Vector3(0, 0, 0));
        // Time stops before the level-start frame and the destination hit. Coroutines wait in
        // scaled time, so after 3 seconds neither the loading nor the success wait has finished.
        Time.timeScale = 0;
        level.Trigger(level.destination);
        Player.Run(3);
        Assert.False(Shown(level.dialogs.success) || Shown(level.walker));
        Time.timeScale = 1;
        Player.Run(1.1f);
        Assert.True(Shown(level.dialogs.success));
    }
}
