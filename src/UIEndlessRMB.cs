/*
 * Overrides CloseUI only to defer to the UIBase close.
 */
using UnityEngine;

public class UIEndlessRMB : UIBase
{
	public override void CloseUI()
	{
		base.CloseUI();
	}
}
