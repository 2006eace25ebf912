/*
 * Debug buttons that set resources, zero rmb or rebuild the role, each saving and then hiding the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UILogin_ViewDebug : MonoBehaviour {

    public void Get10WRMB()
    {
    	MainData.role.rmb = 100000;
		MainData.role.StoneMaterials = 100000;
		MainData.role.crystals = 100000;
		// Item 12 is added to by this amount rather than set to it.
		MainData.role.AddItemNum(12, 100000);
    	MainData.SaveGame();
    	CloseUI();
    }
    
    public void RMBClear()
    {
    	MainData.role.rmb = 0;
    	MainData.SaveGame();
    	CloseUI();
    }
    
    public void ClearSaveData ()
    {
        // The language pref is dropped and the seeds are reloaded before InitRole builds a fresh
        // role, which SaveGame then stores.
        PlayerPrefs.DeleteKey("GameLng");
        MainData.role = null;
        MainData.LoadAllSeeds();
        MainData.InitRole();
        MainData.SaveGame();
    	CloseUI();
	}

	public void CloseUI ()
	{
		gameObject.SetActive(false);
	}
}
