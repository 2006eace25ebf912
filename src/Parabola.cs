/*
 * Projectile position at time t: x moves at a constant speed, and y is power·sin·t minus half
 * g·t², clamped at groundY.
 */
using UnityEngine;

// 抛物线：按发射角度和力度算出某一时刻的位置，落到地面高度后不再下降
public static class Parabola
{
    static float gravity = 9.8f;
    static float groundY;

    public static void Setup(float gravity, float groundY)
    {
        Parabola.gravity = gravity;
        Parabola.groundY = groundY;
    }

    // arc 为角度（0 朝右，90 朝上，90~270 之间朝左），power 为初速度
    public static Vector3 CalcDownPoint(float power, float arc, Vector3 startPos, float t)
    {
        float r = arc * Mathf.Deg2Rad;
        Vector3 p = startPos;
        p.x += Mathf.Cos(r) * power * t;
        // Example: power 10, arc 90, t 1 and gravity 9.8 give y = start + 10 − 4.9 = start + 5.1.
        p.y += Mathf.Sin(r) * power * t - 0.5f * gravity * t * t;
        p.y = Mathf.Max(p.y, groundY);
        return p;
    }
}
