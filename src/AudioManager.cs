/*
 * Plays and stops named sounds through one AudioSource per Sound entry. Awake creates each source
 * and configures it from that entry's clip, volume, pitch and loop settings. Awake also publishes
 * the instance through the static GetInstance and keeps it across scene loads, so Play and Stop
 * can look sounds up by name from any later scene.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager GetInstance
    {
        get { return myInstance; }
        set { myInstance = value; }
    }

    private static AudioManager myInstance;

    public Sound[] sounds;

    private void Awake()
    {
        myInstance = this;
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            
            s.source.volume = s.volumn;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
        DontDestroyOnLoad(this);
    }

    public void Play(string name, bool instance = true)
    {
        Sound s = Array.Find(sounds, sound => { return sound.name == name; });
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        // With instance true, a sound that is already playing keeps running instead of restarting.
        if (instance)
        {
            if (s.source.isPlaying == false)
            {
                s.source.Play();
            }
        }
        else
        {
            s.source.Play();
        }
    }

    public void Stop(string name, bool instance = true)
    {
        Sound s = Array.Find(sounds, sound => { return sound.name == name; });
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.Stop();
    }
}
