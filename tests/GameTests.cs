/*
 * Runs the scene builders and checks what the cleanup UI, the boom experiment, the two stories and
 * the CSV reader leave after set numbers of frames. Each test builds its scene afresh through
 * Scenes, which replaces the previous root. Because that root, the Instance fields and the
 * messenger are static, the assembly turns off parallel runs. Output is checked by redirecting
 * Console, which also receives Debug.Log.
 */
using System;
using System.IO;
using System.Linq;
using BaseTrack;
using BaseTrack.Touch;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Each bar reads as parent name, own active flag and anchored position, for example
    /// UI:False(-90, 0).
    /// </summary>
    static string State(params RectTransform[] bars) =>
        string.Join(" ", bars.Select(b => $"{b.parent.gameObject.name}:{b.gameObject.activeSelf}{b.anchoredPosition}"));

    static StringWriter Log()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        return log;
    }

    [Fact]
    public void ShowUI_ThenHideFirstBar()
    {
        var ui = Scenes.Cleanup();
        // Right after Open's frame all three read inactive at their built offsets, even though
        // FragranceIcons was built active.
        Assert.Equal("UI:False(-90, 0) UI:False(-120, 0) UI:False(0, 0)", State(ui.firstBar, ui.secondBar, ui.FragranceIcons));
        ui.StartCoroutine(ui.ShowUI());
        PlayerLoop.Run(3);
        Assert.Equal("UI:True(85, 0)", State(ui.firstBar));
        Assert.All(ui.firstBar.GetComponentsInChildren<BaseTool>(), t => Assert.Equal(0, ((RectTransform)t.transform).anchoredPosition.x));
        Assert.Equal("UI:True(-100, -60) UI:True(0, -60) UI:True(100, -170)", State(ui.btnStore, ui.btnHome, ui.btnMoregame));
        Assert.Null(GameObject.Find("BlockLayer2"));

        ui.HideFirstBar();
        PlayerLoop.Run(0.5f);
        Assert.Equal("UI:False(-90, 0)", State(ui.firstBar));
    }

    [Fact]
    public void ShowSecondBar_ParksThePreviousBar_ThenHideSecondBar()
    {
        var ui = Scenes.Cleanup();
        var decoras = (RectTransform)new GameObject("Decoras").transform;
        decoras.sizeDelta = new Vector2(80, 500);
        ui.ShowSecondBar(ui.FragranceIcons);
        PlayerLoop.Run(2.5f);
        ui.ShowSecondBar(decoras);
        PlayerLoop.Run(2.5f);
        Assert.Equal("UI:True(85, 0) Content:True(0, 0) UI:False(2000, 2000) UI:False(-90, 0)",
            State(ui.secondBar, decoras, ui.FragranceIcons, ui.firstBar));
        // Content takes its height from decoras, 500 rather than the 300 of the fragrance icons.
        Assert.Equal(500, ((RectTransform)decoras.parent).sizeDelta.y);
        Assert.Null(GameObject.Find("BlockLayer2"));

        // Output is captured only around the hide, so OnChangeFragranceDone must come from
        // HideSecondBar.
        var log = Log();
        ui.HideSecondBar();
        PlayerLoop.Run(1.5f);
        Assert.Equal("UI:False(-120, 0) UI:True(85, 0)", State(ui.secondBar, ui.firstBar));
        Assert.Contains("OnChangeFragranceDone", log.ToString());
    }

    [Fact]
    public void HandTip_LoopsUntilHidden()
    {
        var ui = Scenes.Cleanup();
        ui.ShowHandTip(Vector3.zero, new Vector3(100, 0, 0), 1);
        PlayerLoop.Run(0.7f);
        // At 0.7 s, which is 21 frames, the hand is strictly between start and end; a second later
        // it reads exactly the start x again.
        Assert.InRange(ui.handTip.position.x, 1, 99);
        PlayerLoop.Run(1);
        Assert.Equal(0, ui.handTip.position.x);
        ui.HideHandTip();
        PlayerLoop.Run(1);
        Assert.Equal("False 0", $"{ui.handTip.gameObject.activeSelf} {ui.handTip.position.x}");
    }

    [Fact]
    public void UnlockToolsAndDecoras()
    {
        var ui = Scenes.Cleanup();
        ui.UnlockToolsAndDecoras();
        Assert.Equal(3, ui.FragranceIcons.GetComponentsInChildren<ToolIconButton>(true).Count(b => !b.lockIcon.activeSelf));
    }

    [Fact]
    public void UnlockLevels_OnlyFullLevel()
    {
        var ui = Scenes.Cleanup();
        ui.UnlockLevels();
        var tools = ui.firstBar.GetComponentsInChildren<BaseTool>(true);
        // All six tools must match the rule: Full_Level tools, which are 4 to 6, are unlocked, and
        // the others stay locked.
        Assert.Equal(6, tools.Count(t => t.lockIcon.activeSelf == (t.iapShopType != IapPopUp.IapShopType.Full_Level)));
    }

    [Fact]
    public void ShowProgressPopup()
    {
        var ui = Scenes.Cleanup();
        ui.ShowProgressPopup(ui.transform.Find("BtnProgress"));
        var popUp = GameObject.Find("MakeupChecklistPopup").transform;
        // The popup starts at BtnProgress's world x of 300. 0.5 s is 15 frames, which is past the
        // 0.3 s tween, so the popup then rests at the origin.
        Assert.Equal(300, popUp.position.x);
        PlayerLoop.Run(0.5f);
        Assert.NotNull(popUp.GetComponentInChildren<CheckListPopup>());
        Assert.Equal(Vector3.zero, popUp.position);
    }

    [Fact]
    public void ExperimentBoom()
    {
        var boom = Scenes.Boom();
        var target = boom.target;
        PlayerLoop.Run(0.5f);
        // Without includeInactive only active objects count. At first that is just the
        // experiment's own transform; once the target is on, it is 1 plus the three pieces.
        Assert.Single(boom.GetComponentsInChildren<Transform>());
        target.SetActive(true);
        PlayerLoop.Run(0);
        Assert.Equal(4, boom.GetComponentsInChildren<Transform>().Length);
        Assert.Null(boom.target);
    }

    [Fact]
    public void Level3_PlayedWithNext()
    {
        var log = Log();
        var story = Scenes.Level3(null);
        story.OnStoryEnd += () => Console.Write("story end");
        var armatures = new[] { story.teacherArmature, story.alanArmature, story.miaArmature };
        string seen = "";
        story.StartStory();
        for (int line = 1; line <= 10; line++)
        {
            PlayerLoop.Run(line == 9 ? 14 : 0.5f);
            seen += story.bottomText.headIcon.sprite.name + " " + armatures.Single(a => a.gameObject.activeSelf).animator.state + ",";
            story.bottomText.ClickNext();
        }
        story.bottomText.ClickNext();
        Assert.Equal("Teacher greet,Teacher explain,Teacher point,Teacher ask,Alan answer,Teacher thank,Alan ask,Teacher show,Mia look,Mia cheer,", seen);
        string text = log.ToString();
        Assert.InRange(text.IndexOf("Vo/lab"), text.IndexOf("Vo/level3_8"), text.IndexOf("Vo/level3_9"));
        Assert.EndsWith("story end", text);
        // Object's implicit bool is false only for null or destroyed objects, so both the teacher
        // and Alan must be gone.
        Assert.False(armatures[0] || armatures[1]);
    }

    [Fact]
    public void Level3_NextLineWithoutClick_SkipAll()
    {
        var story = Scenes.Level3(null);
        bool ended = false;
        story.OnStoryEnd += () => ended = true;
        story.StartStory();
        PlayerLoop.Run(2.5f);
        Assert.Equal("explain", story.teacherArmature.animator.state);
        var voice = AudioHelper.Instance.GetComponentInChildren<AudioSource>();
        story.SkipAll();
        // GameObject.Find sees only active objects, so a hidden skip button converts to false
        // here.
        Assert.False(voice.isPlaying || story.bottomText.gameObject.activeSelf || GameObject.Find("SkipBtn"));
        Assert.True(ended);
    }

    [Fact]
    public void Level4_AnimationALine_SkipAllEndsOnTheLast()
    {
        var story = Scenes.Level4(null);
        story.OnStoryEnd += () => Console.Write("story end");
        var log = Log();
        story.StartStory();
        PlayerLoop.Run(0.5f);
        story.bottomText.ClickNext();
        PlayerLoop.Run(0.5f);
        story.SkipAll();
        // Newlines are removed so that the pattern can span the whole log.
        Assert.Matches("goggles.*pour.*drop.*story end", log.ToString().Replace("\n", ""));
    }

    [Fact]
    public void Level4_PlaysToTheEndWithoutClick_EndsOnce()
    {
        var story = Scenes.Level4(null);
        int ends = 0;
        story.OnStoryEnd += () => ends++;
        story.StartStory();
        PlayerLoop.Run(8);
        story.bottomText.ClickNext();
        // 8 s is 240 frames. The extra next press after the end must not raise OnStoryEnd again.
        Assert.Equal(1, ends);
    }

    [Fact]
    public void Dialogue_ReadAfterTheHeader_PortraitKeptOutsideTheTimeLines()
    {
        var data = SoundTimeLinePlayer.Instance.ReadVoiceData("timeLine,filePath,text\r\n2.5,Vo/a,Hi, you.\r\n\r\n").Single();
        Assert.Equal("2.5 Vo/a Hi, you.", $"{data.timeLine} {data.filePath} {data.text}");
        string csv = Path.GetTempFileName();
        File.WriteAllText(csv, "timeLine,filePath,text\n0,Vo/level4_1,a\n");
        // The absolute temp path passes through Path.Combine unchanged, so this one-line file is
        // the one read.
        var story = Scenes.Level4(csv);
        story.StartStory();
        PlayerLoop.Run(0.5f);
        Assert.Null(story.bottomText.headIcon.sprite);
    }
}
