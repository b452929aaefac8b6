/*
 * Runs one level of the puzzle. It instantiates the "LevelPrefab/Lv{n}" prefab under itself, keeps
 * a stack of size snapshots for undo, and after each move checks whether every tile matches its
 * Target. Blocks call LastStatu before a move and then StackPop or CheckSuccess, so a counted tap
 * leaves one snapshot and an ignored one leaves none. On a win it saves progress and plays break
 * and teardown animations on timers. It then loads the next level, or StartScene after level 80.
 * MoveBlock and ColorBlock tiles are collected when a level loads and are switched by BlockChange
 * on every move and undo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
public class BlockSet : MonoBehaviour
{
    /// <summary>
    /// The level prefab instance being played; its children are the tiles, read by index everywhere
    /// below.
    /// </summary>
    public Transform tran;
    private int Level;
    private bool success;
    /// <summary>
    /// 1 when no tile targets small or big, 2 when some target big, and 3 when any targets small;
    /// it picks the 2, 3 or 4 s wait before teardown.
    /// </summary>
    private int BlockKind;
    public string SavedSettingsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "Game-settings.json"); }
    }
    /// <summary>
    /// Each entry lists every tile's statu in child order, so undo depends on that order staying
    /// fixed.
    /// </summary>
    Stack<List<Statu>> BackList = new Stack<List<Statu>>();
    List<MoveBlock> MoveBlocks = new List<MoveBlock>();
    List<ColorBlock> ColorBlocks = new List<ColorBlock>();
    void Start ()
    {
        Level = GameSettings.Instance.selectedlevel;           
        success = false;
        StartLevel();
    }

    public void LastStatu()
    {
        List<Statu> TempList = new List<Statu>();
        for (int i = 0; i < tran.childCount; i++) {
            TempList.Add(tran.GetChild(i).GetComponent<Block>().statu);
        }
        BackList.Push(TempList);
    }

    public void StackPop()
    {
        BackList.Pop();
    }

    public void CheckSuccess()
    {
        // Runs before the comparison, so ColorBlock targets are already swapped for this move and
        // success is judged against the new targets.
        BlockChange();
        for (int i = 0; i < tran.childCount; i++) {
            if (tran.GetChild(i).GetComponent<Block>().statu != tran.GetChild(i).GetComponent<Block>().Target ) {
                return;
            }
        }
        success = true;
        Level++;
        GameSettings.Instance.selectedlevel=Level;
        // Progress is stored only when it passes the best level reached. Clearing level 5 makes
        // Level 6, which marks LevelList[4] and LockList[5]; clearing level 80 marks LevelList[79]
        // alone, as there is no level 81 to open.
        if (Level>GameSettings.Instance.levelsettings.Level && Level<=81) {
            GameSettings.Instance.levelsettings.Level = Level;
            GameSettings.Instance.levelsettings.LevelList[Level - 2] = true;
            if (Level<=80) {
                GameSettings.Instance.levelsettings.LockList[Level - 1] = true;
            }
            GameSettings.Instance.SaveToJSON(SavedSettingsPath);
        }
        
        AudioManager.Instance().PlaySound(13);
        // Colliders are turned off before the break animations, so no tap can change sizes during
        // them.
        for (int i = 0; i < tran.childCount; i++) {
            tran.GetChild(i).GetComponent<BoxCollider2D>().enabled=false;
            tran.GetChild(i).GetComponent<Block>().onBreak();
        }
        // Example: a level with any small target waits 4 s, which is 1.5 s after its small tiles
        // trigger "die" at 2.5 s.
        if (BlockKind==1) {
            Invoke("DistroyMoive",2f);
        }
        else if (BlockKind==2) {
            Invoke("DistroyMoive", 3f);
        }
        else {
            Invoke("DistroyMoive", 4f);
        }
        
        
    }

    /// <summary>
    /// Each MoveBlock flips ChangeFlag and calls MoveChange, and each ColorBlock swaps Target and
    /// ToStatu and starts its ten-step change. Undo calls this again, which swaps the ColorBlock
    /// targets back.
    /// </summary>
    private void BlockChange() {

        for (int i = 0; i < MoveBlocks.Count; i++) {
            if (!MoveBlocks[i].ChangeFlag) {
                MoveBlocks[i].ChangeFlag = true;
                MoveBlocks[i].MoveChange();
                MoveBlocks[i].an_2.applyRootMotion = true;
            }
            else {
                MoveBlocks[i].ChangeFlag = false;
                MoveBlocks[i].MoveChange();
            }
        }
        for (int i = 0; i < ColorBlocks.Count; i++) {
            ColorBlocks[i].ChangeFlag = true;
            ColorBlocks[i].ColorChange();
            ColorBlocks[i].an_2.applyRootMotion = true;
        }
    }

    public void TurnBack()
    {
        AudioManager.Instance().PlaySound(10);
        // After a win the snapshot is still popped but not applied, so the finished board stays as
        // it is.
        if (BackList.Count>0) {
            List<Statu> temp = BackList.Pop();
            if (!success) {
                for (int i = 0; i < tran.childCount; i++) {
                    tran.GetChild(i).GetComponent<Block>().onTurnBack(temp[i]);
                }
                BlockChange();
            }
        }
    }

    public void Reset()
    {
        AudioManager.Instance().PlaySound(10);
        if (!success) {
            string LevelName = "Lv" + Level.ToString();
            // Destroy takes effect at the end of the frame, so the old prefab is still a child
            // here and the new instance is reached as the last child.
            Destroy(transform.GetChild(0).gameObject);
            GameObject TempSet = Resources.Load<GameObject>("LevelPrefab/" + LevelName);
            Instantiate(TempSet).transform.SetParent(transform);
            BackList.Clear();
            tran = transform.GetChild(transform.childCount - 1);
            Resetinit();
        }
    }
    public void StartLevel()
    {
        // Example: Level 7 shows "Lv7" in the "Level" Text and loads "LevelPrefab/Lv7".
        string LevelName = "Lv" + Level.ToString();
       
        GameObject.Find("Level").GetComponent<Text>().text = LevelName;
        GameObject TempSet = Resources.Load<GameObject>("LevelPrefab/" + LevelName);
        Instantiate(TempSet).transform.SetParent(transform);
        tran = transform.GetChild(transform.childCount - 1);
        StartCoroutine("InitBlock");
    }

    public void nextlevel()
    {
        // CheckSuccess has already raised Level, so clearing level 80 gives 81, which goes back to
        // StartScene.
        if (Level<=80) {

            string LevelName = "Lv" + Level.ToString();

            GameObject.Find("Level").GetComponent<Text>().text = LevelName;
            Destroy(transform.GetChild(0).gameObject);
            GameObject TempSet = Resources.Load<GameObject>("LevelPrefab/" + LevelName);
            Instantiate(TempSet).transform.SetParent(transform);
            BackList.Clear();
            // InitBlock appends to these lists, so they are emptied before it runs again.
            MoveBlocks.Clear();
            ColorBlocks.Clear();
            success = false;
            tran = transform.GetChild(transform.childCount - 1);
            GameObject.Find("Level").GetComponent<Animation>().Play();
            StartCoroutine("InitBlock");
        }
        else {
            SceneManager.LoadScene("StartScene");
        }
    }

    /// <summary>
    /// Shows the tiles 0.1 s apart with "born", working out BlockKind and collecting MoveBlock and
    /// ColorBlock tiles as it goes.
    /// </summary>
    IEnumerator InitBlock()
    {
        BlockKind = 1;
        for (int i = 0; i < tran.childCount; i++) {
            tran.GetChild(i).gameObject.SetActive(true);
            tran.GetChild(i).GetChild(0).GetComponent<Animator>().SetTrigger("born");
            tran.GetChild(i).GetChild(1).GetComponent<Animator>().SetTrigger("born");
            if (tran.GetChild(i).GetComponent<Block>().Target==Statu.big && BlockKind<2) {
                BlockKind = 2;
            }
            if (tran.GetChild(i).GetComponent<Block>().Target == Statu.small && BlockKind < 3) {
                BlockKind = 3;
            }
            if (tran.GetChild(i).GetComponent<MoveBlock>()!=null) {
                MoveBlocks.Add(tran.GetChild(i).GetComponent<MoveBlock>());
            }
            if(tran.GetChild(i).GetComponent<ColorBlock>()!=null)
            {
                ColorBlocks.Add(tran.GetChild(i).GetComponent<ColorBlock>());
            }
            yield return new WaitForSeconds(0.1f);

        }
       
    }

    private void DistroyMoive()
    {
        for (int i = 0; i < MoveBlocks.Count; i++) {
            MoveBlocks[i].transform.GetChild(2).gameObject.SetActive(false);
        }
        StartCoroutine(DistroyBlock());
    }

    /// <summary>
    /// Example: ten tiles take 1 s of "dis" triggers, then 0.5 s more before nextlevel.
    /// </summary>
    IEnumerator DistroyBlock()
    {
        for (int i = 0; i < tran.childCount; i++) {
            tran.GetChild(i).GetComponent<Block>().onDistroyMoive();
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);
        nextlevel();
    }

    /// <summary>
    /// Does the same bookkeeping as InitBlock but at once, with "nborn". Stopping InitBlock by name
    /// halts a run still in progress, which would otherwise keep adding tiles to the lists
    /// alongside this pass.
    /// </summary>
    private void Resetinit()
    {
        StopCoroutine("InitBlock");
        MoveBlocks.Clear();
        ColorBlocks.Clear();
        BlockKind = 1;
        for (int i = 0; i < tran.childCount; i++)
        {
            tran.GetChild(i).gameObject.SetActive(true);
            tran.GetChild(i).GetChild(0).GetComponent<Animator>().SetTrigger("nborn");
            tran.GetChild(i).GetChild(1).GetComponent<Animator>().SetTrigger("nborn");
            if (tran.GetChild(i).GetComponent<Block>().Target == Statu.big && BlockKind < 2)
            {
                BlockKind = 2;
            }
            if (tran.GetChild(i).GetComponent<Block>().Target == Statu.small && BlockKind < 3)
            {
                BlockKind = 3;
            }
            if (tran.GetChild(i).GetComponent<MoveBlock>() != null)
            {
                MoveBlocks.Add(tran.GetChild(i).GetComponent<MoveBlock>());
            }
            if (tran.GetChild(i).GetComponent<ColorBlock>() != null)
            {
                ColorBlocks.Add(tran.GetChild(i).GetComponent<ColorBlock>());
            }
        }
    }
    
    /// <summary>
    /// Help is blocked once the level is won, while onBack always returns to StartScene.
    /// </summary>
    public void onHelp()
    {
        AudioManager.Instance().PlaySound(10);
        if (!success) {
            SceneManager.LoadScene("Help");
        }
    }
    public void onBack()
    {
        AudioManager.Instance().PlaySound(10);
        SceneManager.LoadScene("StartScene");
    }
    
}
