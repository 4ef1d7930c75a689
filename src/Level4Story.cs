/*
 * Runs a single-character dialogue from a voice CSV. Start hooks Skip to the next button and loads
 * the lines, and StartStory then begins the first pass. Each pass pops one line and one direction
 * flag, plays it, waits its length plus 0.5s and calls Skip, which either starts the next pass or
 * finishes and raises OnStoryEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public class Level4Story : MonoBehaviour
{
    public BottomText bottomText;

    public TextAsset dialogueCsv;

    public Sprite[] headIcons;

    private int _totalDialogueCount;

    public Armature mainArmature;

    public event Action OnStoryEnd;

    private List<SoundTimeLinePlayer.TimeLineData> _datas;

    private List<bool> _direction;

    void Start()
    {
        bottomText.OnNextClick += Skip;
        ReadData();
    }

    public void StartStory()
    {
        StartAnimation();
    }

    private void StartAnimation()
    {
        StartCoroutine(StartDialogue());        
    }

    private void ReadData()
    {
        _datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
        _totalDialogueCount = _datas.Count;
        _direction = new[] { false, true, false, false, true, false, true, false, true, false }.ToList();
    }

    private IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        var data = _datas[0];
        _datas.RemoveAt(0);
        CheckRoleAnimation(data);

        var dir = _direction[0];
        _direction.RemoveAt(0);

        var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
        yield return new WaitForSeconds(time + 0.5f);
        Skip();
    }

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        
        var index = _totalDialogueCount - _datas.Count;
        Debug.Log("index: " + index);
        
        if (index == 1)
        {
            mainArmature.PlayAnimationByIndex(0);
        }
        else if (index == 2)
        {
            mainArmature.PlayAnimationByIndex(1);
        }
        else if (index == 3)
        {
            mainArmature.PlayAnimationByIndex(2);
        }
        
        // Speaker icon from timeLine, 1-based; out-of-range values keep the current icon.
        var iconIndex = (int) data.timeLine - 1;
        if (iconIndex >= 0 && iconIndex < headIcons.Length)
        {
            bottomText.headIcon.sprite = headIcons[iconIndex];
        }
    }

    public void Skip()
    {
        // Cancels the pending wait so a tap on next moves on immediately.
        StopAllCoroutines();

        if (_datas.Count == 0)
        {
            OnFinish();
        }
        else
        {
            StartCoroutine(StartDialogue());
        }
    }

    public void SkipAll()
    {
        StopAllCoroutines();
        bottomText.HideText();
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");
        // Puts the armature on animation 2, the one the third line would have reached, before
        // finishing.
        mainArmature.PlayAnimationByIndex(2);
        OnFinish();
    }

    private void OnFinish()
    {
        // Unsubscribes so later taps on next no longer call Skip; the skip button is hidden only
        // if it is found by name.
        bottomText.OnNextClick -= Skip;
        var btn = GameObject.Find("SkipBtn");
        if (btn != null)
        {
            btn.SetActive(false);
        }

        OnStoryEnd.Invoke();
    }

    IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }
}
