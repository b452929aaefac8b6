// The start: a console host that plays the engine's part on the Unity stand-in. It builds the scenes
// and level prefabs in code, as the scene files would hold them, and turns typed commands into taps,
// button presses and time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static void Main()
    {
        Setup();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) {
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// Registers the scenes and level prefabs, then loads StartScene.
    /// </summary>
    public static void Setup()
    {
        PlayerLoop.Scenes["StartScene"] = StartScene;
        PlayerLoop.Scenes["GameScene"] = () => GameScene();
        PlayerLoop.Scenes["Help"] = HelpScene;
        LevelPrefabs();
        SceneManager.LoadScene("StartScene");
        PlayerLoop.Run(0.5f);
    }

    /// <summary>
    /// Runs one typed command, lets the loop run briefly and returns what the screen shows.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        HelpBlockSet help = Object.FindObjectOfType<HelpBlockSet>();
        BlockSet set = help == null ? Object.FindObjectOfType<BlockSet>() : null;
        LevelPanel panel = Object.FindObjectOfType<LevelPanel>();
        Transform tiles = Tiles(help);
        float n = 0;
        bool number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out n);
        switch (words.FirstOrDefault()) {
            case "choose" when number && panel != null && n >= 1 && n <= 80:
                panel.onChoose((int)n);
                break;
            case "tap" when number && tiles != null && n >= 1 && n <= tiles.childCount:
                PlayerLoop.Tap(tiles.GetChild((int)n - 1).gameObject);
                break;
            case "undo" when set != null:
                set.TurnBack();
                break;
            case "reset" when set != null:
                set.Reset();
                break;
            case "help" when set != null:
                set.onHelp();
                break;
            case "back" when set != null:
                set.onBack();
                break;
            case "wait" when number && n >= 0:
                PlayerLoop.Run(n);
                break;
            default:
                return "Not a command here: " + line;
        }
        PlayerLoop.Run(0.5f);
        return Screen();
    }

    /// <summary>
    /// The scene's name, then the open levels, or the Level text, the tutorial's hint and the tiles.
    /// </summary>
    public static string Screen()
    {
        string screen = "[" + SceneManager.GetActiveScene().name + "]";
        LevelPanel panel = Object.FindObjectOfType<LevelPanel>();
        if (panel != null) {
            IEnumerable<int> open = Enumerable.Range(0, panel.transform.childCount)
                .Where(i => !panel.transform.GetChild(i).GetChild(0).gameObject.activeSelf);
            return screen + "\nOpen levels: " + string.Join(" ", open.Select(i => i + 1));
        }
        HelpBlockSet help = Object.FindObjectOfType<HelpBlockSet>();
        GameObject level = GameObject.Find("Level");
        screen += "\n" + level?.GetComponent<Text>().text;
        if (help != null) {
            screen += "  Tutorial, hint: " + help.Help.GetComponent<Animator>().trigger;
        }
        Transform tiles = Tiles(help);
        if (tiles == null) {
            return screen;
        }
        Func<Block, int> number = b => Enumerable.Range(0, tiles.childCount).First(i => tiles.GetChild(i) == b.transform) + 1;
        for (int i = 0; i < tiles.childCount; i++) {
            Block b = tiles.GetChild(i).GetComponent<Block>();
            if (b.gameObject.activeSelf) {
                screen += "\n" + (i + 1) + " " + b.GetType().Name + " " + b.statu + ", goal " + b.Target
                    + ", grows [" + string.Join(" ", b.BlockList.Select(number)) + "]"
                    + (b is LinkBlock link ? ", linked to " + number(link.link) : "");
            }
        }
        return screen;
    }

    /// <summary>
    /// The tiles on screen: the tutorial step's while the tutorial runs, else the level's.
    /// </summary>
    static Transform Tiles(HelpBlockSet help)
    {
        return help != null ? help.tran : Object.FindObjectOfType<BlockSet>()?.tran;
    }

    static void StartScene()
    {
        if (Object.FindObjectOfType<AudioManager>() == null) {
            GameObject audio = new GameObject("AudioManager");
            AudioManager manager = audio.AddComponent<AudioManager>();
            manager.source = audio.AddComponent<AudioSource>();
            string[] names = { "button", "shrink", "cannot shrink", "clear" };
            manager.clips = Enumerable.Range(0, 14)
                .Select(i => new AudioClip { name = i < 10 ? "blank " + i : names[i - 10] }).ToArray();
        }
        GameObject panel = new GameObject("ChoosePanel");
        panel.AddComponent<LevelPanel>();
        for (int i = 1; i <= 80; i++) {
            Child(Child(panel, "Level " + i), "Lock");
        }
    }

    static GameObject GameScene()
    {
        GameObject level = new GameObject("Level");
        level.AddComponent<Text>();
        level.AddComponent<Animation>();
        GameObject blockSet = new GameObject("BlockSet");
        blockSet.AddComponent<BlockSet>();
        return blockSet;
    }

    /// <summary>
    /// Step 1 has one tile to shrink; step 2 a tile that grows the other; in step 3 only tile 2 can
    /// be tapped at first, and that wrong tap lets tile 1 through.
    /// </summary>
    static void HelpScene()
    {
        GameObject blockSet = GameScene();
        GameObject help = new GameObject("Help");
        help.AddComponent<Animator>();
        GameObject panel = new GameObject("GamePanel");
        panel.SetActive(false);
        GameObject steps = new GameObject("HelpBlockSet");
        HelpBlockSet helpSet = steps.AddComponent<HelpBlockSet>();
        helpSet.Help = help;
        helpSet.Blokset = blockSet;
        helpSet.GamePanel = panel;
        GameObject one = Child(steps, "Step 1"), two = Child(steps, "Step 2"), three = Child(steps, "Step 3");
        two.SetActive(false);
        three.SetActive(false);
        Tile<HelpBlock>(one, Statu.mid, Statu.small);
        Tile<HelpBlock>(two, Statu.mid, Statu.small).BlockList.Add(Tile<HelpBlock>(two, Statu.mid, Statu.big));
        Block first = Tile<HelpBlock>(three, Statu.mid, Statu.mid);
        first.GetComponent<BoxCollider2D>().enabled = false;
        Tile<HelpBlock>(three, Statu.big, Statu.mid).BlockList.Add(first);
    }

    /// <summary>
    /// LevelPrefab/Lv1 to Lv4, each with its tiles inactive until BlockSet shows them.
    /// </summary>
    static void LevelPrefabs()
    {
        // Lv1, plain tiles: tap tile 1.
        GameObject lv = Prefab(1);
        Block a = Tile<NormalBlock>(lv, Statu.mid, Statu.small), b = Tile<NormalBlock>(lv, Statu.mid, Statu.big);
        a.BlockList.Add(b);
        b.BlockList.Add(a);
        // Lv2, linked tiles 1 and 2: tap tile 1, which shrinks both and grows tile 3.
        lv = Prefab(2);
        LinkBlock one = Tile<LinkBlock>(lv, Statu.big, Statu.mid), two = Tile<LinkBlock>(lv, Statu.mid, Statu.small);
        one.link = two;
        two.link = one;
        one.BlockList.Add(Tile<NormalBlock>(lv, Statu.mid, Statu.big));
        // Lv3, a colour tile whose goal switches on every tap: tap tile 1.
        lv = Prefab(3);
        a = Tile<NormalBlock>(lv, Statu.mid, Statu.small);
        ColorBlock color = Tile<ColorBlock>(lv, Statu.mid, Statu.mid);
        color.ToStatu = Statu.big;
        a.BlockList.Add(color);
        // Lv4, a moving tile that grows tile 2 at its first place and tile 3 at its second: tap
        // tile 2, then tile 1.
        lv = Prefab(4);
        MoveBlock move = Tile<MoveBlock>(lv, Statu.big, Statu.mid);
        Child(move.gameObject, "Marker");
        move.BlockList.Add(Tile<NormalBlock>(lv, Statu.mid, Statu.small));
        move.ToBlockList = new List<Block> { Tile<NormalBlock>(lv, Statu.mid, Statu.big) };
        move.ToPosition = new Vector3(2, 0, 0);
        for (int level = 1; level <= 4; level++) {
            Transform prefab = Resources.Load<GameObject>("LevelPrefab/Lv" + level).transform;
            for (int i = 0; i < prefab.childCount; i++) {
                prefab.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    static GameObject Prefab(int level)
    {
        GameObject lv = new GameObject("Lv" + level);
        Resources.Register("LevelPrefab/Lv" + level, lv);
        return lv;
    }

    /// <summary>
    /// A tile: its Block and BoxCollider2D; child 0 and 1 with an Animator, a SpriteRenderer and a
    /// dot or shade child.
    /// </summary>
    static T Tile<T>(GameObject parent, Statu statu, Statu target) where T : Block
    {
        GameObject tile = Child(parent, typeof(T).Name);
        for (int i = 0; i < 2; i++) {
            GameObject part = Child(tile, i == 0 ? "Body" : "Shade");
            part.AddComponent<Animator>();
            part.AddComponent<SpriteRenderer>();
            Child(part, i == 0 ? "Dot" : "Shadow").AddComponent<SpriteRenderer>();
        }
        tile.AddComponent<BoxCollider2D>();
        T block = tile.AddComponent<T>();
        block.statu = statu;
        block.Target = target;
        block.BlockList = new List<Block>();
        return block;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
