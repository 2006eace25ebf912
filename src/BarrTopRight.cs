/*
 * Mirrors three counters from the global role record into UI texts every frame, and rewrites a
 * text only when its cached value has changed since the last pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarrTopRight : MonoBehaviour
{
    public Text lrmb;//兵营的Lrmb UI显示
    public Text shuijingTx;
    public Text SuiPian;

    /// <summary>
    /// Starting each cache at -1 makes the first setTx pass write any counter that isn't -1,
    /// including a starting 0.
    /// </summary>
    int _rmb = -1;
    int _suipian=-1;
    int _shuijing = -1;
    void Start()
    {
		setTx();
    }

    private void Update()
    {
		setTx();
    }

	private void setTx()
	{
		if (MainData.role != null)
		{
			if (MainData.role.rmb != _rmb && lrmb != null)
			{
				_rmb = MainData.role.rmb;
				lrmb.text = _rmb.ToString();
			}
			if (MainData.role.crystals != _shuijing && (shuijingTx != null))
			{
				_shuijing = MainData.role.crystals;
				shuijingTx.text = _shuijing.ToString();
			}

			if ((SuiPian != null))
			{
				int count = 0;
				// A missing key leaves count at 0, so an item the role never had shows as 0 and is
				// written on the first pass.
				MainData.role.items.TryGetValue(12, out count);
				if (count != _suipian)
				{
					_suipian = count;
					SuiPian.text = _suipian.ToString();
				}
			}
		}
	}

    public void ShowDetail()
    {
        // Opens the item detail view for the same item id 12 that the SuiPian text counts.
        UIManager.instance.GetView<DaoJuDetail>().DetailWithType(12);
    }
}
