/*
 * Plays the game through Host's text commands and checks the screen text, tile states, sounds and
 * saved settings. The constructor gives each test a new data folder and a reloaded GameSettings
 * before Host.Setup builds the start screen. Tests run one at a time because they share static
 * state such as Application.persistentDataPath and the settings singleton. Tile index i in the
 * helpers is the tile that "tap i+1" addresses. Some tests write a tile's statu directly to set up
 * a position before a tap.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the host's StartScene with its own data folder, and plays by its commands.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // A fresh temp folder means no Game-settings.json from an earlier test is read.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Restart();
    }

    static void Restart()
    {
        // Clearing the private static field makes the next GameSettings.Instance load again from
        // the data folder, so a later Restart sees only what was saved.
        typeof(GameSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Setup();
    }

    static void Play(int level)
    {
        // LockList is zero-based, so level 1 is index 0; unlocking in memory lets "choose" start
        // the level instead of taking the locked path.
        GameSettings.Instance.levelsettings.LockList[level - 1] = true;
        Host.Command("choose " + level);
    }

    static Block[] Tiles()
    {
        // Tiles are the children of BlockSet.tran in child order.
        Transform tiles = Object.FindObjectOfType<BlockSet>().tran;
        return Enumerable.Range(0, tiles.childCount).Select(i => tiles.GetChild(i).GetComponent<Block>()).ToArray();
    }

    static Statu[] States() { return Tiles().Select(b => b.statu).ToArray(); }

    /// <summary>
    /// The clip name on the AudioManager source tells which sound the last action played.
    /// </summary>
    static string Sound() { return AudioManager.Instance().source.clip.name; }

    [Fact]
    public void ChoosingAnOpenLevelStartsItAndBackReturns()
    {
        Assert.EndsWith("Open levels: 1", Host.Screen());
        Assert.StartsWith("[GameScene]\nLv1\n1 NormalBlock", Host.Command("choose 1"));
        Assert.StartsWith("[StartScene]", Host.Command("back"));
    }

    [Fact]
    public void LockedLevelOpensWhenTheAdCloses()
    {
        // Choosing locked level 3 stays on the start screen but lists level 3 as open afterwards.
        Assert.EndsWith("Open levels: 1 3", Host.Command("choose 3"));
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Game-settings.json"));
        // Index 2 is level 3, read back from the saved file to show the unlock was written to
        // disk.
        Assert.True(JsonUtility.FromJson<GameSettings>(saved).levelsettings.LockList[2]);
        Assert.StartsWith("[GameScene]\nLv3", Host.Command("choose 3"));
    }

    [Fact]
    public void TapShrinksTheTileAndGrowsItsListAndUndoGoesBack()
    {
        Play(1);
        Host.Command("tap 2");
        // Tapping tile 2 turns it from mid to small and tile 1, which it grows, from mid to big.
        Assert.Equal(new[] { Statu.big, Statu.small }, States());
        Assert.Equal("shrink", Sound());
        // Tile 2 is already small, so nothing changes; the single undo below still returns to mid,
        // mid.
        Host.Command("tap 2");
        Assert.Equal(new[] { Statu.big, Statu.small }, States());
        Assert.Equal("cannot shrink", Sound());
        Host.Command("undo");
        Assert.Equal(new[] { Statu.mid, Statu.mid }, States());
    }

    [Fact]
    public void ClearSavesProgressAndLoadsTheNextLevel()
    {
        Play(1);
        Host.Command("tap 1");
        Assert.Equal("clear", Sound());
        // After the clear, waiting 5 loads level 2.
        Assert.StartsWith("[GameScene]\nLv2\n1 LinkBlock", Host.Command("wait 5"));
        // Reloading the settings from disk shows that both the unlock and the level reached were
        // saved.
        Restart();
        Assert.EndsWith("Open levels: 1 2", Host.Screen());
        Assert.Equal(2, GameSettings.Instance.levelsettings.Level);
    }

    [Fact]
    public void ResetReloadsTheLevelWithoutItsUndoRecord()
    {
        Play(1);
        Host.Command("tap 2");
        Host.Command("reset");
        Assert.Equal(new[] { Statu.mid, Statu.mid }, States());
        // A reset must leave one level under BlockSet, not a second copy.
        Assert.Equal(1, Object.FindObjectOfType<BlockSet>().transform.childCount);
        // With the undo record cleared by reset, undo leaves the states as they are.
        Host.Command("undo");
        Assert.Equal(new[] { Statu.mid, Statu.mid }, States());
    }

    [Fact]
    public void HelpRunsTheThreeStepsThenTheLevel()
    {
        Play(1);
        Assert.StartsWith("[Help]\nLv1  Tutorial", Host.Command("help"));
        // The tutorial steps are each a tap followed by a wait of 3.
        foreach (string command in new[] { "tap 1", "wait 3", "tap 1", "wait 3", "tap 1" }) {
            Host.Command(command);
        }
        Assert.Contains("hint: 5", Host.Command("tap 2"));
        Host.Command("tap 1");
        Assert.Equal("[Help]\nLv1\n1 NormalBlock mid, goal small, grows [2]\n2 NormalBlock mid, goal big, grows [1]", Host.Command("wait 3"));
    }

    [Fact]
    public void LinkedTapKeepsOneUndoEntryWhenEitherTileShrinks()
    {
        Play(2);
        Block[] tiles = Tiles();
        Host.Command("tap 3");
        tiles[0].statu = tiles[1].statu = Statu.small;
        Host.Command("tap 1");
        Host.Command("undo");
        Assert.Equal(new[] { Statu.big, Statu.mid, Statu.mid }, States());
        // Tapping either linked tile while tile 1 is small also leaves tile 2 small, and one undo
        // brings both back.
        foreach (string tap in new[] { "tap 1", "tap 2" }) {
            tiles[0].statu = Statu.small;
            Host.Command(tap);
            Assert.Equal(Statu.small, tiles[1].statu);
            Host.Command("undo");
            Assert.Equal(new[] { Statu.small, Statu.mid, Statu.mid }, States());
        }
        tiles[0].statu = Statu.big;
        tiles[1].statu = Statu.small;
        Host.Command("tap 2");
        // From big, small, tapping tile 2 gives mid, small, big, which clears the level.
        Assert.Equal(new[] { Statu.mid, Statu.small, Statu.big }, States());
        Assert.Equal("clear", Sound());
    }

    [Fact]
    public void ColourTileSwitchesGoalOnEveryTap()
    {
        Play(3);
        Host.Command("tap 2");
        // The goal of the colour tile changes from mid to big, and undo restores it.
        Assert.Equal(Statu.big, Tiles()[1].Target);
        Host.Command("undo");
        Assert.Equal(Statu.mid, Tiles()[1].Target);
    }

    [Fact]
    public void MovingTileSwitchesWhatATapGrowsAndUndoBringsItBack()
    {
        Play(4);
        Block[] tiles = Tiles();
        Host.Command("tap 2");
        // After tile 2 is tapped, tile 1 grows tile 3 instead of tile 2 until undo.
        Assert.Same(tiles[2], tiles[0].BlockList.Single());
        Host.Command("undo");
        Assert.Same(tiles[1], tiles[0].BlockList.Single());
        Host.Command("tap 2");
        Host.Command("tap 1");
        Assert.Equal(new[] { Statu.mid, Statu.small, Statu.big }, States());
    }
}
