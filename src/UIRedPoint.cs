/*
 * Each frame, shows the red point when any BadgesAwardDic value is 1 and hides it otherwise; with
 * no role or dictionary loaded, the image keeps its current state.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIRedPoint : MonoBehaviour
{
    public Image RedpointImg;
    void Update()
    {
        bool noneReady = true;
        if (MainData.role != null && MainData.role.BadgesAwardDic != null)
        {
            foreach (int k in MainData.role.BadgesAwardDic.Values)
            {
                if (k == 1)
                {
                    noneReady = false;
                }
            }
            if (!noneReady)
            {
                RedpointImg.gameObject.SetActive(true);
                
            }
            else
            {
                RedpointImg.gameObject.SetActive(false);
            }
        }
    }
}
