// The host's part, as Unity would play the game: builds each scene as its scene file would, with
// blank placeholder art, sound and video, and runs the stand-in loop of stubs/.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using Rewired;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// ScreenView tells cells apart by sprite name only: block prints as #, exit as E, and any
    /// other name as a dot.
    /// </summary>
    public static readonly Sprite floor = new Sprite { name = "floor" };
    public static readonly Sprite block = new Sprite { name = "block" };
    public static readonly Sprite exit = new Sprite { name = "exit" };

    /// <summary>
    /// The build's scenes 0 to 2, the vibration test scene as 3, and Rewired's keyboard map.
    /// </summary>
    public static void Register()
    {
        // Engine.Load runs the builder stored under its index, so these must be in place before
        // the first Load.
        Engine.scenes[0] = Splash;
        Engine.scenes[1] = Menu;
        Engine.scenes[2] = Game;
        Engine.scenes[3] = Vibration;
        // The keys are the inputButtonType values, 0 for up through 5 for special.
        // Player.GetButtonDown looks them up to find the key that must be down this frame.
        ReInput.keyboardMap[(int)inputButtonType.up] = KeyCode.UpArrow;
        ReInput.keyboardMap[(int)inputButtonType.down] = KeyCode.DownArrow;
        ReInput.keyboardMap[(int)inputButtonType.left] = KeyCode.LeftArrow;
        ReInput.keyboardMap[(int)inputButtonType.right] = KeyCode.RightArrow;
        ReInput.keyboardMap[(int)inputButtonType.enter] = KeyCode.Return;
        ReInput.keyboardMap[(int)inputButtonType.special] = KeyCode.Backspace;
    }

    static T Add<T>(string name) where T : Component, new()
    {
        // The new GameObject adds itself to Engine.objects, and a MonoBehaviour component joins
        // Engine.behaviours, getting its Awake and Start on the next Frame.
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Hidden(string name)
    {
        GameObject gameObject = new GameObject(name);
        // This runs while Engine.loading is set, so no hidden line is printed for it.
        gameObject.SetActive(false);
        return gameObject;
    }

    static void Splash()
    {
        Splashscreen splash = Add<Splashscreen>("splash");
        splash.image = Add<RawImage>("video image");
        splash.videoToPlay = new VideoClip { name = "intro", length = 3 };
    }

    static void Menu()
    {
        Add<MainMenu>("main menu").playersImage = Hidden("players image");
    }

    /// <summary>
    /// Scene 2 but its GameManager: the grid, the characters, the WorldManager and the
    /// InputHandler.
    /// </summary>
    public static void Board()
    {
        Matrix matrix = Add<Matrix>("matrix");
        matrix.cellArray = new Cell[Matrix.numberOfCell * Matrix.numberOfCell];
        for (int i = 0; i < matrix.cellArray.Length; i++)
        {
            // Laid out as CreateEmptyGrid lays them: row at world y, column at world x.
            Cell cell = Add<Cell>(i.ToString());
            // Cell i gets column i % numberOfCell and row i / numberOfCell; with a side of 5, cell
            // 7 sits at x 2, y 1.
            cell.transform.position = new Vector3(i % Matrix.numberOfCell, i / Matrix.numberOfCell);
            cell.myTransform = cell.transform;
            cell.mySpriteRenderer = cell.gameObject.AddComponent<SpriteRenderer>();
            cell.mySpriteRenderer.sprite = floor;
            cell.myNormalColor = Color.white;
            cell.resetSprite = floor;
            cell.possibleBlockSprite = new[] { block };
            cell.possibleFinalSprite = new[] { exit };
            matrix.cellArray[i] = cell;
        }

        // Four characters, one for each column of GameManager's moves. FindObjectsOfType returns
        // them in creation order, so character i + 1 prints as that digit.
        CharacterMoving[] characters = new CharacterMoving[4];
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i] = Add<CharacterMoving>("character " + (i + 1));
            characters[i].myAnimator = characters[i].gameObject.AddComponent<Animator>();
        }

        WorldManager world = Add<WorldManager>("world manager");
        Serialize(world, "myMatrix", matrix);
        Serialize(world, "characterMoving", characters);
        world.myAudioSource = world.gameObject.AddComponent<AudioSource>();
        world.bumpClip = new AudioClip { name = "bump", length = .2f };
        world.myHighlight = Hidden("highlight");

        InputHandler input = Add<InputHandler>("input handler");
        input.moveMarkes = new GameObject[5];
        for (int i = 0; i < input.moveMarkes.Length; i++)
        {
            input.moveMarkes[i] = Hidden("marker " + (i + 1));
        }
        input.timeBar = Add<Image>("time bar");
        input.myAudiosource = input.gameObject.AddComponent<AudioSource>();
        // AudioSource.isPlaying stays true for this clip's 2 seconds after Play.
        input.myAudiosource.clip = new AudioClip { name = "warning", length = 2 };
    }

    static void Game()
    {
        Board();
        // This is added after Board, so the FindObjectOfType calls below find what Board made.
        // Each Frame runs every Awake before any Start, so those objects have had Awake before
        // GameManager.Start.
        GameManager game = Add<GameManager>("game manager");
        game.worldManager = Object.FindObjectOfType<WorldManager>();
        game.inputHandler = Object.FindObjectOfType<InputHandler>();
    }

    static void Vibration()
    {
        Add<VibrationManager>("vibration manager");
        Add<Prova>("prova");
    }

    /// <summary>
    /// Sets a [SerializeField] field as Unity's serializer would.
    /// </summary>
    static void Serialize(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Runs the menu item of CreateEmptyGrid on a board n units square at the origin and a 1×1
    /// cell prefab, clicks its button and prints the cells made.
    /// </summary>
    public static void Editor(int n)
    {
        // Finds and runs the static method that carries this MenuItem path. GetWindow then returns
        // the one window kept for that type.
        EditorApplication.ExecuteMenuItem("Window/CreateEmptyMatrix");
        CreateEmptyGrid window = (CreateEmptyGrid)EditorWindow.GetWindow(typeof(CreateEmptyGrid));
        window.matrixSpriteRender = Add<SpriteRenderer>("board");
        window.matrixSpriteRender.sprite = new Sprite { name = "board", size = new Vector2(n, n) };
        window.prefabToInstantiate = new GameObject("cell");
        ((GameObject)window.prefabToInstantiate).AddComponent<SpriteRenderer>().sprite = floor;
        window.numberOfCell = n;

        // The label must equal the button's text exactly; Button returns true once for it and
        // clears clicked.
        GUILayout.clicked = "Genera_Celle_Vuote";
        window.Repaint();
        // If it is still set after the draw, no button with that label was drawn; it is cleared so
        // it cannot click a later draw.
        if (GUILayout.clicked != null)
        {
            GUILayout.clicked = null;
            Console.WriteLine("no button");
        }
        foreach (GameObject cell in Engine.objects)
        {
            // The window's cells are told apart from other objects by having the board's transform
            // as their parent.
            if (cell.transform.parent == window.matrixSpriteRender.transform)
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "cell {0} at ({1}, {2})", cell.name, cell.transform.position.x, cell.transform.position.y));
            }
        }
    }
}

