/*
 * Exercises the game's scenes by driving the engine loop frame by frame from xUnit and checking
 * the console lines it prints and the scene objects' state. Each test builds a fresh instance
 * whose constructor redirects the console and resets the engine's shared quit flag and key queue.
 * Tests then load a scene, feed keys through Press or let time pass through Run, and assert on
 * output counts and object state. The helpers Board, FreeBoard, AssertAllOn and MonotonePathFree
 * set up and inspect the grid.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in loop is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's tests, on the scenes that the example builds, run through the stand-in loop.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Scene index that the constructor binds to the bare board, so Board can load a grid without
    /// going through the menu scenes.
    /// </summary>
    const int boardScene = 9;
    /// <summary>
    /// Collects everything printed since this test's constructor ran, so every count taken from it
    /// is cumulative over the whole test.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this redirection and reset run before every
    /// test and no keys or quit flag leak from one test into the next.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Scenes.Register();
        Engine.scenes[boardScene] = Scenes.Board;
        Engine.quit = false;
        Engine.keys.Clear();
    }

    static void Run(float seconds)
    {
        // Runs one frame per frameTime until the requested time is covered, rounding up to a whole
        // frame.
        for (int frame = 0; frame < seconds / Engine.frameTime; frame++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Each key gets its own frame, so the scene sees exactly one new key per frame.
    /// </summary>
    static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Engine.keys.Enqueue(key);
            Engine.Frame();
        }
    }

    string[] Lines()
    {
        return output.ToString().Split(Environment.NewLine);
    }

    int Printed(string line)
    {
        // Counts exact whole-line matches, so a line that is only a prefix of a longer one is not
        // counted.
        return Lines().Count(printed => printed == line);
    }

    static Matrix Board(int row, int column)
    {
        // One frame after loading lets the scene's objects start before the world is initialized
        // with the given start cell.
        Engine.Load(boardScene);
        Engine.Frame();
        Object.FindObjectOfType<WorldManager>().InitializeMe(row, column);
        return Object.FindObjectOfType<Matrix>();
    }

    /// <summary>
    /// Clears the board around the characters, with the exit at (row, column).
    /// </summary>
    static void FreeBoard(Matrix matrix, int row, int column)
    {
        matrix.InitializeMe(matrix.startRow, matrix.startColumn);
        matrix.SetMyFinalCell(row, column);
        matrix.myCells[row, column].SetFinal();
    }

    static void AssertAllOn(int row, int column)
    {
        WorldManager world = Object.FindObjectOfType<WorldManager>();
        Vector3 cell = Object.FindObjectOfType<Matrix>().GetCellTransform(row, column).position;
        // Checks both the grid position and the world position of all four characters, so a move
        // that updates only one of them fails.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(new Vector2(row, column), world.GetPlayersPositionByIndex(i));
            Assert.Equal(cell, Object.FindObjectsOfType<CharacterMoving>()[i].transform.position);
        }
    }

    /// <summary>
    /// True if the exit can be reached stepping only toward it, one row or column at a time, on
    /// unblocked cells; for example, from (0,0) to (2,1) it tries (1,0) and (0,1) and recurses from
    /// each.
    /// </summary>
    static bool MonotonePathFree(Matrix matrix, int row, int column, int endRow, int endColumn)
    {
        if (matrix.myCells[row, column].isBlocked)
        {
            return false;
        }
        return (row == endRow && column == endColumn)
            || (row != endRow && MonotonePathFree(matrix, row + Math.Sign(endRow - row), column, endRow, endColumn))
            || (column != endColumn && MonotonePathFree(matrix, row, column + Math.Sign(endColumn - column), endRow, endColumn));
    }

    [Fact]
    public void SplashPlaysTheVideoAndLoadsTheMenuOnSkipOrAtItsEnd()
    {
        Engine.Load(0);
        Engine.Frame();
        RawImage image = Object.FindObjectOfType<RawImage>();
        Assert.Same(Object.FindObjectOfType<VideoPlayer>().texture, image.texture);
        Assert.NotNull(image.texture);
        Assert.Equal(Color.white, image.color);
        Assert.Equal(1, Printed("video: intro playing"));
        Assert.Equal(1, Printed("sound: intro"));

        Press(KeyCode.Space);
        // Space skips the video at once and loads the menu, scene 1.
        Assert.Equal(1, Printed("scene 1"));

        Engine.Load(0);
        // The video must not load the menu by itself within 2.9 seconds but must do so by 3.1
        // seconds; the count is 2 because the earlier skip's line still counts.
        Run(2.9f);
        Assert.Equal(1, Printed("scene 1"));
        Run(.2f);
        Assert.Equal(2, Printed("scene 1"));
    }

    [Fact]
    public void MenuShowsThePlayersThenStartsTheGameAndEscapeQuits()
    {
        Engine.Load(1);
        Engine.Frame();
        // The first Return only shows the players image; the game scene 2 loads on the second.
        Press(KeyCode.Return);
        Assert.True(Object.FindObjectOfType<MainMenu>().playersImage.activeSelf);
        Assert.Equal(0, Printed("scene 2"));
        Press(KeyCode.Return);
        Assert.Equal(1, Printed("scene 2"));

        Engine.Load(1);
        Engine.Frame();
        Press(KeyCode.Escape);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void NewLevelHidesAnExitFarFromTheStartWithAFreePathToIt()
    {
        Matrix matrix = Board(0, 0);
        WorldManager world = Object.FindObjectOfType<WorldManager>();
        // Even rounds use a new random start; odd rounds pass a start such as i = 1 giving (1, 7)
        // or i = 9 giving (0, 8), which covers every row and column from 0 to 8.
        for (int i = 0; i < 100; i++)
        {
            if (i % 2 == 0)
            {
                world.InitializeMe();
            }
            else
            {
                world.InitializeMe(i % 9, 8 - i % 9);
                Assert.Equal((i % 9, 8 - i % 9), (matrix.startRow, matrix.startColumn));
            }
            int startRow = matrix.startRow, startColumn = matrix.startColumn;
            // The exit must be at least four rows or four columns from the start.
            Assert.True(Math.Abs(matrix.endRow - startRow) >= 4 || Math.Abs(matrix.endColumn - startColumn) >= 4);
            Assert.True(matrix.CheckIfFinalByIndex(matrix.endRow, matrix.endColumn));
            Assert.False(matrix.GetFinalCellRevealed());
            // The hidden exit must still look like plain floor.
            Assert.Equal("floor", matrix.myCells[matrix.endRow, matrix.endColumn].mySpriteRenderer.sprite.name);
            Assert.InRange(matrix.myCells.Cast<Cell>().Count(cell => cell.isBlocked), 0, 15);
            Assert.True(MonotonePathFree(matrix, startRow, startColumn, matrix.endRow, matrix.endColumn));
            AssertAllOn(startRow, startColumn);
        }
    }

    [Fact]
    public void InputTurnGivesTheKeysCodesOrFillsThemAtTimeOut()
    {
        Board(0, 0);
        InputHandler input = Object.FindObjectOfType<InputHandler>();
        int ends = 0;
        Action<eventArgExtend> count = argument => ends++;
        eventHandlerManager.AddListener(eventChannels.inGame, inGameChannelEvents.endCheckingMoves, count);
        try
        {
            input.SetCanCheck();
            Press(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow);
            // The sixth key is ignored: the turn ends after five moves, coded 0 up, 1 down, 2
            // left, 3 right.
            Assert.Equal(new[] { 0, 1, 2, 3, 0 }, input.GetMoveSelected());
            Assert.All(input.moveMarkes, marker => Assert.True(marker.activeSelf));
            Assert.Equal(1, ends);

            input.SetCanCheck();
            Assert.All(input.moveMarkes, marker => Assert.False(marker.activeSelf));
            Press(KeyCode.LeftArrow, KeyCode.RightArrow);
            // Two keys are entered and the turn is left to run out; no warning sound plays by 7.9
            // seconds, but by 10 seconds the turn has ended.
            Run(7.9f);
            Assert.Equal(0, Printed("sound: warning"));
            Run(2.1f);
            Assert.Equal(2, ends);
            // The two entered moves are kept, and the three missing moves are filled with valid
            // codes 0 to 3.
            Assert.Equal(new[] { 2, 3 }, input.GetMoveSelected().Take(2));
            Assert.All(input.GetMoveSelected(), move => Assert.InRange(move, 0, 3));
            Assert.All(input.moveMarkes, marker => Assert.True(marker.activeSelf));
            Assert.Equal(1, Printed("sound: warning"));
            Assert.Equal(0, input.timeBar.fillAmount);
        }
        finally
        {
            eventHandlerManager.RemoveListener(eventChannels.inGame, inGameChannelEvents.endCheckingMoves, count);
        }
    }

    [Fact]
    public void MovesBumpOnWallsAndEdgesAndStopAtVictory()
    {
        Matrix matrix = Board(0, 0);
        FreeBoard(matrix, 0, 4);
        // Characters 0 and 1 start at (0, 1) next to the blocked cell (1, 1); the other two stay
        // on the start cell (0, 0).
        matrix.myCells[1, 1].SetBlocked();
        CharacterMoving[] characters = Object.FindObjectsOfType<CharacterMoving>();
        characters[0].SetMyPosition(matrix.GetCellTransform(0, 1).position, 0, 1);
        characters[1].SetMyPosition(matrix.GetCellTransform(0, 1).position, 0, 1);
        int victories = 0;
        Action<eventArgExtend> count = argument => victories++;
        eventHandlerManager.AddListener(eventChannels.inGame, inGameChannelEvents.victory, count);
        try
        {
            // Off the grid, into the obstacle, then right until all four stand on the exit; the
            // last step, left, must not be played.
            int[,] moves = { { 1, 0, 3, 3 }, { 3, 3, 3, 3 }, { 3, 3, 3, 3 }, { 3, 3, 3, 3 }, { 2, 2, 2, 2 } };
            WorldManager world = Object.FindObjectOfType<WorldManager>();
            Assert.False(matrix.GetFinalCellRevealed());
            world.StartCoroutine(world.PerformMove(moves));
            Run(10);
            Assert.Equal(2, Printed("sound: bump"));
            Assert.True(matrix.GetFinalCellRevealed());
            Assert.Equal(1, victories);
            AssertAllOn(0, 4);
        }
        finally
        {
            eventHandlerManager.RemoveListener(eventChannels.inGame, inGameChannelEvents.victory, count);
        }
    }

    [Fact]
    public void TurnsPlayFourCharactersMovesThenStartTheNextTurnOrLevel()
    {
        Engine.Load(2);
        Engine.Frame();
        WorldManager world = Object.FindObjectOfType<WorldManager>();
        Matrix matrix = Object.FindObjectOfType<Matrix>();
        InputHandler input = Object.FindObjectOfType<InputHandler>();
        world.InitializeMe(4, 4);
        FreeBoard(matrix, 8, 8);
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow })
        {
            // Each character enters five of the same key. From (4, 4), four moves reach the edge
            // at 8 or 0 and the fifth bumps, giving (8, 4), (0, 4), (4, 0) and (4, 8).
            Press(key, key, key, key, key);
        }
        Run(1);
        Assert.All(input.moveMarkes, marker => Assert.True(marker.activeSelf));
        // The markers stay lit while the moves play and are cleared after them.
        Run(8);
        Assert.Equal(new Vector2(8, 4), world.GetPlayersPositionByIndex(0));
        Assert.Equal(new Vector2(0, 4), world.GetPlayersPositionByIndex(1));
        Assert.Equal(new Vector2(4, 0), world.GetPlayersPositionByIndex(2));
        Assert.Equal(new Vector2(4, 8), world.GetPlayersPositionByIndex(3));
        Assert.All(input.moveMarkes, marker => Assert.False(marker.activeSelf));

        world.InitializeMe(0, 0);
        FreeBoard(matrix, 0, 1);
        for (int character = 0; character < 4; character++)
        {
            // The first move, right, brings every character onto the exit at (0, 1), so the level
            // ends there and the next one starts from that cell.
            Press(KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow);
        }
        Run(4);
        Assert.Equal((0, 1), (matrix.startRow, matrix.startColumn));
        // The new exit must again be at least four rows or columns from the new start (0, 1).
        Assert.True(Math.Abs(matrix.endRow) >= 4 || Math.Abs(matrix.endColumn - 1) >= 4);
        AssertAllOn(0, 1);
        Assert.All(input.moveMarkes, marker => Assert.False(marker.activeSelf));
    }

    [Fact]
    public void RegroupStacksAllOnTheFirstAndRevealsANearExit()
    {
        Matrix matrix = Board(0, 0);
        FreeBoard(matrix, 8, 8);
        WorldManager world = Object.FindObjectOfType<WorldManager>();
        // Character 0 is moved to (6, 5), two rows and three columns from the exit at (8, 8).
        Object.FindObjectsOfType<CharacterMoving>()[0].SetMyPosition(matrix.GetCellTransform(6, 5).position, 6, 5);
        world.SetMyhigliht(true);
        Assert.Equal(1, Printed("shown: highlight"));

        // Regrouping puts all four on character 0's cell, and the exit at (8, 8) is then revealed
        // and shows the exit sprite.
        world.SetAllPlayerInPositionOfFirst();
        AssertAllOn(6, 5);
        Assert.True(matrix.GetFinalCellRevealed());
        Assert.Equal("exit", matrix.myCells[8, 8].mySpriteRenderer.sprite.name);
    }

    [Fact]
    public void ProvaStepsTheVibrationSettings()
    {
        Engine.Load(3);
        // No vibration is printed in the first 1.9 seconds; the first setting, level 0, shows by
        // 3.4 seconds, before level 0.3.
        Run(1.9f);
        Assert.DoesNotContain("vibration", output.ToString());
        Run(1.5f);
        Assert.Equal(1, Printed("vibration: motor 0 level 0 for 1 s"));
        Assert.Equal(0, Printed("vibration: motor 0 level 0.3 for 1 s"));
        // By 7.4 seconds each of the four levels has been printed exactly once.
        Run(4);
        foreach (string level in new[] { "0", "0.3", "0.6", "1" })
        {
            Assert.Equal(1, Printed("vibration: motor 0 level " + level + " for 1 s"));
        }
    }

    [Fact]
    public void EditorLaysOutNamedCellsOnTheBoardOrDrawsNoButton()
    {
        Program.Main(new[] { "editor", "3" });
        // A size of 3 gives nine cells centred on the origin: cell 5, row 1 column 2, lands at (1,
        // 0) and cell 7, row 2 column 1, at (0, 1).
        Assert.Equal(9, Lines().Count(line => line.StartsWith("cell ")));
        Assert.Equal(1, Printed("cell 0 at (-1, -1)"));
        Assert.Equal(1, Printed("cell 5 at (1, 0)"));
        Assert.Equal(1, Printed("cell 7 at (0, 1)"));

        Program.Main(new[] { "editor", "0" });
        Assert.Equal(1, Printed("no button"));
        // Still nine cell lines in total, so a size of 0 adds no cells to the earlier output.
        Assert.Equal(9, Lines().Count(line => line.StartsWith("cell ")));
    }
}
