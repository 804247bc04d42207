using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager self;

    public AudioClip bg_miracal;
    public AudioClip start, exit, shop, upgrade, level, recieve, revive, ef_revive, ef_dead;
    public AudioClip[] ef_switch;
    public AudioClip[] ef_Pet;

    [NonSerialized] public AudioClip lastEffect, lastSpeak, bgClip;
    [NonSerialized] public bool bgPlaying;

    void Awake()
    {
        self = this;
        SetPlayBgAC(bg_miracal);
    }

    public void SetEffectAC(AudioClip clip)
    {
        lastEffect = clip;
        Debug.Log("[sound] effect " + Name(clip));
    }

    public void SetPlaySpeakAC(AudioClip clip)
    {
        lastSpeak = clip;
        Debug.Log("[sound] speak " + Name(clip));
    }

    public void SetPlayBgAC(AudioClip clip)
    {
        bgClip = clip;
        PlayBgAudioClip();
    }

    // false pauses the background music, true resumes it.
    public void SetPlayBgAC(bool play)
    {
        bgPlaying = play;
        Debug.Log("[sound] bg " + (play ? "resume " : "pause ") + Name(bgClip));
    }

    public void PlayBgAudioClip()
    {
        bgPlaying = true;
        Debug.Log("[sound] bg play " + Name(bgClip));
    }

    static string Name(AudioClip clip)
    {
        return clip != null ? clip.name : "none";
    }
}