/// <summary>
/// What the screen shows, printed whenever it changes: the board, and the time bar to one decimal.
/// </summary>
public static class ScreenView
{
    static string shownBoard, shownTime;

    public static void Show()
    {
        // The board once Matrix has built its grid, in its Awake.
        Matrix matrix = Object.FindObjectOfType<Matrix>();
        if (matrix != null && matrix.myCells[0, 0] != null)
        {
            char[,] view = new char[Matrix.numberOfCell, Matrix.numberOfCell];
            foreach (Cell cell in matrix.cellArray)
            {
                Vector3 position = cell.transform.position;
                string sprite = cell.mySpriteRenderer.sprite.name;
                // view is indexed [row, column], so world y picks the row and x picks the column.
                view[(int)position.y, (int)position.x] = sprite == "block" ? '#' : sprite == "exit" ? 'E' : '.';
            }
            CharacterMoving[] characters = Object.FindObjectsOfType<CharacterMoving>();
            // Characters are walked from the last down, so where several share a cell the lowest
            // number is written last and shows.
            for (int i = characters.Length - 1; i >= 0; i--)
            {
                // Positions mid-move are rounded to the nearest cell. Math.Round sends halves to
                // even, so x 2.5 gives column 2 and 3.5 gives column 4.
                int row = (int)Math.Round(characters[i].transform.position.y);
                int column = (int)Math.Round(characters[i].transform.position.x);
                view[row, column] = (char)('1' + i);
            }
            StringBuilder board = new StringBuilder("board:");
            // Rows run from the top y down, so row 0 prints last, at the bottom, as y grows upward
            // in the world.
            for (int row = Matrix.numberOfCell - 1; row >= 0; row--)
            {
                board.Append('\n');
                for (int column = 0; column < Matrix.numberOfCell; column++)
                {
                    board.Append(view[row, column]);
                }
            }
            Print(board.ToString(), ref shownBoard);
        }

        InputHandler input = Object.FindObjectOfType<InputHandler>();
        if (input != null)
        {
            // Printed to one decimal: a fill of 0.46 shows as 0.5, so the line reprints only when
            // that rounded figure changes.
            Print("time: " + input.timeBar.fillAmount.ToString("0.0", CultureInfo.InvariantCulture), ref shownTime);
        }
    }

    static void Print(string picture, ref string shown)
    {
        if (picture != shown)
        {
            Console.WriteLine(picture);
            shown = picture;
        }
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        if (args.Length == 2 && args[0] == "editor")
        {
            // The editor run needs no frames: it opens the window, clicks, prints and returns.
            // int.Parse throws on an argument that is not a number.
            Scenes.Editor(int.Parse(args[1]));
            return;
        }

        // One Unity KeyCode name a line, each pressed for one frame; the end of input closes the
        // program, as closing its window would.
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        // This is a background thread, so a ReadLine still blocked after the loop ends does not
        // keep the process alive.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            Volatile.Write(ref inputEnded, true);
        }) { IsBackground = true }.Start();

        Engine.Load(args.Length == 1 && args[0] == "vibration" ? 3 : 0);
        while (!Engine.quit)
        {
            // The flag is read before draining. The reader queues every line before setting it, so
            // once it is seen true, no line can be lost at the break below.
            bool ended = Volatile.Read(ref inputEnded);
            while (lines.TryDequeue(out string line))
            {
                // Names are matched case-sensitively and unknown ones are dropped; a numeric
                // string also parses, as the KeyCode with that value.
                if (Enum.TryParse(line.Trim(), out KeyCode key))
                {
                    // Frame takes one key per frame, so several lines read at once become presses
                    // on successive frames.
                    Engine.keys.Enqueue(key);
                }
            }
            if (ended && Engine.keys.Count == 0)
            {
                break;
            }
            Engine.Frame();
            ScreenView.Show();
            // frameTime is 1/64 s, so each frame sleeps 15 ms, truncated from 15.625.
            Thread.Sleep((int)(Engine.frameTime * 1000));
        }
    }
}
