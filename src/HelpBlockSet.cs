/*
 * Drives a three-stage tutorial whose stages are children 0 to 2. Each solved stage fires a Help
 * animator trigger, breaks its tiles after 1.5 s and moves on 1 s later. After the third stage it
 * hides the tutorial, shows GamePanel and has BlockSet load its level.
 */
using UnityEngine;

public class HelpBlockSet : MonoBehaviour
{
    private int Level;
    public Transform tran;
    public GameObject Help;
    public GameObject Blokset;
    public GameObject GamePanel;
    private Animator an;
    /// <summary>
    /// Runs on each enable, before Start, so the tutorial always restarts at stage 1.
    /// </summary>
    void OnEnable()
    {
        Level = 1;
    }
    void Start()
    {
        tran = transform.GetChild(0);
        an = Help.GetComponent<Animator>();
    }
    public void CheckSuccess()
    {
        for (int i = 0; i < tran.childCount; i++)
        {
            if (tran.GetChild(i).GetComponent<Block>().statu != tran.GetChild(i).GetComponent<Block>().Target)
            {
                // In stage 3 any unsolved check re-enables the first tile's collider and fires
                // trigger "5" on the Help animator.
                if (Level==3) {
                    tran.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
                    an.SetTrigger("5");
                }
                return;
            }
        }
        switch (Level) {
            case 1:
                an.SetTrigger("1");
                break;
            case 2:
                an.SetTrigger("3");
                break;
            case 3:
                an.SetTrigger("6");
                break;
        }
        Invoke("Success", 1.5f);
    }

    private void Success()
    {
        for (int i = 0; i < tran.childCount; i++)
        {
            tran.GetChild(i).GetComponent<Block>().onBreak();
        }
        Invoke("nextlevel", 1f);
    }
    public void nextlevel()
    {
        switch (Level) {
            case 1:
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);
                tran = transform.GetChild(1);
                break;
            case 2:
                transform.GetChild(1).gameObject.SetActive(false);
                transform.GetChild(2).gameObject.SetActive(true);
                tran= transform.GetChild(2);
                break;
            case 3:
                Help.SetActive(false);
                gameObject.SetActive(false);
                GamePanel.SetActive(true);
                Blokset.GetComponent<BlockSet>().nextlevel();
                break;

        }
        // This also runs after stage 3; OnEnable resets it.
        Level++;
    }
}
