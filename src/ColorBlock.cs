/*
 * A tile that swaps its Target with ToStatu on every counted move and undo, animating the swap
 * over ten FixedUpdate steps. BlockSet sets ChangeFlag and calls ColorChange. FixedUpdate then
 * turns the shadow child, slides its inner shadow and steps the tile color from the old target
 * toward the new one, while the dot steps the other way. At the end the colors are set exactly
 * from Target and ToStatu, the shadow direction alternates and root motion is turned back off.
 */
using UnityEngine;

public class ColorBlock : Block
{
    /// <summary>
    /// The other target; the dot on child 0 is colored for it.
    /// </summary>
    public Statu ToStatu;
    public bool ChangeFlag;
    /// <summary>
    /// Alternates after each change, so the inner shadow moves up 0.1 on one change and back down
    /// 0.1 on the next.
    /// </summary>
    private bool shadowflag;
    /// <summary>
    /// Steps left in the current change; ten steps of 18 degrees turn child 1 by 180 degrees.
    /// </summary>
    private int frame;
    
    protected override void Start()
    {
        base.Start();
        ChangeFlag = false;
        shadowflag = true;
        frame = 10;
    }
    private void FixedUpdate()
    {
        if (ChangeFlag) {
            if (frame > 0) {
                transform.GetChild(1).Rotate(Vector3.right * 18);
               
                shadowMove();
                ColorMove();
                DotMove();
                frame--;
            }
            else {
                ChangeFlag = false;
                shadowflag = !shadowflag;
                ResetColor();
                ReSetDot();
                frame = 10;
                an_2.applyRootMotion = false;
            }
        }
        
    }

    /// <summary>
    /// Sets the tile at full alpha and the shadow child at alpha 0.3137255 by Target, clearing any
    /// drift left by the per-step increments.
    /// </summary>
    private void ResetColor()
    {
        switch (Target) {
            case Statu.big:
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.24313726f,0.5176471f ,0.8901961f,1f);
                transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(0.24313726f, 0.5176471f, 0.8901961f, 0.3137255f);
                break;
            case Statu.mid:
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.99607843f, 0.8f, 0.37254903f, 1f);
                transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(0.99607843f, 0.8f, 0.37254903f, 0.3137255f);
                break;
            case Statu.small:
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.9882353f, 0.47058824f, 0.654902f, 1f);
                transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(0.9882353f, 0.47058824f, 0.654902f, 0.3137255f);

                break;
        };
    }

    private void ReSetDot()
    {
        switch (ToStatu) {
            case Statu.big:
                transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.24313726f, 0.5176471f, 0.8901961f, 1f);
                break;
            case Statu.mid:
                transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.99607843f, 0.8f, 0.37254903f, 1f);
                break;
            case Statu.small:
                transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.9882353f, 0.47058824f, 0.654902f, 1f);
                break;
        }
    }
    /// <summary>
    /// Runs after ColorChange, so ToStatu holds the color the tile starts from and Target the one
    /// it ends at. Example: with ToStatu big and Target mid, red gains 10 × 0.075, going from
    /// 0.24313726 to 0.99313726, close to the 0.99607843 that ResetColor then sets.
    /// </summary>
    private void ColorMove()
    {
        Color c = transform.GetChild(0).GetComponent<SpriteRenderer>().color;
        switch (ToStatu) {
            case Statu.big:
                if (Target == Statu.mid) {
                    c.r = c.r + 0.075f;
                    c.g = c.g + 0.027f;
                    c.b = c.b - 0.054f;
                }
                else {
                    c.r = c.r + 0.075f;
                    c.g = c.g - 0.004f;
                    c.b = c.b - 0.023f;
                }
                break;
            case Statu.mid:
                if (Target == Statu.big) {
                    c.r = c.r - 0.075f;
                    c.g = c.g - 0.027f;
                    c.b = c.b + 0.054f;
                }
                else {
                    c.r = c.r - 0.0004f;
                    c.g = c.g - 0.032f;
                    c.b = c.b + 0.032f;
                }
                break;
            case Statu.small:
                if (Target == Statu.big) {
                    c.r = c.r - 0.075f;
                    c.g = c.g + 0.004f;
                    c.b = c.b + 0.023f;
                }
                else {
                    c.r = c.r + 0.0004f;
                    c.g = c.g + 0.032f;
                    c.b = c.b - 0.032f;
                }
                break;

        }
        // During the steps the shadow child takes the same color at full alpha; ResetColor
        // restores its lower alpha.
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = c;
        transform.GetChild(1).GetComponent<SpriteRenderer>().color = c;
    }

    /// <summary>
    /// Mirrors ColorMove but is keyed on Target. The dot starts at Target's color, which it showed
    /// as ToStatu before the swap, and ends at the new ToStatu's color.
    /// </summary>
    private void DotMove()
    {
        Color c = transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color;
        switch (Target) {
            case Statu.big:
                if (ToStatu == Statu.mid) {
                    c.r = c.r + 0.075f;
                    c.g = c.g + 0.027f;
                    c.b = c.b - 0.054f;
                }
                else {
                    c.r = c.r + 0.075f;
                    c.g = c.g - 0.004f;
                    c.b = c.b - 0.023f;
                }
                break;
            case Statu.mid:
                if (ToStatu == Statu.big) {
                    c.r = c.r - 0.075f;
                    c.g = c.g - 0.027f;
                    c.b = c.b + 0.054f;
                }
                else {
                    c.r = c.r - 0.0004f;
                    c.g = c.g - 0.032f;
                    c.b = c.b + 0.032f;
                }
                break;
            case Statu.small:
                if (ToStatu == Statu.big) {
                    c.r = c.r - 0.075f;
                    c.g = c.g + 0.004f;
                    c.b = c.b + 0.023f;
                }
                else {
                    c.r = c.r + 0.0004f;
                    c.g = c.g + 0.032f;
                    c.b = c.b - 0.032f;
                }
                break;

        }
        transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = c;
    }

    private void shadowMove()
    {
        Vector3 v = transform.GetChild(1).GetChild(0).localPosition;
        if (shadowflag) {
            v.y = v.y + 0.01f;
        }
        else {
            v.y = v.y - 0.01f;
        }
        transform.GetChild(1).GetChild(0).localPosition = v;
    }

    /// <summary>
    /// Calling this twice restores the original pair, which is how undo reverts a ColorBlock.
    /// </summary>
    public void ColorChange()
    {
        Statu TempStatu = Target;
        Target = ToStatu;
        ToStatu = TempStatu;
    }
}
