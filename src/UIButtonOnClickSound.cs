/*
 * Plays a click sound for a Button or Toggle on the same object, and toggles only sound when
 * switched on. The sound is skipped when a role exists with effect volume 0, and it still plays
 * before any role is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonOnClickSound : MonoBehaviour
{
    public AudioClip audioClip;

    private Button button;

    private Toggle toggle;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(PlaySound);
        }

        toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener((bool val) => {
                if(val)
                    PlaySound();
            });
        }
    }

    void PlaySound()
    {
        if(MainData.role!=null && MainData.role.effectVoice == 0)
        {
            return;
        }

        GAudio.PlaySound(audioClip);
    }
}
