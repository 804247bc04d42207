/*
 * Drives scene components through the test harness's PlayerLoop, setting inputs, transforms and
 * save data and then checking the transforms, sorting orders, callbacks and tutorial panels that
 * result. Most tests call PlayerLoop.Reset or Boot.Start first, so each starts from a clean world,
 * and they check PlayerLoop.errors to catch exceptions raised inside component callbacks. The
 * helpers build the usual fixtures: point transforms with normal and selected children, triggers
 * on the shield layer, and a chapter loaded with known tutorial anchor positions. Each tutorial
 * anchor gets its own x offset, so the finger's position shows which tutorial step was opened.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneComponentTests
{
    static T Make<T>(string name, Vector3 localPosition = default) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.localPosition = localPosition;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Each point gets child 0 "normal" and child 1 "selected", the pair SelectPoint is expected to
    /// toggle; Selected reads that pair back.
    /// </summary>
    static Transform[] Points(int n)
    {
        var points = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            points[i] = new GameObject("point" + i).transform;
            new GameObject("normal").transform.SetParent(points[i]);
            new GameObject("selected").transform.SetParent(points[i]);
        }
        return points;
    }

    static bool Selected(Transform p) => !p.GetChild(0).gameObject.activeSelf && p.GetChild(1).gameObject.activeSelf;

    [Fact]
    public void ShmBobsAboutAwakeHeight()
    {
        PlayerLoop.Reset();
        SHM shm = Make<SHM>("shm", new Vector3(5, 100, 0));
        // ys[i] is sampled i*dt after the first step, so ys[10] falls at π/4 (expected crest 120),
        // ys[30] at 3π/4 (trough 80) and ys[40] at π (back at 100): a 20-unit swing about the
        // awake height with period π.
        float dt = MathF.PI / 40;
        var ys = new List<float>();
        for (int i = 0; i <= 40; i++)
        {
            PlayerLoop.Step(dt);
            ys.Add(shm.transform.localPosition.y);
        }
        Assert.Equal(100f, ys[0], 3);
        Assert.Equal(120f, ys[10], 3);
        Assert.Equal(80f, ys[30], 3);
        Assert.Equal(100f, ys[40], 3);
        // The bob must leave x untouched.
        Assert.Equal(5f, shm.transform.localPosition.x);
    }

    [Fact]
    public void SelectPointShowsChosenPoint()
    {
        PlayerLoop.Reset();
        SelectPoint sp = Make<SelectPoint>("points");
        sp.pointsTF = Points(3);
        // The step runs the component's start-up before an index is chosen.
        PlayerLoop.Step();
        sp.setPointIndex(1);
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(sp.pointsTF, Selected));
        // An unselected point must show its normal child, not just hide the selected one.
        Assert.True(sp.pointsTF[0].GetChild(0).gameObject.activeSelf);
        sp.setPointIndex(2);
        Assert.Equal(new[] { false, false, true }, Array.ConvertAll(sp.pointsTF, Selected));
    }

    [Fact]
    public void SlideFastDragsTurnAndClickSelects()
    {
        PlayerLoop.Reset();
        SlideEventTrigger slide = Make<SlideEventTrigger>("slide");
        var calls = new List<string>();
        slide.setMoveAction(() => calls.Add("left"), () => calls.Add("right"), () => calls.Add("click"));
        PlayerLoop.Step();
        Input.mousePosition = new Vector3(300, 200, 0);
        slide.SetBeginDrag(null);
        // A single +60 drag is expected to fire the first callback, and the −60 drag back fires
        // the second.
        Input.mousePosition = new Vector3(360, 200, 0);
        slide.SetDrag(null);
        Input.mousePosition = new Vector3(300, 200, 0);
        slide.SetDrag(null);
        slide.PointClick(null);
        Assert.Equal(new[] { "left", "right", "click" }, calls);
    }

    [Fact]
    public void SlideThresholdSlowDragAndAndroid()
    {
        PlayerLoop.Reset();
        SlideEventTrigger slide = Make<SlideEventTrigger>("slide");
        var calls = new List<string>();
        slide.setMoveAction(() => calls.Add("left"), () => calls.Add("right"), null);
        // With a null click action, a click must record nothing and must not throw.
        slide.PointClick(null);
        Input.mousePosition = new Vector3(0, 0, 0);
        slide.SetBeginDrag(null);
        // Ten drags of 20 units each reach x = 200 from the begin point, yet no callback may fire,
        // so slow movement never counts as a swipe.
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = new Vector3(20 * i, 0, 0);
            slide.SetDrag(null);
        }
        Assert.Empty(calls);
        // The four uneven steps that follow must produce exactly one call each way, first then
        // second callback.
        Input.mousePosition = new Vector3(249, 0, 0);
        slide.SetDrag(null);
        Input.mousePosition = new Vector3(299, 0, 0);
        slide.SetDrag(null);
        Input.mousePosition = new Vector3(250, 0, 0);
        slide.SetDrag(null);
        Input.mousePosition = new Vector3(200, 0, 0);
        slide.SetDrag(null);
        Assert.Equal(new[] { "left", "right" }, calls);

        // Once the platform reads Android, even a +400 drag adds no call.
        Application.platform = RuntimePlatform.Android;
        slide.SetBeginDrag(null);
        Input.mousePosition = new Vector3(400, 0, 0);
        slide.SetDrag(null);
        Assert.Equal(2, calls.Count);
    }

    [Fact]
    public void UIDepthOrdersPanelsAndLateRenderers()
    {
        PlayerLoop.Reset();
        UIDepth depth = Make<UIDepth>("UIRoot");
        var panels = new RectTransform[3];
        var renderers = new Renderer[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject p = new GameObject("panel" + i);
            p.transform.SetParent(depth.transform);
            p.AddComponent<Canvas>();
            GameObject child = new GameObject("model");
            child.transform.SetParent(p.transform);
            renderers[i] = child.AddComponent<Renderer>();
            panels[i] = (RectTransform)p.transform;
        }
        // A raycaster already present on panel 1 must be the one kept, not replaced by a second.
        GraphicRaycaster own = panels[1].gameObject.AddComponent<GraphicRaycaster>();
        // The inactive renderer on panel 2 is still expected to get order 5.
        renderers[2].gameObject.SetActive(false);
        depth.panelRTFs = panels;
        PlayerLoop.Step();
        for (int i = 0; i < 3; i++)
        {
            // Panel i sorts at 2i and its renderers at 2i+1, so models draw just above their own
            // panel and below the next: 0/1, 2/3, 4/5.
            Assert.Equal(2 * i, panels[i].GetComponent<Canvas>().sortingOrder);
            Assert.Equal(2 * i + 1, renderers[i].sortingOrder);
            Assert.Single(panels[i].GetComponents<GraphicRaycaster>());
        }
        Assert.Same(own, panels[1].GetComponent<GraphicRaycaster>());

        Renderer late = new GameObject("effect").AddComponent<Renderer>();
        late.transform.SetParent(panels[2]);
        // A renderer added after start-up takes panel 2's renderer order, 2*2+1 = 5.
        depth.SetChangeRendersDepth(panels[2], new[] { late });
        Assert.Equal(5, late.sortingOrder);
        // A transform that is not a registered panel has no entry, so the lookup throws instead of
        // guessing an order.
        Assert.Throws<KeyNotFoundException>(() => depth.SetChangeRendersDepth((RectTransform)depth.transform, new[] { late }));
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void TimeReduceFillsBarAndMovesLight()
    {
        PlayerLoop.Reset();
        TimeReduce tr = Make<TimeReduce>("time", new Vector3(30, -10, 0));
        // The anchored position is forced to (0, 80) as soon as the component exists, whatever
        // local position was given.
        Assert.Equal(new Vector2(0, 80), ((RectTransform)tr.transform).anchoredPosition);
        tr.TimeIma = new GameObject("bar").AddComponent<Image>();
        tr.objLight = new GameObject("light").transform;
        tr.objLight.SetParent(tr.transform);
        tr.objLight.localPosition = new Vector3(0, 7, 0);
        PlayerLoop.Step();
        var seen = new List<(float, float)>();
        foreach (float used in new[] { 0f, 15f, 30f })
        {
            tr.showTimeNum(used, 30f);
            seen.Add((tr.TimeIma.fillAmount, tr.objLight.localPosition.x));
        }
        // Fill is the remaining share, 1 − used/total: 0/30 gives 1, 15/30 gives 0.5 and 30/30
        // gives 0.
        Assert.Equal(1f, seen[0].Item1, 4);
        // The light x runs linearly from 143.7 at full to −88 at empty, so at half it sits at the
        // midpoint, (143.7 − 88)/2 = 27.85; y keeps its 7.
        Assert.Equal(143.7f, seen[0].Item2, 3);
        Assert.Equal(0.5f, seen[1].Item1, 4);
        Assert.Equal(27.85f, seen[1].Item2, 3);
        Assert.Equal(0f, seen[2].Item1, 4);
        Assert.Equal(-88f, seen[2].Item2, 3);
        Assert.Equal(7f, tr.objLight.localPosition.y);
    }

    [Fact]
    public void UIPlayerFlyingExitResetsSelectCamera()
    {
        Boot.Start();
        Transform cam = SelectGroundCamera.Instance.myTF;
        cam.localPosition = new Vector3(3, -2, 10);
        var flying = new UIPlayerFlying();
        Animator animator = new GameObject("role").AddComponent<Animator>();
        // Leaving the flying state must reset the select camera's local position to zero.
        flying.OnStateExit(animator, default, 0);
        Assert.Equal(Vector3.zero, cam.localPosition);
    }

    [Fact]
    public void ShmAndTimeReduceRestartOnEnableSelectPointBadIndex()
    {
        PlayerLoop.Reset();
        SHM shm = Make<SHM>("shm", new Vector3(0, 100, 0));
        // After 0.3 s the bob is mid-swing; disabling and re-enabling must restart its phase, so
        // one step later y is back at 100 and rises again.
        PlayerLoop.Run(0.3f);
        shm.gameObject.SetActive(false);
        shm.gameObject.SetActive(true);
        PlayerLoop.Step();
        Assert.Equal(100f, shm.transform.localPosition.y, 3);
        PlayerLoop.Step(0.1f);
        Assert.True(shm.transform.localPosition.y > 100f);

        TimeReduce tr = Make<TimeReduce>("time");
        tr.transform.localPosition = new Vector3(50, 50, 0);
        tr.gameObject.SetActive(false);
        tr.gameObject.SetActive(true);
        // Re-enabling also reapplies the (0, 80) anchored position.
        Assert.Equal(new Vector2(0, 80), ((RectTransform)tr.transform).anchoredPosition);

        SelectPoint sp = Make<SelectPoint>("points");
        sp.pointsTF = Points(3);
        sp.setPointIndex(1);
        // Index 3 is past the end of three points: nothing gets selected, and the earlier
        // selection of 1 is cleared.
        sp.setPointIndex(3);
        Assert.All(sp.pointsTF, p => Assert.True(p.GetChild(0).gameObject.activeSelf && !p.GetChild(1).gameObject.activeSelf));
        // A negative index is expected to reach the array and throw.
        Assert.Throws<IndexOutOfRangeException>(() => sp.setPointIndex(-1));
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>
    /// OnTriggerEnter is non-public, so tests reach it through reflection, as the physics system
    /// would.
    /// </summary>
    static readonly MethodInfo enter = typeof(TriggerTeach).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic);

    static TriggerTeach Trigger(TriggerTeachEnum kind)
    {
        TriggerTeach t = Make<TriggerTeach>("teach" + kind);
        t.triggerTeachEnum = kind;
        // Triggers sit on the shield layer, the same layer as the obstacle used later, so that
        // test has to tell touchers apart by what they are rather than by layer.
        t.gameObject.layer = ConstData.ShieldLayer;
        PlayerLoop.Step();
        return t;
    }

    static void Touch(TriggerTeach t, Component other)
    {
        enter.Invoke(t, new object[] { other.GetComponent<Collider>() });
        // The step lets work deferred past the trigger call run, such as destroying the trigger or
        // opening the tutorial panel.
        PlayerLoop.Step();
    }

    static GamePanel Chapter(int passed, bool pet = false)
    {
        Boot.Start();
        DataManager.Instance.savePassChapterI = passed;
        DataManager.Instance._savePets[0].isHave = pet;
        if (pet) DataManager.Instance.curPetI = 0;
        LevelManger.Instance.loadGameLevel(1);
        // Two seconds of play let the level finish loading before the game panel's steps are read.
        PlayerLoop.Run(2f);
        GamePanel panel = Singleton<UIManager>.mInstance.panelGame;
        // Anchors get distinct x offsets 11, 22, 33 and 44, so matching the finger's position
        // identifies which tutorial step is shown.
        panel.tutorialClimbForward.TeachTF.localPosition = new Vector3(11, 0, 0);
        panel.tutorialClimbCorss.TeachTF.localPosition = new Vector3(22, 0, 0);
        panel.tutorialPetSkill.TeachTF.localPosition = new Vector3(33, 0, 0);
        panel.tutorialChangePet.TeachTF.localPosition = new Vector3(44, 0, 0);
        return panel;
    }

    static Transform Finger()
    {
        GameObject tut = Boot.Panel(EnumUIType.PanelTutorial);
        // Null when no tutorial panel is open.
        return tut == null ? null : tut.GetComponent<PanelTutorial>().finger;
    }

    [Fact]
    public void TriggerTeachShowsClimbTutorialOnce()
    {
        GamePanel panel = Chapter(0);
        Assert.Null(Boot.Panel(EnumUIType.PanelTutorial));
        TriggerTeach t = Trigger(TriggerTeachEnum.Climb);
        Touch(t, Player.Instance);
        Assert.Equal(panel.tutorialClimbForward.TeachTF.position, Finger().position);
        // A fired trigger is destroyed, and a destroyed Unity object converts to false.
        Assert.False(t);
        Assert.Empty(PlayerLoop.errors);
    }

    [Fact]
    public void TriggerTeachLayersChaptersAndKinds()
    {
        GamePanel panel = Chapter(0);
        TriggerTeach t = Trigger(TriggerTeachEnum.Climb);
        GameObject stone = new GameObject("stone", typeof(BoxCollider)) { layer = ConstData.ShieldLayer };
        // An obstacle on the shield layer must neither open the tutorial nor use up the trigger.
        Touch(t, stone.transform);
        Assert.True(t);
        Assert.Null(Boot.Panel(EnumUIType.PanelTutorial));

        // Control kind 2 switches the climb tutorial from the forward step to the cross step.
        DataManager.Instance.controlKind = 2;
        Touch(t, Player.Instance);
        Assert.Equal(panel.tutorialClimbCorss.TeachTF.position, Finger().position);
        Assert.False(t);
        Touch(Trigger(TriggerTeachEnum.PetSkill), Player.Instance);
        Assert.Equal(panel.tutorialPetSkill.TeachTF.position, Finger().position);
        Assert.Empty(PlayerLoop.errors);

        panel = Chapter(0, pet: true);
        TriggerTeach skill = Trigger(TriggerTeachEnum.PetSkill), change = Trigger(TriggerTeachEnum.ChangePet);
        Touch(skill, Pet.Instance);
        Touch(change, Pet.Instance);
        // With a pet owned, the pet touching either pet trigger removes both without opening any
        // tutorial, since the condition is false only if both are gone.
        Assert.False(skill || change);
        Assert.Null(Boot.Panel(EnumUIType.PanelTutorial));
        Touch(t = Trigger(TriggerTeachEnum.Climb), Pet.Instance);
        Assert.Equal(panel.tutorialClimbForward.TeachTF.position, Finger().position);

        // The tutorials belong to the save with chapter 0 passed; before and after, the trigger only goes.
        foreach (int passed in new[] { -1, 1 })
        {
            Chapter(passed);
            t = Trigger(TriggerTeachEnum.Climb);
            Touch(t, Player.Instance);
            Assert.False(t);
            Assert.Null(Boot.Panel(EnumUIType.PanelTutorial));
        }
    }

    [Fact]
    public void TriggerTeachPetTutorialsWaitForFreePlayer()
    {
        foreach (TriggerTeachEnum kind in new[] { TriggerTeachEnum.PetSkill, TriggerTeachEnum.ChangePet })
        {
            Boot.Start();
            DataManager.Instance.savePassChapterI = 0;
            LevelManger.Instance.loadGameLevel(1);
            PlayerLoop.Step();
            GamePanel panel = Singleton<UIManager>.mInstance.panelGame;
            TeachStep step = kind == TriggerTeachEnum.PetSkill ? panel.tutorialPetSkill : panel.tutorialChangePet;
            step.TeachTF.localPosition = new Vector3(33, 0, 0);
            TriggerTeach t = Trigger(kind);
            // Straight after loading the player can't be interrupted, so the tutorial is held back
            // while the trigger is still consumed.
            Assert.False(Player.Instance.isCanBeInterrupt());
            Touch(t, Player.Instance);
            Assert.False(t);
            Assert.Null(Boot.Panel(EnumUIType.PanelTutorial));
            // Once the player becomes free during the two seconds, the held tutorial opens at the
            // step's anchor.
            PlayerLoop.Run(2f);
            Assert.Equal(step.TeachTF.position, Finger().position);
            Assert.Empty(PlayerLoop.errors);
        }
    }
}
