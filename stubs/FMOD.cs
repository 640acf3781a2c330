// Stand-in for FMOD for Unity (FMODUnity, FMOD, FMOD.Studio), not FMOD: no audio device. It
// records what plays, each instance's volume, state and parameters, so a run can read them back.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    /// <summary>What the stand-in recorded of one instance.</summary>
    public class Playback
    {
        public string path;
        public float volume = 1;
        public bool released;
        public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        public ATTRIBUTES_3D attributes;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    /// <summary>A handle; the default one is invalid.</summary>
    public struct EventInstance
    {
        internal Playback playback;

        RESULT Do(System.Action<Playback> change)
        {
            if (playback == null) return RESULT.ERR_INVALID_HANDLE;
            change(playback);
            return RESULT.OK;
        }

        public RESULT setVolume(float volume) => Do(p => p.volume = volume);
        public RESULT start() => Do(p => p.state = PLAYBACK_STATE.PLAYING);
        public RESULT stop(STOP_MODE mode) => Do(p => p.state = PLAYBACK_STATE.STOPPED);
        /// <summary>
        /// Released instances keep a valid handle here and can still be started or changed, whereas
        /// FMOD destroys a released instance once it stops and its handle turns invalid.
        /// </summary>
        public RESULT release() => Do(p => p.released = true);
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Do(p => p.attributes = attributes);
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Do(p => p.parameters[name] = value);

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0;
            return playback != null && playback.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        /// <summary>Every instance and one-shot, in the order made.</summary>
        public static readonly List<FMOD.Studio.Playback> Events = new List<FMOD.Studio.Playback>();

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference)
        {
            var playback = new FMOD.Studio.Playback { path = eventReference.Path };
            Events.Add(playback);
            return new FMOD.Studio.EventInstance { playback = playback };
        }

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default)
        {
            var instance = CreateInstance(eventReference);
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
        }

        /// <summary>
        /// Sets the position once; FMOD's RuntimeManager keeps an attached instance following the
        /// transform every frame.
        /// </summary>
        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, Rigidbody rigidBody) =>
            instance.set3DAttributes(transform.position.To3DAttributes());
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 position) => new FMOD.ATTRIBUTES_3D { position = position };
    }
}
