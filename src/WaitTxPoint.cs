using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 等待点 ...
/// </summary>
public class WaitTxPoint : MonoBehaviour
{
    Text GetText;
    float timecount;
    string contentStr = string.Empty;
    private void Start()
    {
        this.GetText = this.GetComponent<Text>();
        if (this.GetText != null)
        {
            this.contentStr = this.GetText.text;
        }
    }
    private void Update()
    {
        // Does nothing when no Text component is found on the object.
        if (this.GetText != null)
        {
            timecount += Time.deltaTime;
            // Cycles through 1, 2 and 3 dots every 0.3 seconds, then resets at 1.2 seconds.
            if (this.timecount >= 0.3f && this.timecount < 0.6f)
            {
                this.GetText.text = this.contentStr + ".";
            }
            else if (this.timecount >= 0.6f && this.timecount < 0.9f)
            {
                this.GetText.text = this.contentStr + "..";
            }
            else if (this.timecount >= 0.9f && this.timecount < 1.2f)
            {
                this.GetText.text = this.contentStr + "...";
            }
            else if (this.timecount >= 1.2f)
            {
                this.timecount = 0;
                this.GetText.text = this.contentStr;
            }
        }
    }
}
