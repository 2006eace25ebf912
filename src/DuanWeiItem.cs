/*
 * Shows a match level: its name as text and the Resources sprite "UI/" plus plateId.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuanWeiItem : MonoBehaviour
{
    public Image duanweiImg;
    public Text duanwei;

    public void SetData(WB01.SD.SD_MatchLevel sd)
    {
        duanwei.text = sd.name;
        duanweiImg.sprite = Resources.Load<Sprite>("UI/"+sd.plateId);
    }

}
