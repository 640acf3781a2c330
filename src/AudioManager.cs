/*
 * A persistent singleton that owns the FMOD game music and keeps a list of created event instances
 * so StopAll can stop them together. Start starts the music, and Update drives one music parameter
 * from the number of active pooled objects each frame. Pause and resume are sent to FMOD as
 * one-frame pulses on named parameters. Other scripts play positioned one-shots through the static
 * instance. Start depends on FMODEvents.instance already being assigned in its own Awake.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private List<FMOD.Studio.EventInstance> eventInstances = new List<FMOD.Studio.EventInstance>();
    private FMOD.Studio.EventInstance menuMusic;
    private FMOD.Studio.EventInstance gameMusic;
    private FMOD.Studio.EventInstance danceMusic;

    private FMOD.Studio.PLAYBACK_STATE menuMusicPS;

    private FMOD.Studio.PLAYBACK_STATE gameMusicPS;

    private FMOD.Studio.PLAYBACK_STATE danceMusicPS;

    public static AudioManager instance { get; private set; }

    float timeCreated;

    private void Awake()
    {
    

        gameObject.name = "AudioManager " + timeCreated;
        // The first AudioManager to wake becomes the instance and survives scene loads, and any
        // later copy destroys its own object at once.
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // CreateEventInstance already records the new instance in eventInstances, so StopAll can
        // reach the music.
        gameMusic = instance.CreateEventInstance(FMODEvents.instance.GameMusic);
        eventInstances.Add(gameMusic);
        gameMusic.setVolume(0.5f);
        gameMusic.start();
        // After a 0.05 second wait, this sends a short Menu Pause pulse at start.
        StartCoroutine(extraDelayPause());
    }

    // Update is called once per frame
    void Update()
    {
        // This counts every active object across all ObjectPool containers, bubbles included.
        float x = 0;

        ObjectPool.Instance.PoolContainers.ForEach(container =>
        {
            container.objects.ForEach(obj =>
            {
                if (obj.activeSelf == true) x++;
            });
        });

        // Maps 0–40 active objects onto 0–6 without a clamp; for example, 20 active gives 3, and
        // 60 active gives 9.
        x = x.Map(0, 40, 0, 6);
        gameMusic.setParameterByName("Amount of Bubbles on Screen", x);

        gameMusic.getParameterByName("Amount of Bubbles on Screen", out float value).ToString();
    }

    public void StopAll()
    {
        foreach (FMOD.Studio.EventInstance instance in eventInstances)
        {
            instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    public void PlayOneShot(FMODUnity.EventReference sound, Vector3 worldPos)
    {
        FMODUnity.RuntimeManager.PlayOneShot(sound, worldPos);
    }
    public void PlayOneShotWithVolume(FMODUnity.EventReference sound, Vector3 position, Transform trans, Rigidbody rb, float volume)
    {
        // The instance follows the given transform and rigidbody. Calling release right after
        // start lets FMOD free it once playback ends, so no handle is kept.
        FMOD.Studio.EventInstance Sound = FMODUnity.RuntimeManager.CreateInstance(sound);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(Sound, trans, rb);
        Sound.set3DAttributes(position.To3DAttributes());
        Sound.setVolume(volume);
        Sound.start();
        Sound.release();
    }
    
    public FMOD.Studio.EventInstance CreateEventInstance(FMODUnity.EventReference eventReference)
    {
        FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(eventReference);
        eventInstances.Add(instance);
        return instance;
    }

    public void GameMusicPause(bool pause)
    {
        StartCoroutine(pauseMusic(pause));
      
    }

    /// <summary>
    /// Sets the chosen parameter to 1 and then back to 0 after the frame ends, so FMOD sees a
    /// one-frame pulse instead of a lasting value.
    /// </summary>
    IEnumerator pauseMusic(bool pause)
    {
        gameMusic.setParameterByName(pause ? "Menu Pause" : "Game Resume", 1);
        yield return new WaitForEndOfFrame();
        gameMusic.setParameterByName(pause ? "Menu Pause" : "Game Resume", 0);
    }

    IEnumerator extraDelayPause()
    {
        yield return new WaitForSeconds(0.05f);
        gameMusic.setParameterByName("Menu Pause", 1);
        // The Menu Pause parameter stays at 1 for two end-of-frame waits before it is reset.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        gameMusic.setParameterByName("Menu Pause", 0);
    }
}
