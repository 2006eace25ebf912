using UnityEngine;
using DG.Tweening;
public class UIArmSkill_Up : UIBase
{
	// Use this for initialization
	void Start ()
     {
		
	}
    /// <summary>
    /// base.CloseUI is not called; the view is only deactivated.
    /// </summary>
    public override void CloseUI()
    {
        gameObject.SetActive(false);
    }
}
