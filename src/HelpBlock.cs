/*
 * Tutorial tile that shrinks itself and grows its neighbours like Block, but takes no snapshots
 * and plays no sounds, then reports to the HelpBlockSet two levels up.
 */
using UnityEngine;

public class HelpBlock : Block
{
    /// <summary>
    /// base.Start is skipped, so BlockSet stays unset; the onTosmall override below never uses it.
    /// </summary>
    protected override void Start()
    {
        an_1 = transform.GetChild(0).GetComponent<Animator>();
        an_2 = transform.GetChild(1).GetComponent<Animator>();
    }
    public override void onTosmall()
    {
        
        switch (statu)
        {
            case Statu.small:
                an_2.SetTrigger("none");
                return;
            case Statu.mid:
                an_1.SetTrigger("min");
                an_2.SetTrigger("m2s");
                statu = Statu.small;

                break;
            case Statu.big:
                an_1.SetTrigger("min");
                an_2.SetTrigger("b2m");
                statu = Statu.mid;

                break;
        }
        for (int i = 0; i < BlockList.Count; i++)
        {
            BlockList[i].onToBig();
        }
        transform.parent.parent.GetComponent<HelpBlockSet>().CheckSuccess();
    }
}
