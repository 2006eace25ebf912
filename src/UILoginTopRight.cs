/*
 * Shows the role's rmb, crystals and stone materials in three texts, polling MainData.role every
 * frame and rewriting a text only when its value has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoginTopRight : MonoBehaviour {

    public Text lrmb;
    public Text shuijingTx;
    public Text shicaiTx;
    /// <summary>
    /// Cached last shown values. Starting at -1 makes the first check differ, so the texts fill on
    /// the first call unless a value is -1.
    /// </summary>
    int _rmb=-1;
    int _shicai = -1;
    int _shuijing = -1;
	// Use this for initialization
	void Start () {
        setTx();
	}

    private void Update()
    {
        setTx();
    }
    private void setTx() {
        // Nothing is drawn before a role is loaded, and unassigned texts are skipped.
        if (MainData.role != null)
        {
            if (MainData.role.rmb != _rmb && lrmb != null)
            {
                _rmb = MainData.role.rmb;
                lrmb.text = _rmb.ToString();
            }
            if (MainData.role.crystals != _shuijing && shuijingTx != null)
            {
                _shuijing = MainData.role.crystals;
               
                shuijingTx.text = _shuijing.ToString();
            }
            if (MainData.role.StoneMaterials != _shicai && shicaiTx != null)
            {
                _shicai = MainData.role.StoneMaterials;
                shicaiTx.text = _shicai.ToString();
            }
        }
    }
}
