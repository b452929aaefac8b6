using System;

/// <summary>
/// Level is the best level reached; entry i of LevelList tells that level i+1 is cleared, and of
/// LockList that it is open.
/// </summary>
[Serializable]
public class LevelSettings
{
    public int Level = 1;
    public bool[] LevelList = new bool[80];
    public bool[] LockList = new bool[80];

    public LevelSettings()
    {
        LockList[0] = true;
    }
}
