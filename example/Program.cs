/*
 * Builds small scene trees for a cleanup UI, a boom experiment and two dialogue stories, then
 * drives them frame by frame from the console. Scenes keeps the current root in s_Root. NewScene
 * replaces it with an inactive root, the builders attach nodes and components under it, and Open
 * switches it on and runs one frame. Main picks a scene from the first argument. Show presses an
 * action, runs its seconds and prints the tree, while Story watches the voice source to print each
 * line and press next or skip.
 */
using System;
using System.IO;
using System.Linq;
using BaseTrack;
using BaseTrack.Touch;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    static Transform s_Root;

    public static CleanupUIController Cleanup()
    {
        var ui = Add<CleanupUIController>("UI", NewScene("Cleanup"));
        ui.btnStore = Node("BtnStore", ui.transform, -100, 60);
        ui.btnHome = Node("BtnHome", ui.transform, 0, 60);
        ui.btnMoregame = Node("BtnMoregame", ui.transform, 100, 60);
        // BtnProgress gets a world position rather than an anchored one, so a popup shown from it
        // through BasePopUp.Show starts at (300, 200, 0).
        Node("BtnProgress", ui.transform).position = new Vector3(300, 200, 0);
        ui.firstBar = Node("FirstBar", ui.transform, -90);
        Node("Background", ui.firstBar);
        for (int i = 1; i <= 6; i++)
        {
            var tool = Add<BaseTool>("Tool" + i, ui.firstBar);
            // Tools 4 to 6 are Full_Level; tools 1 to 3 keep None, the first value of the enum.
            if (i > 3) tool.iapShopType = IapPopUp.IapShopType.Full_Level;
            tool.lockIcon = Node("Lock", tool.transform).gameObject;
        }
        ui.secondBar = Node("SecondBar", ui.transform, -120);
        // Each inner call returns the parent for the outer one, so the chain under the second bar
        // runs ScrollBar, then Viewport, then Content.
        Node("Content", Node("Viewport", Node("ScrollBar", ui.secondBar)));
        ui.FragranceIcons = Node("FragranceIcons", ui.transform);
        ui.FragranceIcons.sizeDelta = new Vector2(80, 300);
        for (int i = 1; i <= 3; i++)
        {
            var icon = Add<ToolIconButton>("Fragrance" + i, ui.FragranceIcons);
            icon.lockIcon = Node("Lock", icon.transform).gameObject;
        }
        ui.handTip = Node("HandTip", ui.transform, active: false);
        Add<Image>("Hand", ui.handTip);
        Add<AudioManager>("Audio", s_Root);
        Add<CleanupPageManager>("Page", s_Root).gameViewController = Add<CleanupGameViewController>("GameView", s_Root);
        return Open(ui);
    }

    public static ExperimentBoom Boom()
    {
        var boom = Add<ExperimentBoom>("Experiment", NewScene("Boom"));
        for (int i = 1; i <= 3; i++) Node("Piece" + i, boom.transform, active: false);
        boom.target = Node("Target", s_Root, active: false).gameObject;
        return Open(boom);
    }

    public static Level3Story Level3(string csvPath)
    {
        var story = Add<Level3Story>("Story", NewScene("Level3"));
        // A null path falls back to the level's default file, and the file's text reaches the
        // story through the out field.
        story.bottomText = Dialogue(csvPath ?? "Level3Dialogue.csv", out story.dialogueCsv);
        story.headIcons = Portraits("Teacher", "Alan", "Mia");
        // Only the teacher starts active. Each list is in the index order that
        // PlayAnimationByIndex reads.
        story.teacherArmature = NewArmature("Teacher", true, "idle", "greet", "explain", "point", "ask", "thank", "show");
        story.alanArmature = NewArmature("Alan", false, "answer", "ask");
        story.miaArmature = NewArmature("Mia", false, "idle", "walk", "look", "cheer", "wave", "happy");
        return Open(story);
    }

    public static Level4Story Level4(string csvPath)
    {
        var story = Add<Level4Story>("Story", NewScene("Level4"));
        story.bottomText = Dialogue(csvPath ?? "Level4Dialogue.csv", out story.dialogueCsv);
        story.headIcons = Portraits("Teacher");
        story.mainArmature = NewArmature("Teacher", true, "goggles", "pour", "drop");
        return Open(story);
    }

    static Transform NewScene(string name)
    {
        // The old root is destroyed first so its behaviours leave the frame loop. The new root is
        // built inactive so nothing under it wakes before Open.
        if (s_Root) GameObject.Destroy(s_Root.gameObject);
        return s_Root = Node(name, null, active: false);
    }

    static T Open<T>(T main)
    {
        // Run(0) still runs one frame, in which every behaviour under the root gets Awake and
        // Start before the caller uses it.
        s_Root.gameObject.SetActive(true);
        PlayerLoop.Run(0);
        return main;
    }

    static RectTransform Node(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var node = (RectTransform)new GameObject(name).transform;
        node.SetParent(parent);
        node.anchoredPosition = new Vector2(x, y);
        node.gameObject.SetActive(active);
        return node;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new() => Node(name, parent).gameObject.AddComponent<T>();

    static BottomText Dialogue(string csvPath, out TextAsset csv)
    {
        // Path.Combine returns csvPath as it is when the path is absolute, so a full path bypasses
        // the Resources folder next to the program.
        csv = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", csvPath)));
        Add<AudioManager>("Audio", s_Root);
        var bottomText = Add<BottomText>("BottomText", s_Root);
        bottomText.headIcon = Add<Image>("HeadIcon", bottomText.transform);
        bottomText.text = Add<Text>("Text", bottomText.transform);
        Add<AudioHelper>("Voice", s_Root).bottomText = bottomText;
        Node("SkipBtn", s_Root);
        return bottomText;
    }

    static Sprite[] Portraits(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    static Armature NewArmature(string name, bool active, params string[] animations)
    {
        var armature = Add<Armature>(name, s_Root);
        // Add returns an active object, so the wanted state is set afterwards; the Animator shares
        // the armature's object.
        armature.gameObject.SetActive(active);
        armature.animator = armature.gameObject.AddComponent<Animator>();
        armature.animations = animations;
        return armature;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        switch (args.FirstOrDefault())
        {
            case "cleanup": Cleanup(); break;
            case "boom": Boom(); break;
            case "level3": case "level4": Story(args); break;
            default: Console.WriteLine("usage: cleanup | boom | level3 [csv] [skipAfter] | level4 [csv] [skipAfter]"); break;
        }
    }

    static void Cleanup()
    {
        var ui = Scenes.Cleanup();
        // Each step's seconds are the time its action gets before the tree is printed; 3 s is 90
        // frames.
        Show("ShowUI", 3, ui, () => ui.StartCoroutine(ui.ShowUI()));
        Show("ShowHandTip", 1, ui, () => ui.ShowHandTip(Vector3.zero, new Vector3(100, 0, 0), 1));
        Show("HideHandTip", 0.1f, ui, ui.HideHandTip);
        Show("ShowSecondBar", 2.5f, ui, () => ui.ShowSecondBar(ui.FragranceIcons));
        Show("HideSecondBar", 1.5f, ui, ui.HideSecondBar);
        Show("ShowProgressPopup", 0.5f, ui, () => ui.ShowProgressPopup(ui.transform.Find("BtnProgress")));
        Print(GameObject.Find("MakeupChecklistPopup").transform, "");
        Show("HideFirstBar", 0.5f, ui, ui.HideFirstBar);
    }

    static void Boom()
    {
        var boom = Scenes.Boom();
        Show("target active", 0.1f, boom, () => boom.target.SetActive(true));
    }

    static void Story(string[] args)
    {
        int skipAfter = args.Length > 2 ? int.Parse(args[2]) : int.MaxValue;
        // dynamic lets one body call StartStory, SkipAll and the OnStoryEnd event on either story
        // type. The (Action) cast below is needed because a lambda has no type of its own in a
        // dynamic call.
        dynamic story = args[0] == "level3" ? Scenes.Level3(args.ElementAtOrDefault(1)) : Scenes.Level4(args.ElementAtOrDefault(1));
        bool ended = false;
        story.OnStoryEnd += (Action)(() =>
        {
            ended = true;
            Console.WriteLine("story end");
        });
        BottomText bottomText = story.bottomText;
        // Instance was set in AudioHelper.Awake during Open's frame. The source found here is the
        // one that helper added to its own object.
        var voice = AudioHelper.Instance.GetComponentInChildren<AudioSource>();
        story.StartStory();
        for (int line = 0, frame = 0; !ended && frame < 30 * 600; frame++)
        {
            bool playing = voice.isPlaying;
            PlayerLoop.Run(0);
            if (voice.isPlaying && !playing) Console.WriteLine($"line {++line} [{bottomText.headIcon.sprite?.name}]: {bottomText.text.text}");
            else if (playing && !voice.isPlaying && line >= skipAfter) story.SkipAll();
            else if (playing && !voice.isPlaying) bottomText.ClickNext();
        }
    }

    static void Show(string job, float seconds, Component scene, Action press)
    {
        press();
        PlayerLoop.Run(seconds);
        Console.WriteLine("== " + job);
        // For these scenes the component's parent is the root, so siblings such as the audio
        // objects print too.
        Print(scene.transform.parent, "");
    }

    static void Print(Transform t, string indent)
    {
        // Each line shows the name, the object's own active flag, the anchored position and the
        // world position, and children indent two more spaces. The cast holds because every
        // GameObject gets a RectTransform.
        Console.WriteLine($"{indent}{t.gameObject.name} {(t.gameObject.activeSelf ? "on" : "off")} {((RectTransform)t).anchoredPosition} {t.position}");
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), indent + "  ");
    }
}
