/*
 * Plays one voice line at a time, shows its text on the bottom bar, and calls back once the clip's
 * length has passed. Awake publishes the instance. On EVENT_SKIP_TEXT it cancels the pending
 * callback and silences the voice.
 */
using System;
using System.Collections;
using UnityEngine;

public class AudioHelper : MonoBehaviour
{
    public static AudioHelper Instance;
    public BottomText bottomText;
    AudioSource m_Voice;

    void Awake()
    {
        Instance = this;
        m_Voice = gameObject.AddComponent<AudioSource>();
        Messenger.AddEventListener("EVENT_SKIP_TEXT", () =>
        {
            StopAllCoroutines();
            m_Voice.Stop();
        });
    }

    public float PlaySoundEffectWithText(string path, string text, bool dir, Action callback)
    {
        StopAllCoroutines();
        m_Voice.clip = Resources.Load<AudioClip>(path);
        m_Voice.Play();
        bottomText.ShowText(text, dir);
        StartCoroutine(CallAfter(m_Voice.clip.length, callback));
        return m_Voice.clip.length;
    }

    IEnumerator CallAfter(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }
}
