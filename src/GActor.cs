/*
 * Wraps a DragonBones armature for a battle actor. HandlerEvent is subscribed to nine animation
 * event types on Start and removed on OnDestroy. PlayAnim works in two modes: a single base-layer
 * animation, or a bone-masked overlay on layer 1 above a base animation. It caches the last
 * requested names so that repeated calls do not restart playback. SyncZ copies y into z and scales
 * the actor by y. Sound frame events are resolved to sound ids through
 * MainData.allSeeds.soundDict.
 */
using UnityEngine;
using DG.Tweening;
using GameAI;
using DragonBones;

/// <summary>
/// 角色挂的组件，可自动把y值作为z缩放（同时缩放大小
/// </summary>
public class GActor : MonoBehaviour
{
    public UnityArmatureComponent anim;
    public Vector2 size = new Vector2(1, 1.8f);

    /// <summary>
    /// In single mode this holds the base animation name. In two-layer mode it holds the overlay
    /// name, so switching between the modes always forces a refade.
    /// </summary>
    string _prevAnim1;
    string _prevAnim2;
    string _markName;
    /// <summary>
    /// prevState0 is the base-layer state and prevState1 is the masked overlay state. Subclasses
    /// adjust their timeScale and currentTime directly.
    /// </summary>
    protected DragonBones.AnimationState prevState0;
    protected DragonBones.AnimationState prevState1;
    /// <summary>
    /// Indexed by GBattle.instance._bgIdx, so that index must be below 4 whenever it is
    /// non-negative.
    /// </summary>
    string[] titles = new string[] { "森林", "沙漠", "火山", "雪地" };

    /// <summary>
    /// The event set here must match the one removed in OnDestroy so that no listener outlives the
    /// component.
    /// </summary>
    protected virtual void Start()
    {
        if (anim != null)
        {
            anim.AddDBEventListener(EventObject.START, HandlerEvent);
            anim.AddDBEventListener(EventObject.LOOP_COMPLETE, HandlerEvent);
            anim.AddDBEventListener(EventObject.COMPLETE, HandlerEvent);
            anim.AddDBEventListener(EventObject.FADE_IN, HandlerEvent);
            anim.AddDBEventListener(EventObject.FADE_IN_COMPLETE, HandlerEvent);
            anim.AddDBEventListener(EventObject.FADE_OUT, HandlerEvent);
            anim.AddDBEventListener(EventObject.FADE_OUT_COMPLETE, HandlerEvent);
            anim.AddDBEventListener(EventObject.FRAME_EVENT, HandlerEvent);
            anim.AddDBEventListener(EventObject.SOUND_EVENT, HandlerEvent);
        }
    }

    void OnDestroy()
    {
        if (anim != null)
        {
            anim.RemoveDBEventListener(EventObject.START, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.LOOP_COMPLETE, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.COMPLETE, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.FADE_IN, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.FADE_IN_COMPLETE, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.FADE_OUT, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.FADE_OUT_COMPLETE, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.FRAME_EVENT, HandlerEvent);
            anim.RemoveDBEventListener(EventObject.SOUND_EVENT, HandlerEvent);
        }
    }

    public void SetSlot(string slotName, int idx)
    {
        //没有anim的情况，这个什么都不做
        if (anim == null) return;

        var slot = anim.armature.GetSlot(slotName);
        if (slot == null)
        {
            Debug.LogError("找不到slot: " + slotName);
            return;
        }
        // Switches which display the slot shows. A missing slot logs an error and leaves the
        // display unchanged.
        slot.displayIndex = idx;
    }

    public virtual void Update()
    {

    }

