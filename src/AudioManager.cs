/*
 * Plays sound effects as one-shots on a single source after an optional delay run as a coroutine,
 * so even a zero delay plays on a later frame.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    AudioSource m_Source;

    void Awake()
    {
        Instance = this;
        m_Source = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        StartCoroutine(PlayDelayed(Resources.Load<AudioClip>(path), volume, delay));
    }

    IEnumerator PlayDelayed(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_Source.PlayOneShot(clip, volume);
    }
}
