/*
 * A tile paired with another LinkBlock so that the two grow or shrink together. A tap snapshots
 * the board, then shrinks the partner and itself, each growing its own BlockList. The move counts
 * if either tile shrank.
 */
using UnityEngine;

public class LinkBlock : Block
{
    public LinkBlock link;
    bool shrank;
    protected override void Start()
    {
        base.Start();
        shrank = true;
    }
    /// <summary>
    /// Any neighbour growing either tile grows both. Calling onLinkedToBig rather than link.onToBig
    /// keeps the pair from calling each other without end.
    /// </summary>
    public override void onToBig()
    {
        
        
        link.onLinkedToBig();
        onLinkedToBig();
      
    }

    public override void onTosmall()
    {
        BlockSet.LastStatu();
        link.onLinkedTosmall();
        onLinkedTosmall();
        // The tap counts when either tile shrank; only when neither did is its snapshot removed.
        if (shrank || link.shrank) {
            BlockSet.CheckSuccess();
        }
        else {
            BlockSet.StackPop();
        }
        
       
    }



    public void onLinkedTosmall()
    {
        switch (statu) {
            case Statu.small:
                an_2.SetTrigger("none");
                AudioManager.Instance().PlaySound(12);
                // Example: tapping a mid tile whose partner is already small shrinks only the
                // tapped tile and grows only its neighbours, and the move still counts.
                shrank = false;
                return;
            case Statu.mid:
                an_1.SetTrigger("min");
                an_2.SetTrigger("m2s");
                AudioManager.Instance().PlaySound(11);
                statu = Statu.small;
                break;
            case Statu.big:
                an_1.SetTrigger("min");
                an_2.SetTrigger("b2m");
                AudioManager.Instance().PlaySound(11);
                statu = Statu.mid;
                break;
        }
        shrank = true;
        for (int i = 0; i < BlockList.Count; i++)
        {
            BlockList[i].onToBig();
        }
    }

    public void onLinkedToBig()
    {
        switch (statu)
        {
            case Statu.small:
                an_1.SetTrigger("max");
                an_2.SetTrigger("s2m");
                statu = Statu.mid;
                return;
            case Statu.mid:
                an_1.SetTrigger("max");
                an_2.SetTrigger("m2b");
                statu = Statu.big;
                break;
            case Statu.big:
                an_1.SetTrigger("max");
                an_2.SetTrigger("nb");
                return;

        }
    }
}
