/*
 * Shows the end-of-match result. Show applies the previous level's win reward or loss penalty to
 * match_winpoint, updates the win record and recomputes the level from the new points. It then
 * builds a top-ten table that mixes the player with rivals whose stats drift at random. The banner
 * ad shows while the view is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;
using WB01.GD;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class UIMatch_EndView : MonoBehaviour
{
  public GameObject decTx;
   public Transform root;
   public GameObject ranklistPrefb;
   public Text winTx;
   public Text nameTx;
   public DuanWeiItem duanwei;
   public Image icon;

   public Text shenglv;
   public Text shengdian;
   
   /// <summary>
   /// The reward and penalty come from the level held before this result.
   /// </summary>
   public void Show(GD_Match gd, int winstate)
   {
      //判断之前的那段位
      var prevLevel = MainData.allSeeds.mactchLevel[MainData.role.match_LevelId];
      
      nameTx.text = MainData.role.matchNicName;
      if (winstate == 0)
      {
         winTx.text =Lng.GetText("获得胜利");
         //胜点增加
         MainData.role.match_winpoint += prevLevel.winReward;
         shengdian.text =Lng.GetText("胜点:")+ MainData.role.match_winpoint.ToString()+"<color=green>(+"+prevLevel.winReward+")</color>";
         //胜率确定
         MainData.role.matchWin[0] += 1;
         // matchWin[0] counts wins and matchWin[1] all finished matches; integer division makes 2
         // of 3 show 66%.
         MainData.role.matchWin[1] += 1;
         shenglv.text = Lng.GetText("胜率:")+(100 * MainData.role.matchWin[0]) / MainData.role.matchWin[1] + "%";
      }
      else
      {
         winTx.text = Lng.GetText("战斗失败");
         //胜点减少
         MainData.role.match_winpoint -= prevLevel.failpunish;
         shengdian.text = Lng.GetText("胜点:")+MainData.role.match_winpoint.ToString()+"<color=red>(-" +prevLevel.failpunish+")</color>";
         // Points never drop below 1000; a loss that would go lower shows -0 instead of the
         // penalty.
         if (MainData.role.match_winpoint < 1000)
         {
            MainData.role.match_winpoint = 1000;
            shengdian.text = Lng.GetText("胜点:")+MainData.role.match_winpoint.ToString() + "<color=red>(-" + 0 + ")</color>";
         }
         //胜率
         MainData.role.matchWin[1] += 1;
         shenglv.text = Lng.GetText("胜率:") + (100 * MainData.role.matchWin[0])/ MainData.role.matchWin[1] + "%";
      }
      
      gameObject.SetActive(true);
      UIManager.instance.GetView<UIMatchLevelBox>().Show();
      
      //不管胜败都看段位
      var sd = MainData.GetDuanwei(MainData.role.match_winpoint);
      duanwei.SetData(sd);
      // Stored so that the next Show takes its reward and penalty from this level.
      MainData.role.match_LevelId = sd.id;
      icon.sprite = GSpritesData.instance.matchRoles[gd.playerRole];
      
      CreateRankingList();
      
      MainData.SaveGame();
   }

   //创建排行榜
   private void CreateRankingList()
   {
      // One extra slot holds the player, after the stored rivals.
      var toprankings = new SD_MatchRole[MainData.role.rankingsRoles.Count + 1];
      for (var i = 0; i < MainData.role.rankingsRoles.Count; i++)
      {
         // Each rival drifts up or down at random, by 0.1 to 3 in win rate and by a roll of 0 to
         // dice times floatingIndex in points; dice 3 and floatingIndex 10 move points by 0, 10,
         // 20 or 30.
         var direction = Random.Range(0, 2);
         var winFloatprobability = Random.Range(0.1f, 3.0f);

         var rolesd = MainData.role.rankingsRoles[i];
         var winpointd = Random.Range(0, rolesd.dice + 1);
         if (direction == 0)
         {
            rolesd.winprobability += winFloatprobability;
            rolesd.winpoint += winpointd * rolesd.floatingIndex;
         }
         else
         {
            rolesd.winprobability -= winFloatprobability;
            rolesd.winpoint -= winpointd * rolesd.floatingIndex;
         }

         toprankings[i] = rolesd;
      }

      //加入用户的数据
      var sd = new SD_MatchRole();
      // id -1 marks the player's row so the loop below can tell whether they reached the top ten.
      sd.id = -1;
      sd.name = MainData.role.matchNicName;
      sd.winprobability = (100 * MainData.role.matchWin[0]) / MainData.role.matchWin[1];
      sd.winpoint = MainData.role.match_winpoint;
      toprankings[MainData.role.rankingsRoles.Count] = sd;

      // The comparer swaps its arguments, so rows sort by winpoint from high to low.
      Array.Sort(toprankings,(s2, s1) => s1.winpoint.CompareTo(s2.winpoint));
      
      var onrankingList = false;
      // The rows of an earlier showing are removed first, so the list holds this showing's ten.
      for (var i = 0; i < root.childCount; i++)
      {
         if (root.GetChild(i).gameObject != ranklistPrefb) Object.Destroy(root.GetChild(i).gameObject);
      }
      // Showing ten rows needs at least nine stored rivals.
      for (var i = 0; i < 10; i++)
      {
         var item = toprankings[i];
         var go = Object.Instantiate(ranklistPrefb, root);
         go.GetComponent<Ranking>().SetData(item);
         if (item.id == -1) onrankingList = true;
      }

      if (onrankingList)
      {
         Debug.Log("在排行榜");
         decTx.SetActive(false);
      }
      else
      {
         decTx.SetActive(true);
      }
   }

   private void OnEnable()
   {
      SDKInterface.ShowBanner();
   }

   private void OnDisable()
   {
      SDKInterface.CloseBanner();
   }

   public void SaijiReward()
   {
   }
}
