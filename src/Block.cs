/*
 * Base behaviour of a tappable tile whose size steps between small, mid and big. A tap first asks
 * the grandparent BlockSet to snapshot every size for undo, then shrinks this tile one step and
 * grows each tile in its BlockList one step. Tapping a tile that is already small discards that
 * snapshot instead. Sizes are shown by two Animator children driven by named triggers.
 */
using System.Collections.Generic;
using UnityEngine;
public enum Statu {small,mid,big }
public abstract class Block : MonoBehaviour {

    public GameObject l;
    public List<Block> BlockList;
    public Statu statu;
    public Statu Target;
    public Animator an_1;
    public Animator an_2;
    protected BlockSet BlockSet;

    /// <summary>
    /// Expects the two Animators on children 0 and 1, and the tile to sit two levels below its
    /// BlockSet.
    /// </summary>
    protected virtual void Start()
    {
        an_1 = transform.GetChild(0).GetComponent<Animator>();
        an_2 = transform.GetChild(1).GetComponent<Animator>();
        BlockSet = transform.parent.parent.GetComponent<BlockSet>();
    }
    public virtual void onTosmall()
    {
        // The snapshot is taken before statu changes, so TurnBack restores the sizes seen before
        // this tap.
        BlockSet.LastStatu();
        switch (statu) {
            case Statu.small:
                an_2.SetTrigger("none");
                AudioManager.Instance().PlaySound(12);
                BlockSet.StackPop();
                return;
            case Statu.mid:
                AudioManager.Instance().PlaySound(11);
                an_1.SetTrigger("min");
                an_2.SetTrigger("m2s");           
                statu = Statu.small;         
                break;
            case Statu.big:
                AudioManager.Instance().PlaySound(11);
                an_1.SetTrigger("min");
                an_2.SetTrigger("b2m");
                statu = Statu.mid;
                break;
        }
       
        for (int i=0;i<BlockList.Count;i++)
        {
            BlockList[i].onToBig();
        }
        BlockSet.CheckSuccess();
    }

    /// <summary>
    /// Grows one step; a big tile stays big and only plays "nb".
    /// </summary>
    public virtual void onToBig()
    {
        switch (statu) {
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

    
    /// <summary>
    /// statu is set straight to s; the trigger pair is chosen from the current size and, for mid,
    /// from s.
    /// </summary>
    public void onTurnBack(Statu s)
    {
        if (statu == s) {
            return;
        }
        switch (statu) {
            case Statu.small:
                an_1.SetTrigger("max");
                an_2.SetTrigger("s2m");
                break;
            case Statu.mid:
                if (s==Statu.small) {
                    an_1.SetTrigger("min");
                    an_2.SetTrigger("m2s");
                }
                else {
                    an_1.SetTrigger("max");
                    an_2.SetTrigger("m2b");
                }
                
                break;
            case Statu.big:
                an_1.SetTrigger("min");
                an_2.SetTrigger("b2m");
                break;
        }
        statu = s;
    }

    /// <summary>
    /// The delays are 0.5, 1.5 and 2.5 s for mid, big and small targets. BlockSet starts teardown
    /// 1.5 s after the longest of these in the level: 2, 3 or 4 s.
    /// </summary>
    public void onBreak()
    {
        switch (Target) {
            case Statu.big:
                Invoke("playDieAnimation",1.5f);
                break;
            case Statu.mid:
                Invoke("playDieAnimation", 0.5f);             
                break;
            case Statu.small:               
                Invoke("playDieAnimation", 2.5f);
                break;
        }
    }

    private void playDieAnimation()
    {
        an_1.SetTrigger("die");
        an_2.SetTrigger("die");
    }

    public void onDistroyMoive()
    {
        an_1.SetTrigger("dis");
        an_2.SetTrigger("dis");
    }
    /// <summary>
    /// Unity calls this on a release over the tile's collider; BlockSet disables that collider
    /// after a win, so later taps do nothing.
    /// </summary>
    protected void OnMouseUp()
    {
        onTosmall();
    }
}
