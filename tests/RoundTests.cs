/*
 * Plays rounds of the machine frame by frame and checks what a player would see and hear. Each
 * test builds a fresh Scene and runs one first frame so that every Start has run. It then clicks
 * or presses key 1 and plays on in whole frames. At set times it asserts on the sound, result
 * text, marked cells, cameras, panels, ball and field of view.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RoundTests
{
    [Fact]
    public void ClickSpinsThenDrawsListsMarksAndDropsTheBall()
    {
        Scene scene = new Scene("BingoRotator");
        Player.Frame(Scene.FrameTime);
        scene.Click();
        // One second into the spin the loop still plays and nothing is listed yet.
        Scene.Play(1f);
        Assert.True(scene.Audio.isPlaying);
        Assert.Equal("", scene.ResultText.text);

        // By 1.5 seconds after the click the number has been drawn.
        Scene.Play(0.5f);
        // The draw is random, so the number is read back from the machine before checking.
        int number = ((BingoRotator)scene.Machine).DrawnNumber;
        AssertDrawnListedAndDropped(scene, number);
        Assert.Equal(new[] { number }, scene.MarkedCells);
    }

    // The first round's draw: the number is listed, its ball stands at the drop spot, the spin loop stopped.
    static void AssertDrawnListedAndDropped(Scene scene, int number)
    {
        Assert.InRange(number, 1, 75);
        Assert.Equal(number.ToString(), scene.ResultText.text);
        Assert.Equal(number + "(Clone)", scene.NewestBall.name);
        // The drawn ball's clone is placed at this drop spot.
        Assert.Equal(new Vector3(0, 5, 2), scene.NewestBall.transform.position);
        Assert.False(scene.Audio.isPlaying);
    }

    [Fact]
    public void AfterADrawTheCloseUpThenCamera2ThenTheMainView()
    {
        Scene scene = new Scene("BingoRotator");
        Player.Frame(Scene.FrameTime);
        scene.Click();
        Scene.Play(1.5f);

        // Two seconds after the draw: the close-up on SubCamera with every panel hidden, the ball
        // held kinematic at (0, 1, 2) and the view zoomed to 30.
        Scene.Play(2f);
        Assert.Equal("SubCamera", scene.ActiveCamera);
        Assert.False(scene.Shows("Button") || scene.Shows("LotteryPanel") || scene.Shows("Bingo") || scene.Shows("Canvas1"));
        Assert.True(scene.NewestBall.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(new Vector3(0, 1, 2), scene.NewestBall.transform.position);
        Assert.Equal(30, scene.SubCamera.fieldOfView);

        // Two seconds on: Camera2 with Canvas1 shown, the ball released at (0, 1, -2) and the
        // field of view back at 60.
        Scene.Play(2f);
        Assert.Equal("Camera2", scene.ActiveCamera);
        Assert.True(scene.Shows("Canvas1"));
        Assert.False(scene.NewestBall.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(new Vector3(0, 1, -2), scene.NewestBall.transform.position);
        Assert.Equal(60, scene.SubCamera.fieldOfView);

        Scene.Play(2f);
        Assert.Equal("MainCamera", scene.ActiveCamera);
        Assert.True(scene.Shows("Button") && scene.Shows("LotteryPanel"));
        Assert.False(scene.Shows("Canvas1"));
    }

    [Fact]
    public void EachNumberIsDrawnOnceAndClicksDuringASpinOrAfterTheLastAreIgnored()
    {
        Scene scene = new Scene("BingoRotator");
        Player.Frame(Scene.FrameTime);
        scene.Click();
        Scene.Play(0.5f);
        // A second click while the first spin runs, 30 frames in.
        scene.Click();
        // The click's turn and 71 frames' make the spin's 72 steps: the draw waits for the 71st frame.
        Scene.Play(40f / 60);
        // Seventy frames after the first click nothing is listed yet.
        Assert.Equal("", scene.ResultText.text);
        Player.Frame(Scene.FrameTime);
        // One frame later a single number is listed, so the mid-spin click did not start a second
        // draw.
        Assert.Single(scene.ResultText.text.Split(','));
        Scene.Play(1f);
        Assert.Single(scene.ResultText.text.Split(','));

        int[] drawn = new int[75];
        drawn[0] = ((BingoRotator)scene.Machine).DrawnNumber;
        for (int round = 1; round < 75; round++)
        {
            scene.Click();
            Scene.Play(1.5f);
            drawn[round] = ((BingoRotator)scene.Machine).DrawnNumber;
        }
        // Sorted, the 75 draws are exactly 1 to 75, so no number came twice.
        Assert.Equal(Enumerable.Range(1, 75), drawn.OrderBy(n => n));
        // The result text lists every draw in the order drawn, separated by commas.
        Assert.Equal(string.Join(",", drawn), scene.ResultText.text);
        Assert.Equal(Enumerable.Range(1, 75), scene.MarkedCells);

        // A 76th click finds no number left: the text and the clone count stay as they were.
        scene.Click();
        Scene.Play(1.5f);
        Assert.Equal(string.Join(",", drawn), scene.ResultText.text);
        Assert.Equal(75, Player.Objects.Count(o => o.name.EndsWith("(Clone)")));
    }

    [Fact]
    public void KeyOneRevealsTheBingoTextLetterByLetterThenReturnsToTheMainView()
    {
        Scene scene = new Scene("BingoRotator");
        Player.Frame(Scene.FrameTime);
        // Key 1 counts only for this frame, since Frame clears the pressed keys afterwards.
        Player.Frame(Scene.FrameTime, KeyCode.Alpha1);
        Assert.Equal("Camera3", scene.ActiveCamera);
        Assert.True(scene.Shows("Bingo"));
        Assert.False(scene.Shows("Button") || scene.Shows("LotteryPanel"));
        Assert.Equal("", scene.VisibleBingoText);

        // Fifteen frames reveal two letters.
        Scene.Play(0.25f);
        Assert.Equal("BI", scene.VisibleBingoText);
        // Ignored while letters still appear: the reveal goes on where it was.
        Player.Frame(Scene.FrameTime, KeyCode.Alpha1);
        // Six frames more add the third letter, so the ignored press did not restart the reveal.
        Scene.Play(0.1f);
        Assert.Equal("BIN", scene.VisibleBingoText);

        Scene.Play(1f);
        Assert.Equal("BINGO!", scene.VisibleBingoText);
        Assert.Equal("Camera3", scene.ActiveCamera);
        // The view is back to the main camera within the next four seconds.
        Scene.Play(4f);
        Assert.Equal("MainCamera", scene.ActiveCamera);
        Assert.True(scene.Shows("Button") && scene.Shows("LotteryPanel"));
        Assert.False(scene.Shows("Bingo"));
    }

    [Fact]
    public void TheOlderCopyDrawsListsAndDropsItsBall()
    {
        // The older script has no ColorChanger beside it, so marked cells are not checked.
        Scene scene = new Scene("Rotation1copy");
        Player.Frame(Scene.FrameTime);
        scene.Click();
        Scene.Play(1.5f);
        AssertDrawnListedAndDropped(scene, ((Rotation1copy)scene.Machine).DrawnNumber);
    }
}
