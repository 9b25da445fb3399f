/*
 * Plays one-shot sound effects through a single AudioSource that survives scene loads.
 */
using UnityEngine;
using ThreadUnity;

public class SfxPlayer : MonoBehaviour
{
    private static SfxPlayer instance;

    public static SfxPlayer Instance
    {
        get
        {
            // Instantiating the AudioPlayer prefab runs its SfxPlayer Awake, which sets instance
            // before this getter returns; the prefab must carry an SfxPlayer and an AudioSource.
            if (instance == null)
            {
                GameObject.Instantiate(PrefabList.Load("AudioPlayer"));
            }

            return instance;
        }
    }

    private AudioSource audioSource;

    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
        this.audioSource = GetComponent<AudioSource>();
    }

    public void PlaySfx(AudioClip audioClip)
    {
        ThreadsManager.ExecInMainThread(() =>
        {
            audioSource.PlayOneShot(audioClip);
        }, true, false);
    }
}
