using UnityEngine;

/// <summary>
/// The emoji sheet that TextMultiLang draws for "[e:N]" tokens: emojis[N] is the sprite of emoji N,
/// and emojis[0].texture the sheet they share.
/// </summary>
public class Emojis : ScriptableObject
{
    public Sprite[] emojis;
}
