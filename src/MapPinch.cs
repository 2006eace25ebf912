/*
 * A static switch only; Guide.PassGuide sets it back to true.
 */
using UnityEngine;

// 拖动战场的主镜头；操纵单位和引导时关掉拖动
public class MapPinch : MonoBehaviour
{
    public static bool 允许拖动 = true;
}
