/*
 * Runs the matchmaking screen. UpdateView shows the local player on the left, sets the title and
 * description of the current matchMode's scene, and starts CreaterEnemy. After a random wait, that
 * coroutine picks an opponent near the player's rank and fills the right cell. It then fills a
 * progress bar over about three seconds and starts the battle through UIMatch. BackUI stops the
 * coroutine and returns to role selection.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Self;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UIMatch_VsView : MonoBehaviour {
    public Text progressTx;
    public Image imgSlider;
    public Vector2 V2_imgslder;
    public GameObject progressGo;
    public GameObject uimatch;
    public GameObject waitdes;
    public GameObject btnCancel;

    public UIMatchMap_Cell vsL;
    public UIMatchMap_Cell vsR;

    public Text txtTitle, txtDesc;

    /// <summary>
    /// 更新我的界面在这
    /// </summary>
    public void UpdateView() {
        //先隐藏
        progressGo.SetActive(false);
        // Full bar size, read on every UpdateView and used as the 100% width in CreaterEnemy.
        V2_imgslder = imgSlider.rectTransform.sizeDelta;
        vsR.gameObject.SetActive(false);
        waitdes.SetActive(true);
        vsL.SetOur();
        StartCoroutine("CreaterEnemy");

        var scene = MainData.allSeeds.matchScenes[MainData.role.match.matchMode];
        txtTitle.text = scene.name;
        txtDesc.text = scene.startDesc;
    }

    IEnumerator CreaterEnemy() {
        // The int overload of Random.Range excludes the max, so the wait is 2, 3, 4 or 5 seconds.
        int time = Random.Range(2, 6);
        yield return new WaitForSeconds(time);
        List<int> candidates = new List<int>();
        for (int i = 0; i < MainData.allSeeds.matchroles.Count; i++) {
            var item = MainData.allSeeds.matchroles[i];
            // Rank comes from each role's winpoint; at player level 5 the test below accepts rank
            // ids 3 to 7.
            var duanwei = MainData.GetDuanwei(item.winpoint);
            // Only opponents within two rank levels of the player qualify; if none do,
            // candidates is empty and indexing it throws.
            if (Mathf.Abs(duanwei.id - MainData.role.match_LevelId) < 3) {
                candidates.Add(i);
            }
        }
        var arrIndex = Random.Range(0, candidates.Count);
        btnCancel.SetActive(false); //匹配后播放结束进度然后开启战斗，结束战斗后可匹配
        waitdes.SetActive(false);
        // The chosen value is the role's index in matchroles.
        vsR.SetEnemy(candidates[arrIndex]);
        progressGo.SetActive(true);
        float progress = 0;
        float stepTime = 0.0166666f;
        // 3 / 0.0166666 gives about 180 steps, each adding 1/180 and waiting one step time. The
        // last step is clamped to exactly 1.
        float stepCount = 3 / stepTime; //3秒更新完 进度条
        float value = 1f;
        while (progress < value) {
            progress += (value / stepCount);
            if (progress >= value) {
                progress = value;
            }
            imgSlider.rectTransform.sizeDelta = new Vector2(V2_imgslder.x * progress, V2_imgslder.y);
            progressTx.text = Lng.GetText("正在准备战场进度..") + (int)(progress * 100) + "%";
            yield return new WaitForSeconds(stepTime);
        }
        NextUI();
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void BackUI() {
        // Uses the same string name as StartCoroutine. It stops the wait or the progress loop, so
        // NextUI is not reached after going back.
        StopCoroutine("CreaterEnemy");
        this.gameObject.SetActive(false);
        uimatch.GetComponent<UIMatch>().selectRoleView.SetActive(true);
    }

    void NextUI() {
        uimatch.GetComponent<UIMatch>().StartBattle();
    }
}
