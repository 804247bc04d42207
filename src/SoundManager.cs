/*
 * Holds the game's audio clips and exposes itself through self once awake, starting the background
 * clip at that point. Effect, voice and background requests write the clip's name, or "none" for
 * null, to the debug log.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager self;

    public AudioClip bg_miracal;
    public AudioClip start, exit, shop, upgrade, level, recieve, revive, ef_revive, ef_dead;
    public AudioClip[] ef_switch;
    public AudioClip[] ef_Pet;
    AudioClip bgClip;

    void Awake()
    {
        self = this;
        SetPlayBgAC(bg_miracal);
    }

    public void SetEffectAC(AudioClip clip)
    {
        Debug.Log("[sound] effect " + Name(clip));
    }

    public void SetPlaySpeakAC(AudioClip clip)
    {
        Debug.Log("[sound] speak " + Name(clip));
    }

    public void SetPlayBgAC(AudioClip clip)
    {
        // The clip is kept so later pause and resume calls name it.
        bgClip = clip;
        PlayBgAudioClip();
    }

    // false pauses the background music, true resumes it.
    public void SetPlayBgAC(bool play)
    {
        Debug.Log("[sound] bg " + (play ? "resume " : "pause ") + Name(bgClip));
    }

    public void PlayBgAudioClip()
    {
        Debug.Log("[sound] bg play " + Name(bgClip));
    }

    static string Name(AudioClip clip)
    {
        return clip != null ? clip.name : "none";
    }
}
