/*
 * Holds two inspector-tunable integers, each limited to 1 to 10, reachable through a static
 * instance assigned in Start.
 */
using UnityEngine;

public class GBattle_Setup : MonoBehaviour
{
    public static GBattle_Setup instance;
    
    [Range(1,10)]
    public int 近战行数 = 1;
    
    [Range(1,10)]
    public int 近战行数_目标巨人 = 3;
    
    void Start()
    {
        instance = this;
    }
}
