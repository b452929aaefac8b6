using System.IO;
using UnityEngine;

/// <summary>
/// The player's progress and the level to play or unlock, loaded on first use from
/// Game-settings.json, where AdManager and BlockSet save it.
/// </summary>
public class GameSettings
{
    private static GameSettings instance;
    public int selectedlevel = 1;
    public LevelSettings levelsettings = new LevelSettings();

    public static GameSettings Instance
    {
        get {
            if (instance == null) {
                string path = Path.Combine(Application.persistentDataPath, "Game-settings.json");
                instance = File.Exists(path) ? JsonUtility.FromJson<GameSettings>(File.ReadAllText(path)) : new GameSettings();
            }
            return instance;
        }
    }

    public void SaveToJSON(string path)
    {
        File.WriteAllText(path, JsonUtility.ToJson(this));
    }
}
