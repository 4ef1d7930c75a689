/*
 * Shows a dialogue line with its speaker portrait, hides itself now or after a delay, and passes a
 * next press on to OnNextClick listeners. ShowText reactivates the bar every time, so a line shown
 * after a hide appears again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BottomText : MonoBehaviour
{
    public Image headIcon;
    public Text text;
    public event Action OnNextClick;

    public void ShowText(string content, bool dir)
    {
        gameObject.SetActive(true);
        text.text = content;
        // dir mirrors the portrait, for a speaker on the other side.
        headIcon.transform.localScale = new Vector3(dir ? -1 : 1, 1, 1);
    }

    public void HideText()
    {
        gameObject.SetActive(false);
    }

    public void HideTextDelay(float seconds)
    {
        StartCoroutine(HideAfter(seconds));
    }

    IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        HideText();
    }

    public void ClickNext()
    {
        OnNextClick?.Invoke();
    }
}
