using UnityEngine;

// 拖动战场：左右移动主镜头，范围和操纵单位时的镜头一致（离场景边缘3）
public class MapPinch : MonoBehaviour
{
    public static bool 允许拖动 = true;

    // dx 为世界坐标下的横向拖动量
    public void Drag(float dx)
    {
        if (!允许拖动 || GBattle.instance == null) return;
        var pos = Camera.main.transform.position;
        float w = GBattle.instance.gd.sceneWidth - 3;
        pos.x = Mathf.Clamp(pos.x + dx, -w, w);
        Camera.main.transform.position = pos;
    }
}
