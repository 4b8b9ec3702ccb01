// Stand-in for the Unity engine: plain physics, camera, audio and the serialization attributes.
using System;

namespace UnityEngine
{
    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;

        // An acceleration changes the velocity at this step; the engine then moves the body.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force * Time.deltaTime;
    }

    /// <summary>Every collider is a sphere round its object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Camera : Component
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>The stand-in's speaker prints the clip's name when it plays.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume;
        public float pitch;
        public bool loop;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Console.WriteLine("  ♪ " + clip.name);
        }

        public void Stop() => playing = false;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.Audio
{
    // Unity keeps its mixer types here; no script uses one, the namespace only has to exist.
    internal class AudioMixer { }
}
