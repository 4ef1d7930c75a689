/*
 * Drives the animated side menus of a cleanup scene: ShowUI slides the first bar and its items in
 * and drops the top buttons, ShowSecondBar swaps the first bar for a second bar that hosts one
 * panel at a time, and HideSecondBar reverses that swap. Each swap shows the block layer at its
 * start and removes it in a tween's completion callback. Most slides call DOKill on the bar first
 * so an earlier tween stops moving it. A looping hand tip can be shown or hidden on its own, and
 * two unlock helpers update icons and level tools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BaseTrack;
using UnityEngine.UI;
using BaseTrack.Touch;

public class CleanupUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;

    public RectTransform firstBar;
    public RectTransform secondBar;
    
    /// <summary>
    /// Content holder inside the second bar's scroll view, found once in Awake; it is kept to at
    /// most one panel, since ShowSecondBar clears child 0 before parenting a new one.
    /// </summary>
    RectTransform m_SecondContent;    
    public RectTransform FragranceIcons;
    public RectTransform handTip;
    /// <summary>
    /// The current looping hand-tip sequence; it is killed before a new one is built so an old loop
    /// does not keep moving the hand.
    /// </summary>
    Sequence m_HandTipQue;


    /// <summary>
    /// Both bars and the fragrance icons start hidden; ShowUI and ShowSecondBar activate them
    /// later.
    /// </summary>
    void Awake()
    {
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
        FragranceIcons.gameObject.SetActive(false);
    }

 

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(FragranceIcons);
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            // Passing true also unlocks icons whose objects are currently inactive.
            foreach (ToolIconButton btn in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                btn.Unlock(false);
            }
        }
    }

    public void UnlockLevels()
    {
        foreach (BaseTool btn in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            // Only tools tied to the full-level purchase are unlocked; tools of other shop types
            // stay locked.
            if (btn.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                btn.Unlock();
            }
        }
    }

    public void HideHandTip()
    {
        // Stops the loop so it no longer moves or fades the hidden hand.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Resets alpha to full in case a previous loop was killed partway through its fade-out.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moves the hand to the end of its parent's children so it draws over its siblings.
        handTip.transform.SetAsLastSibling();
        // One cycle fades in for 0.2s, moves for the given duration, fades out for 0.2s and pauses
        // 0.2s, so during = 1 gives a 1.6s cycle; -1 with Restart loops forever, sending the hand
        // back to startPos each time.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI(float delay = 0)
    {   
        yield return new WaitForSeconds(delay);
        BlockLayer.Show("BlockLayer2");       
        firstBar.gameObject.SetActive(true);

        // init content
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 rPos = child.anchoredPosition;
            rPos.x -= 200;
            child.anchoredPosition = rPos;
        }  

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Waits for the bar to reach x = 85 before the items start moving.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);

        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;            
            // Items start 0.1s apart, each with its own click sound.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }

        // Removed before the top buttons drop, so that part plays without the block layer.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Store, home and more-games buttons drop in 0.1s apart; the second sound's last argument
        // matches the final delay.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
    }

    public void HideFirstBar()
    {
        // Kills any running slide so it does not fight this slide-out, which deactivates the bar
        // once it reaches x = -90.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowSecondBar(RectTransform bar)
    {
        Debug.Log("ShowSecondBar");
        BlockLayer.Show("BlockLayer2");
        // Parks the previous panel so the content holds only the new one.
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        // Timeline: the first bar leaves from 0.4s to 0.8s, the second bar enters from 1s to 1.4s,
        // then the panel drops from 1.4s to 2.15s; each sound's last argument matches its tween's
        // delay.
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);

        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The panel starts half its height above its resting spot, e.g. height 600 starts at y =
        // 300 and slides down to 0; the content is sized to the panel height and scrolled back to
        // the top.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // The block layer goes away when the second bar lands, before the panel finishes
            // dropping.
            BlockLayer.Remove();
        });

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        // The second bar leaves from 0.4s to 0.8s, then the first bar returns from 0.9s to 1.3s;
        // only after that is the block removed and the game view told the fragrance change is
        // done.
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
            CleanupPageManager.Instance.gameViewController.OnChangeFragranceDone();
        });
    }

    void ClearSecondBarContent()
    {
        // Only child 0 is moved out: parented to this object, sent off to (2000, 2000) and
        // deactivated so it no longer shows in the scroll view.
        if (m_SecondContent.childCount > 0)
        {
            RectTransform child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void ShowProgressPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
    }
}
