using UnityEngine.UI;

/// <summary>
/// The game's label: a TextMultiLang, so the text it holds when it starts (laid out in the prefab,
/// or set by the screen as it opens) is shown in the current language; later text is shown as set.
/// </summary>
public class TextEx : TextMultiLang
{
}
