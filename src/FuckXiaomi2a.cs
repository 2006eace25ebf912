using UnityEngine;

/// <summary>
/// Work-around for phones whose system font loses glyphs: when loseWord is set, TextMultiLang
/// swaps "Arial" for the bundled font fuckXiaomi2a. A desktop loses none, so it stays off.
/// </summary>
public static class FuckXiaomi2a
{
    public static bool loseWord;
    public static Font fuckXiaomi2a;
}