    //播放动作
    public void PlayAnim(string animName, float timeScale = 1f, int playTimes = -1, float fadeTime = 0.2f)
    {
        // Repeating the current name only updates timeScale, so this can be called every frame
        // without restarting the animation.
        if (gameObject == null || anim == null) return;

        if (_prevAnim1 != animName)
        {
            _prevAnim1 = animName;
            // Clearing the base name forces the next two-layer call to fade its base animation in
            // again.
            _prevAnim2 = null;
            prevState0 = anim.animation.FadeIn(animName, fadeTime, playTimes, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (prevState0 != null)
        {
            prevState0.timeScale = timeScale;
        }

        // Fades out and drops any overlay, so only the base animation keeps playing.
        if (prevState1 != null)
        {
            prevState1.FadeOut(fadeTime, true);
            prevState1 = null;
        }
    }

    public void PlayAnim(string animName1, string animName2, string markName, float fadeTime = 0.2f, float timeScale1 = 1f, float timeScale2 = 1f)
    {
        if (anim == null) return;
        // Nothing is touched when the overlay, base and mask all match the last call.
        if (_prevAnim1 != animName1 || _prevAnim2 != animName2 || _markName != markName)
        {
            var states = anim.animation.GetStates();
            // With more than one active state, the first listed state is faded out quickly before
            // the new layers are set up.
            if (states.Count > 1)
            {
                states[0].FadeOut(0.1f, true);
            }

            if (_prevAnim1 != animName1)
            {
                prevState1 = anim.animation.FadeIn(animName1, fadeTime, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
                prevState1.timeScale = timeScale1;
                prevState1.layer = 1;
                prevState1.AddBoneMask(markName, true);
            }
            else
            {
                // Same overlay but a different base or mask: the overlay is restarted with the new
                // mask but resumes at its old time. The time is 0 if there was no overlay.
                var t = prevState1 != null ? prevState1.currentTime : 0;
                prevState1 = anim.animation.Play(animName1, 1);
                prevState1.timeScale = timeScale1;
                prevState1.layer = 1;
                prevState1.AddBoneMask(markName, true);
                prevState1.currentTime = t;
            }

            if (_prevAnim2 != animName2)
            {
                prevState0 = anim.animation.FadeIn(animName2, fadeTime, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
                prevState0.timeScale = timeScale2;
            }
            else
            {
                // The base animation is unchanged, so it is replayed from its current time,
                // keeping its progress while the overlay changes.
                var t = prevState0.currentTime;
                prevState0 = anim.animation.Play(animName2, -1);
                prevState0.currentTime = t;
                prevState0.timeScale = timeScale2;
            }

            _markName = markName;
            _prevAnim1 = animName1;
            _prevAnim2 = animName2;
        }
    }

    public virtual void SyncZ()
    {
        var pos = transform.localPosition;
        pos.z = pos.y;
        transform.localPosition = pos;
        // Scale is (3 - y) * 0.1 + 0.7: y 0 gives 1.0, y 3 gives 0.7 and y -3 gives 1.3.
        var depthScale = (3 - pos.y) * 0.3f / 3f + 0.7f;
        transform.localScale = Vector3.one * depthScale;
    }

    protected virtual void HandlerEvent(string type, DragonBones.EventObject eventObject)
    {
        switch (type)
        {
            case EventObject.SOUND_EVENT:
                string title = null;
                if (GBattle.instance != null && GBattle.instance._bgIdx >= 0)
                {
                    title = titles[GBattle.instance._bgIdx];
                }
                string soundId = null;
                if (title != null) 
                {
                    // The key is title, underscore, event name. For example, with _bgIdx 2 and
                    // event Hit the key is "火山_Hit".
                    MainData.allSeeds.soundDict.dict.TryGetValue(title + "_" + eventObject.name, out soundId);
                }
                if (soundId == null) 
                {
                    // Falls back to the first title's prefix when there is no background or no
                    // entry for it.
                    MainData.allSeeds.soundDict.dict.TryGetValue("森林_" + eventObject.name, out soundId);
                }

                if (soundId != null)
                {
                    GAudio.PlaySoundByName(soundId, this.transform.position, 1);
                }
                break;
        }
    }
}
