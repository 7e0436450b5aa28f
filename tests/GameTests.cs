/*
 * Checks the game scripts end to end by sending the example's text commands and reading back
 * positions, texts, active flags and the console log. The constructor sends console output to a
 * fresh StringWriter before building, so messages from scripts and from Example.Run can be
 * searched with Assert.Contains. Helpers look objects up by name on every call, so an object
 * destroyed at a frame's end reads as null. Frame counts are chosen against the stub's frame of
 * 1/60 s, and positions are compared to three decimal places.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test builds the example's scene and drives it with the example's commands. The scene is
// static, so all tests stand in this one class and run one at a time.
public class GameTests
{
    /// <summary>
    /// Collects everything this test writes to the console, searched later for messages such as
    /// Game Over.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Console.SetOut(log);
        // Build resets the scene through Scene.New, including Time.deltaTime back to 1/60, so a
        // test that changes the frame time does not affect the next.
        Example.Build();
    }

    private static void Run(params string[] lines) => Array.ForEach(lines, Example.Run);

    private static GameObject Find(string name) => Example.Find(name);

    private static Vector3 At(string name) => Find(name).transform.position;

    private static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    private static bool Active(string name) => Find(name).activeSelf;

    private static PlayerBehaviour Player => Find("Player").GetComponent<PlayerBehaviour>();

    private static float Speed => Find("Player").GetComponent<Rigidbody2D>().velocity.x;

    // From rest, holding the key for n frames then letting go moves the player n / 6 units.
    private static void Walk(string key, int frames) => Run("hold " + key, "frames " + frames, "hold", "frames 1");

    [Fact]
    public void StartShowsTheGuideAndTheDialogueHidesAndShowsAgain()
    {
        // Awake and Start run only inside a frame in the stub, so one frame is run before the
        // guide text is checked.
        Run("frames 1");
        Assert.Equal("Escape This Place, Avoid Guards.", Text("GuideText"));
        Run("call Dialogue HideText");
        Assert.False(Active("Dialogue"));
        Run("press F", "frames 1");
        Assert.True(Active("Dialogue"));
    }

    [Fact]
    public void HoldingDWalksAtTenAndLeftShiftRunsAtTwenty()
    {
        // Bodies move before Update sets the velocity, so the first frame does not move: 60 moving
        // frames at 10 units a second of 1/60 s give x 10.
        Run("hold D", "frames 61");
        Assert.Equal(10, At("Player").x, 3);
        Assert.True(Find("Player").GetComponent<Animator>().GetBool("isWalking"));
        Run("hold D LeftShift", "frames 1");
        // Speed reads the velocity that Update set in the frame just run.
        Assert.Equal(20, Speed);
        Assert.True(Find("Player").GetComponent<Animator>().GetBool("isRunning"));
    }

    [Fact]
    public void PlayerTurnsTowardTheMouse()
    {
        // With the camera at x 0 and y 0, screen point (100, 0) is world point (100, 0), straight
        // along +x from the player at the origin.
        Run("mouse 100 0", "frames 30");
        Assert.True(Find("Player").transform.up.x > 0.99f);
    }

    [Fact]
    public void FTogglesTheFlashLightAndDrainingTheLastBatteryTurnsItOff()
    {
        Run("press F", "frames 1");
        Assert.True(Active("FlashLight"));
        Assert.Equal("Press F to Turn On/Off Flash Light.", Text("GuideText"));
        Run("press F", "frames 1");
        Assert.False(Active("FlashLight"));
        Run("press F", "frames 1", "call Player AddBattery", "call Player AddBattery", "call Player DrainBattery");
        Assert.True(Active("FlashLight"));
        Run("call Player DrainBattery");
        Assert.False(Active("FlashLight"));
    }

    [Fact]
    public void ClickingInAHideSpotHidesAndClickingAgainLeavesByTheExitPoint()
    {
        // 30 frames of 1/6 unit each move the player 5 units up, onto the HideSpot at (0, 5).
        Walk("W", 30);
        Assert.Equal("Left Click to Hide.", Text("GuideText"));
        Run("press Mouse0", "frames 1");
        Assert.Equal(At("HideSpot"), At("Player"));
        Assert.False(Active("Vision"));
        Assert.False(Find("Player").GetComponent<CapsuleCollider2D>().enabled);
        Run("press Mouse0", "frames 1");
        Assert.Equal(At("ExitPoint"), At("Player"));
        Assert.True(Active("Vision"));
        Assert.True(Find("Player").GetComponent<CapsuleCollider2D>().enabled);
    }

    [Fact]
    public void ClickingOnItemsLootsEachKnownKind()
    {
        // The first walk of 30 frames reaches the Battery at x 5; each later item is 3 units on,
        // which 18 frames cover.
        int frames = 30;
        foreach (string item in new[] { "Battery", "Keycard", "Fuse" })
        {
            Walk("D", frames);
            Run("press Mouse0", "frames 1");
            // A looted item is destroyed and leaves the scene at the frame's end, so Find gives
            // null.
            Assert.Null(Find(item));
            frames = 18;
        }
        Assert.True(Player.HasKeycard("Red"));
        Assert.True(Player.HasFuse());
        // The last walk reaches the Crate at x 14, which carries only the tag Item.
        Walk("D", frames);
        Run("press Mouse0", "frames 1");
        Assert.Contains("No item to loot", log.ToString());
        Assert.NotNull(Find("Crate"));
    }

    [Fact]
    public void ClickingAfterLeavingAnItemAndAHideSpotDoesNothing()
    {
        // Goes out to the Battery and back, then up to the HideSpot and back, so each trigger is
        // entered and left before the click.
        Run("hold D", "frames 30", "hold A", "frames 30", "hold W", "frames 30", "hold S", "frames 30");
        Run("hold", "frames 1", "press Mouse0", "frames 1");
        Assert.Equal(0, At("Player").y, 3);
        Assert.True(Active("Vision"));
        Assert.NotNull(Find("Battery"));
        Assert.DoesNotContain("Attempting to loot", log.ToString());
    }

    [Fact]
    public void InventoryCallsAndDraggingHalvesTheWalk()
    {
        Run("call Player AddKeycard Blue", "call Player AddRadio", "call Player IsDragging", "hold D", "frames 1");
        Assert.True(Player.HasKeycard("Blue"));
        Assert.True(Player.HasRadio());
        Assert.Equal(5, Speed);
        Run("call Player RemoveKeycard Blue", "call Player IsNotDragging", "frames 1");
        Assert.False(Player.HasKeycard("Blue"));
        Assert.Equal(10, Speed);
    }

    [Fact]
    public void GuardWalksToTheNextWaypointWaitsAndHeadsBack()
    {
        Run("frames 70");
        Assert.Equal(-10, At("Guard").x, 3);
        Run("frames 150");
        Assert.Equal(-10, At("Guard").x, 3);
        Run("frames 60");
        Assert.True(At("Guard").x < -12);
        // At about 29 frames a second a step of 0.35 would pass the waypoint on either side.
        Example.Build();
        // Set after Build, which would put it back to 1/60.
        Time.deltaTime = 0.035f;
        Run("frames 100");
        Assert.Equal(-10, At("Guard").x, 3);
        Run("frames 50");
        Assert.True(At("Guard").x < -12);
    }

    [Fact]
    public void GuardThatLosesThePlayerCalmsDownAndOneThatKeepsSeeingItEndsTheGame()
    {
        Run("frames 1", "call Guard IncreaseDetectionThreshold", "frames 600", "call Guard DecreaseDetectionThreshold", "frames 1300");
        Assert.Equal(-10, At("Guard").x, 3);
        Assert.False(Active("GameOverScreen"));
        Run("call Guard IncreaseDetectionThreshold", "frames 1400");
        Assert.False(Active("GameOverScreen"));
        Run("frames 200");
        Assert.Contains("Game Over", log.ToString());
        Assert.True(Active("GameOverScreen"));
    }

    [Fact]
    public void RightCodeOpensTheDoorAndWrongCodeDoesNot()
    {
        // One frame first, so the keypad's Awake and Start have run before its methods are called.
        Run("frames 1", "call Keypad print 9", "call Keypad Execute");
        Assert.Equal("INCORRECT", Text("Display"));
        Assert.True(Active("Door"));
        Run("call Keypad Clear");
        Assert.Equal("", Text("Display"));
        // The digits match the password 1234 that Build sets.
        Run("call Keypad print 1", "call Keypad print 2", "call Keypad print 3", "call Keypad print 4", "call Keypad Execute");
        Assert.Equal("ACCESS", Text("Display"));
        Assert.False(Active("Door"));
        // The keypad is still active 30 frames, or 0.5 s, after the right code and is gone by 61.
        Run("frames 30");
        Assert.True(Active("Keypad"));
        Run("frames 31");
        Assert.False(Active("Keypad"));
    }

    [Fact]
    public void NoteOpensWithEAndClosesWhenThePlayerWalksAway()
    {
        // 30 frames to the left reach the Note at (-5, 0); walking back 5 units puts it beyond the
        // touching distance of 1.
        Walk("A", 30);
        Assert.Equal("Found a note, press E to read it.", Text("GuideText"));
        Run("press E", "frames 1");
        Assert.True(Active("NoteImage"));
        Walk("D", 30);
        Assert.False(Active("NoteImage"));
    }

    [Fact]
    public void PadFadesMovesThePlayerToTheOtherPadAndRevealsIt()
    {
        // Steps onto PadA at (0, -5); the player is still there mid-fade and stands on PadB only
        // afterwards.
        Walk("S", 30);
        Run("frames 30");
        Assert.InRange(Find("Fade").GetComponent<Image>().color.a, 0.3f, 0.9f);
        Assert.Equal(-5, At("Player").y, 3);
        Run("frames 60");
        Assert.Equal(At("PadB"), At("Player"));
        Run("frames 200");
        // Fade sets the final alpha after its loop, so it is exactly 0 rather than a step short.
        Assert.Equal(0, Find("Fade").GetComponent<Image>().color.a);
        Assert.Equal(At("PadB"), At("Player"));
    }
}
