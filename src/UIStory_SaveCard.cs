/*
 * One card per save slot. An empty slot offers a new game, and a filled one shows the load view
 * with a background chosen by progress. The card can delete its slot, or start it through the
 * parent UIStory.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStory_SaveCard : MonoBehaviour
{
    public int slotIdx;

    public GameObject btnNewGame;
    public GameObject loadGameView;
    public Image imgBG;
    public Sprite[] bgs;
    public Text txtGameTime;
    public Text txtGameTitle;

    void Start()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        if(MainData.role.storySaves[slotIdx] == null)
        {
            btnNewGame.SetActive(true);
            loadGameView.SetActive(false);
        }
        else
        {
            btnNewGame.SetActive(false);
            loadGameView.SetActive(true);
            var save = MainData.role.storySaves[slotIdx];
            // Levels 13 and up use bgs[2], 7 to 12 use bgs[1], and lower levels use bgs[0], so bgs
            // needs three sprites.
            if(save.curSceneId > 12)
            {
                imgBG.sprite = bgs[2];
            }
            else if(save.curSceneId > 6)
            {
                imgBG.sprite = bgs[1];
            }
            else
            {
                imgBG.sprite = bgs[0];
            }
        }
    }

    public void DeleteSaveData()
    {
        MainData.role.storySaves[slotIdx] = null;
        MainData.SaveGame();
        UpdateView();
    }

    public void StartGame()
    {
        // This slot becomes the live story, at its own level, chapter and difficulty.
        var ui = GetComponentInParent<UIStory>();
        ui.loadView.gameObject.SetActive(false);
        ui.MaxIndex = slotIdx;
        ui.Continue(MainData.role.storySaves[slotIdx].diff);
        // This runs after Continue, which makes the slot the live story these lines read. The
        // chapter is (curSceneId - 1) / 20 capped at 2, and the point index is the remainder. For
        // example, level 27 gives chapter 1 and point 6, so selIdx becomes 26.
        ui.Show_Chapter(Mathf.Min((MainData.role.story.curSceneId - 1) / 20, 2));
        ui.ChangeScene(MainData.role.story.curSceneId - 1 - 20 * ui.Chapter);
    }

    public void NewGame()
    {
        GetComponentInParent<UIStory>().ShowDiff(slotIdx);
    }
}
