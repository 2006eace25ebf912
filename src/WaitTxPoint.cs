/*
 * Animates trailing dots on the Text it is attached to. The text captured in Start gains one, two,
 * then three dots at 0.3 s intervals, returns to the bare text at 1.2 s, and repeats.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 等待点 ...
/// </summary>
public class WaitTxPoint : MonoBehaviour
{
    Text label;
    float timecount;
    /// <summary>
    /// Base text, read once in Start, so later changes to the label's text are overwritten by the
    /// cycle.
    /// </summary>
    string contentStr = string.Empty;
    private void Start()
    {
        this.label = this.GetComponent<Text>();
        if (this.label != null)
        {
            this.contentStr = this.label.text;
        }
    }
    private void Update()
    {
        if (this.label != null)
        {
            timecount += Time.deltaTime;
            if (this.timecount >= 0.3f && this.timecount < 0.6f)
            {
                this.label.text = this.contentStr + ".";
            }
            else if (this.timecount >= 0.6f && this.timecount < 0.9f)
            {
                this.label.text = this.contentStr + "..";
            }
            else if (this.timecount >= 0.9f && this.timecount < 1.2f)
            {
                this.label.text = this.contentStr + "...";
            }
            else if (this.timecount >= 1.2f)
            {
                // Restarts the cycle. The label is not touched during the first 0.3 s, so the bare
                // text set here stays until then.
                this.timecount = 0;
                this.label.text = this.contentStr;
            }
        }
    }
}
