/*
 * Plays a scripted dialogue from a CSV of voice lines, switching the teacher, Alan and Mia
 * armatures per line and raising OnStoryEnd at the end. Start subscribes Skip to the bottom text's
 * next button and loads the lines, so StartStory must come after Start. Each StartDialogue pass
 * pops one line and one direction flag, plays the voice with its text, waits its length plus 0.5s
 * and calls Skip. Skip stops the pending wait and either starts the next pass or finishes, so
 * tapping next cuts a line short. SkipAll jumps straight to the finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public class Level3Story : MonoBehaviour
{
    public BottomText bottomText;
    public TextAsset dialogueCsv;
    public Sprite[] headIcons;
    private int _totalDialogueCount;
    public Armature teacherArmature;
    public Armature alanArmature;
    public Armature miaArmature;
    public GameObject rubbishes;
    public event Action OnStoryEnd;
    private List<SoundTimeLinePlayer.TimeLineData> _datas;
    /// <summary>
    /// Per-line direction flags passed with each voice, consumed in step with _datas.
    /// </summary>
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
        _direction = new[] {false, false, true, false, true, false, true, false, true, false}.ToList();
    }

   
    private IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
       
        var data = _datas[0];
        _datas.RemoveAt(0);
        CheckRoleAnimation(data);

        var dir = _direction[0];
        _direction.RemoveAt(0);

        // True when the line just taken is the next to last: the text hides, the lab voice plays
        // after 6s, and the line itself starts only 13.5s later.
        if (_datas.Count == 1)
        {
            bottomText.HideTextDelay(0.5f);
            yield return new WaitForSeconds(6f);
            AudioManager.Instance.PlaySoundEffect("Vo/lab");
            yield return new WaitForSeconds(7.5f);
        }

        var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
        yield return new WaitForSeconds(time + 0.5f);
        Skip();
    }

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {        
        // Computed after the line was removed, so it is 1-based: with 11 lines, the first pass
        // sees 10 left and gets index 1.
        var index = _totalDialogueCount - _datas.Count;
        Debug.Log("index: " + index);
        
        if (index < 5)
        {
            teacherArmature.PlayAnimationByIndex(index);
        }
        else if (index == 5)
        {
            teacherArmature.animator.speed = 0;
            teacherArmature.gameObject.SetActive(false);
            alanArmature.gameObject.SetActive(true);
            alanArmature.PlayAnimationByIndex(0);
        }
        else if (index == 6)
        {
            alanArmature.gameObject.SetActive(false);
            teacherArmature.animator.speed = 1;
            teacherArmature.gameObject.SetActive(true);
            teacherArmature.PlayAnimationByIndex(5);
        }
        else if (index == 7)
        {
            teacherArmature.gameObject.SetActive(false);
            alanArmature.gameObject.SetActive(true);
            alanArmature.PlayAnimationByIndex(1);
        }
        else if (index == 8)
        {
            teacherArmature.gameObject.SetActive(true);
            alanArmature.gameObject.SetActive(false);
            teacherArmature.PlayAnimationByIndex(6);
        }
        else if (index == 9)
        {
            teacherArmature.gameObject.SetActive(false);
            miaArmature.gameObject.SetActive(true);
            miaArmature.PlayAnimationByIndex(2);
        }
        else if (index == 10)
        {
            miaArmature.PlayAnimationByIndex(3);
        }
        
        // timeLine picks the speaker icon 1-based, e.g. 2 selects headIcons[1]; values out of
        // range keep the current icon.
        var iconIndex = (int) data.timeLine - 1;
        if (iconIndex >= 0 && iconIndex < headIcons.Length)
        {
            bottomText.headIcon.sprite = headIcons[iconIndex];
        }
    }

    public void Skip()
    {
        // Also cancels the running StartDialogue, so a tap during a line's wait moves on at once.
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
        OnFinish();
    }

    private void OnFinish()
    {
        bottomText.OnNextClick -= Skip;
        // Teacher and Alan are destroyed and only Mia stays, left on animation 5 as the final
        // pose.
        Destroy(alanArmature.gameObject);
        Destroy(teacherArmature.gameObject);
        alanArmature = null;
        teacherArmature = null;
        
        miaArmature.gameObject.SetActive(true);
        miaArmature.PlayAnimationByIndex(5);
        
        // The skip button is looked up by name and hidden only if it is found.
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
