using System.IO;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests {
public class ScratchTmp11 : Play {
  readonly ITestOutputHelper o; public ScratchTmp11(ITestOutputHelper o){this.o=o;}
  [Fact] public void Run() {
    ToMenu();
    var p = Path.Combine(dataDir, "SaveData.dat"); var s = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(p));
    s["story"] = Newtonsoft.Json.Linq.JObject.FromObject(new { curSceneId = 11, diff = 1 }); s["matchHistory"] = new Newtonsoft.Json.Linq.JArray(1,0,0);
    foreach (var a in new[]{0,1,2,3}) s["achievements"][a.ToString()] = 1;
    File.WriteAllText(p, s.ToString());
    ToMenu();
    o.WriteLine(Do("call UILogin.SelectMode 2", "wait 3", "set nicName Bob", "call UIMatch.SetDiff 1", "wait 1", "show TOPLayer", "call UIMatch.BackToLoginUI", "call UIPopDialog.BtnOK", "wait 1", "show tab4", "call UILogin.ShowTownUi", "call UITown.zhanliping", "wait 1", "show mroot_zhanliping", "call ZhanliPin_Item.ShowHuijiView", "show HuiJi_Detail", "call HuiJi_Detail.CloseUi"));
    UnityEngine.Object.FindObjectsOfType<ZhanliPin_Item>()[5].ShowHuijiView();
    o.WriteLine(Do("show HuiJi_Detail", "call HuiJi_Detail.GetAward", "call HuiJi_Detail.CloseUi", "wait 1", "show tab4", "show topRight", "show mroot_zhanliping"));
    o.WriteLine(File.ReadAllText(p));
  }
}}
