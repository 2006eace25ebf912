using UnityEngine;

/// <summary>
/// Music and sound effects. There is no audio device here: it keeps what would be heard, the
/// music playing (curBGM, paused or not) and the last effect, under the two switches that the
/// profile saves (role.bgmuscOn and role.effectVoice, 5 on and 0 off).
/// </summary>
public static class GAudio
{
    /// <summary>
    /// Names of the audio resources called by name.
    /// </summary>
    public static class R
    {
        public const string 主菜单环境_Wav = "主菜单环境";
    }

    public static string curBGM;
    public static bool bgmPaused;
    public static string lastSound;

    public static bool BgmON
    {
        get { return MainData.role == null || MainData.role.bgmuscOn > 0; }
        set { MainData.role.bgmuscOn = value ? 5 : 0; }
    }

    public static bool SoundON
    {
        get { return MainData.role == null || MainData.role.effectVoice > 0; }
        set { MainData.role.effectVoice = value ? 5 : 0; }
    }

    /// <summary>
    /// Numbered tracks: 1 battle, 2 shop and barracks, 3 victory, 4 defeat, 5 tournament.
    /// </summary>
    public static void PlayBGM(int id)
    {
        PlayBGM("BGM" + id);
    }

    /// <summary>
    /// With music switched off the track is set but stays paused until UnPauseBGM.
    /// </summary>
    public static void PlayBGM(string name)
    {
        curBGM = name;
        bgmPaused = !BgmON;
    }

    public static void StopBGM()
    {
        curBGM = null;
    }

    public static void PauseBGM()
    {
        bgmPaused = true;
    }

    public static void UnPauseBGM()
    {
        bgmPaused = false;
    }

    public static void PlaySound(AudioClip clip)
    {
        PlaySoundByName(clip.name, Vector3.zero, 1);
    }

    /// <summary>
    /// With sound switched off nothing plays; a sound played is kept and logged as "[Sound] name".
    /// </summary>
    public static void PlaySoundByName(string name, Vector3 worldPos, float volume)
    {
        if (SoundON)
        {
            lastSound = name;
            Debug.Log("[Sound] " + name);
        }
    }
}
