/*
 * Subclass of GSparta with no members of its own, so it behaves exactly like GSparta.
 */
using DragonBones;
using UnityEngine;
using WB01;
using WB01.GD;

public class GSparta_100 : GSparta
{
    
}
