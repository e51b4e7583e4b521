/*
 * Runs each job of the example through Host as a script of text commands and checks the resulting
 * scene, then checks the rules those jobs rest on. Each test starts a scene with Host.Start(0) for
 * the turnplate menu or Host.Start(1) for the AR view, then passes commands such as touch, up,
 * wait, hold, click, bar and track to Host.Run in order. The tests read and reset static state
 * shared by every test: Engine.objects, AndroidJavaObject.Calls, AndroidStatusBar.statusBarState
 * and CameraDevice.Instance. For that reason the assembly attribute turns off parallel test runs,
 * so no two tests touch that state at once.
 */
using System.Linq;
using AndroidStatusBarTools;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of JOBS.md run from the example's start, then the rules that the jobs rest on.
public class JobTests
{
    /// <summary>
    /// Lines run strictly in order, so a gesture is a sequence: one touch line per frame of finger
    /// movement, then "up" to lift the finger.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Run(line);
    }

    /// <summary>
    /// Takes the first object of that name in Engine.objects; LINQ's First throws if none exists,
    /// so a wrong name fails the test rather than returning null.
    /// </summary>
    static Transform Find(string name) => Engine.objects.First(o => o.name == name).transform;
    /// <summary>
    /// The assertions expect this angle in the 0..360 range, for example 355 rather than -5.
    /// </summary>
    static float TurnAngle => Find("turnplate").rotation.eulerAngles.y;
    /// <summary>
    /// Reads the private mats array of the SingleTouchControl on the object named target plus
    /// "Control" through reflection, and returns its first material, whose shader colours the tests
    /// compare.
    /// </summary>
    static Material Mat(string target) => (Material)((Material[])typeof(SingleTouchControl).GetField("mats",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Find(target + "Control").GetComponent<SingleTouchControl>()))[0];

    /// <summary>
    /// Both bounds are inclusive: AssertNear(72, 71.5f, 0.5f) passes.
    /// </summary>
    static void AssertNear(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    [Fact]
    public void RingOpensAroundTheTurnplateFacingTheCamera()
    {
        Host.Start(0);
        Transform item1 = Find("item1");
        Assert.Same(Find("turnplate"), item1.parent);
        // Expected spot is radius 2 at 72 degrees: (2·sin72°, 0, 2·cos72°) ≈ (1.902, 0, 0.618).
        Assert.True(Vector3.Magnitude(new Vector3(2 * Mathf.Sin(72 * Mathf.Deg2Rad), 0, 2 * Mathf.Cos(72 * Mathf.Deg2Rad)) - item1.position) < 1e-4f);
        Assert.NotNull(item1.GetComponent<LookAtCamera>());
        Transform cam = Find("Main Camera");
        Assert.Equal(new Vector3(0, 0.8f, 3), cam.position);
        // The camera sits at (0, 0.8, 3), turned 180 degrees to look back at the ring and tipped
        // 15 degrees down.
        Assert.Equal(new Vector3(15, 180, 0), cam.rotation.eulerAngles);
        Run("wait 1");
        Vector3 toCamera = cam.position - item1.position;
        // (toCamera.z, 0, -toCamera.x) is the flat direction to the camera turned by 90 degrees. A
        // near-zero dot product means the item's forward lies along the line to the camera after
        // one frame.
        AssertNear(0, Vector3.Dot(item1.forward, new Vector3(toCamera.z, 0, -toCamera.x)), 1e-4f);
    }

    [Fact]
    public void RingWithFewerThanThreeItemsIsLeftAsItIs()
    {
        Host.Start(0);
        position pos = new GameObject("smallRing").AddComponent<position>();
        Transform a = new GameObject("a").transform;
        pos.gameObjects = new[] { a, new GameObject("b").transform };
        Run("wait 1");
        Assert.Null(a.parent);
        Assert.Null(a.GetComponent<LookAtCamera>());
    }

    [Fact]
    public void DragSpinsTheRingThenItSnapsToAnItem()
    {
        Host.Start(0);
        // A 50 pixel drag to the right turns the ring to 355. The further 500 pixel step only
        // reaches 335, so the angle does not grow in proportion to the distance.
        Run("touch 600 900", "touch 650 900");
        AssertNear(355, TurnAngle);
        Run("touch 1150 900");
        AssertNear(335, TurnAngle);
        Run("up", "wait 1");
        // After release and one frame, the last 20 degree step carries on scaled by 29/30: 335 −
        // 19.33 ≈ 315.67.
        AssertNear(335 - 20 * 29 / 30f, TurnAngle);
        Run("wait 400");
        float angle = TurnAngle;
        float offItem = angle % 72;
        // Within half a degree of a multiple of 72 counts as resting on an item.
        Assert.True(offItem < 0.5f || offItem > 71.5f, "ring rests at " + angle);
        // currentId is ((angle + 36) mod 360) / 72, rounded down. At a rest of 288 this gives 324
        // / 72 = 4.
        Assert.Equal((int)((angle + 36) % 360) / 72, Find("turnplate").GetComponent<position>().currentId);
    }

    [Fact]
    public void CurrentIdIsCentredOnEachItemAndTheRingSnapsToTheNearest()
    {
        Host.Start(0);
        Transform plate = Find("turnplate");
        position pos = plate.GetComponent<position>();
        plate.rotation = Quaternion.Euler(new Vector3(0, 350, 0));
        Run("wait 1");
        // At 350: (350 + 36) mod 360 = 26, and 26 / 72 gives 0.
        Assert.Equal(0, pos.currentId);
        plate.rotation = Quaternion.Euler(new Vector3(0, 40, 0));
        Run("wait 1");
        // At 40: 76 / 72 gives 1. After 300 frames the ring settles at 72, the nearer item, rather
        // than 0.
        Assert.Equal(1, pos.currentId);
        Run("wait 300");
        AssertNear(72, TurnAngle, 0.5f);
        position square = new GameObject("square").AddComponent<position>();
        square.gameObjects = Enumerable.Range(0, 4).Select(i => new GameObject("corner" + i).transform).ToArray();
        square.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
        Run("wait 1");
        // With four items the step is 90 and the half step is 45: (270 + 45) / 90 = 3.5, rounded
        // down to 3.
        Assert.Equal(3, square.currentId);
    }

    [Fact]
    public void DragFromTheLeftTenthDoesNotSpin()
    {
        Host.Start(0);
        // The drag starts at x = 100, so the angle stays at 0.
        Run("touch 100 900", "touch 300 900");
        AssertNear(0, TurnAngle);
    }

    [Fact]
    public void TapOnTheCurrentItemOpensItsDetailPage()
    {
        Host.Start(0);
        AndroidJavaObject.Calls.Clear();
        Run("touch 540 231", "up");
        // A tap on the front item sends exactly one call. Afterwards item1's collider is off.
        Assert.Equal(new[] { "introFurniture 0" }, AndroidJavaObject.Calls);
        Assert.False(Find("item1").GetComponent<BoxCollider>().enabled);
        // A tap that moves 30 pixels before lifting adds no call, so Calls still holds only the
        // first one.
        Run("touch 530 231", "touch 560 231", "up");
        Assert.Single(AndroidJavaObject.Calls);
    }

    [Fact]
    public void StartUpRemovesTheCoverAndShowsTheStatusBar()
    {
        // Resets the state first, so the assertions can only pass if start-up itself set it.
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.Unknown;
        AndroidJavaObject.Calls.Clear();
        Host.Start(0);
        Assert.Contains("removeCover", AndroidJavaObject.Calls);
        Assert.Equal(AndroidStatusBar.States.VisibleOverContent, AndroidStatusBar.statusBarState);
    }

    [Fact]
    public void ButtonsChangeTheScene()
    {
        Host.Start(0);
        // The wait is needed because SceneManager.LoadScene only sets Engine.pendingScene, and the
        // new scene appears from the next frame.
        Run("click Canvas ChangeToArScene", "wait 1");
        Assert.NotNull(GameObject.Find("ARCamera"));
        Assert.Null(GameObject.Find("turnplate"));
        Run("click Canvas ChangeToMainScene", "wait 1");
        Assert.NotNull(GameObject.Find("turnplate"));
    }

    [Fact]
    public void ArCameraKeepsContinuousAutofocus()
    {
        // Puts the shared camera into normal focus first, so only the AR scene's start-up can
        // explain continuous autofocus.
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        Host.Start(1);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
    }

    [Fact]
    public void ScrollbarSwitchesBetweenWholesAndParts()
    {
        Host.Start(1);
        Assert.Equal(0, Object.FindObjectOfType<Scrollbar>().value);
        Assert.True(Find("whole_c2").gameObject.activeSelf);
        Assert.False(Find("part_c2a").gameObject.activeSelf);
        // At 0.7 the parts are shown and the whole's ImageTargetBehaviour is disabled, so
        // ReportStatus ignores that target. The part and whole labels scale to 0.94 and 0.86.
        Run("bar 0.7");
        Assert.True(Find("part_c2a").gameObject.activeSelf);
        Assert.False(Find("whole_c2").GetComponent<ImageTargetBehaviour>().enabled);
        AssertNear(0.94f, Find("partLabel").localScale.x);
        AssertNear(0.86f, Find("wholeLabel").localScale.x);
        // 0.5 shows the wholes at once, but within 60 frames the bar drifts to 1 and shows the
        // parts. Released at 0.3, it drifts to 0.
        Run("bar 0.5");
        Assert.True(Find("whole_c2").gameObject.activeSelf);
        Run("wait 60");
        Assert.Equal(1, Object.FindObjectOfType<Scrollbar>().value);
        Assert.True(Find("part_c2a").gameObject.activeSelf);
        Run("bar 0.3", "wait 60");
        Assert.Equal(0, Object.FindObjectOfType<Scrollbar>().value);
        Assert.True(Find("whole_c2").gameObject.activeSelf);
        // The switchStatus button flips the view from wholes to parts without the bar.
        Run("click GameController switchStatus");
        Assert.True(Find("part_c2a").gameObject.activeSelf);
        Assert.False(Find("whole_c2").gameObject.activeSelf);
    }

    [Fact]
    public void TrackingShowsAndHidesTheModel()
    {
        Host.Start(1);
        Transform control = Find("whole_c2Control");
        LeanScale pinch = control.GetComponent<LeanScale>();
        Assert.Equal(2, pinch.RequiredFingerCount);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), pinch.ScaleMin);
        Assert.False(Find("whole_c2Model").gameObject.activeSelf);
        control.localPosition = Vector3.one;
        // Tracking shows the model, enables both touch controls and moves the control back to its
        // target's origin.
        Run("track whole_c2 DETECTED");
        Assert.True(Find("whole_c2Model").gameObject.activeSelf);
        Assert.True(control.GetComponent<SingleTouchControl>().enabled && pinch.enabled);
        Assert.Equal(Vector3.zero, control.localPosition);
        Run("track whole_c2 NO_POSE");
        Assert.False(Find("whole_c2Model").gameObject.activeSelf);
        Assert.False(pinch.enabled);
        Run("track whole_c2 EXTENDED_TRACKED");
        Assert.True(Find("whole_c2Model").gameObject.activeSelf);
        TrackableEventHandler handler = Find("whole_c2").GetComponent<TrackableEventHandler>();
        // loseControl keeps the model as it is: the NO_POSE report leaves it shown, and after it
        // has been hidden, the TRACKED report leaves it hidden.
        handler.loseControl = true;
        Run("track whole_c2 NO_POSE");
        Assert.True(Find("whole_c2Model").gameObject.activeSelf);
        handler.loseControl = false;
        Run("track whole_c2 NO_POSE");
        handler.loseControl = true;
        Run("track whole_c2 TRACKED");
        Assert.False(Find("whole_c2Model").gameObject.activeSelf);
    }

    [Fact]
    public void DragOnAModelTurnsIt()
    {
        Host.Start(1);
        // At x = 806 only whole_c22 turns. The later 50 pixel drag at x = 274 turns whole_c2 to
        // 350 degrees about z.
        Run("track whole_c2 TRACKED", "track whole_c22 TRACKED", "touch 806 960", "touch 856 960", "up");
        Assert.Equal(Quaternion.identity, Find("whole_c2Control").rotation);
        Assert.NotEqual(Quaternion.identity, Find("whole_c22Control").rotation);
        Run("touch 274 960", "touch 324 960");
        Assert.Equal(new Vector3(0, 0, 350), Find("whole_c2Control").rotation.eulerAngles);
    }

    [Fact]
    public void PinchScalesAModelWithinHalfToDouble()
    {
        Host.Start(1);
        // Fingers 100 pixels apart moving to 150 apart scale the model by 150 / 100 = 1.5.
        // Spreading them to 1000 apart is clamped at 2.
        Run("track whole_c2 TRACKED", "touch 200 960 300 960", "touch 175 960 325 960");
        AssertNear(1.5f, Find("whole_c2Control").localScale.x);
        Run("touch 0 960 1000 960");
        Assert.Equal(new Vector3(2, 2, 2), Find("whole_c2Control").localScale);
    }

    [Fact]
    public void HeldPartIsGrabbedAndPutTogetherWithItsType()
    {
        Host.Start(1);
        // part_c2a, turned and reaching below part_c2b once merged, where part_c22 is then dragged.
        Find("part_c2aModel").GetComponent<BoxCollider>().size = new Vector3(1, 3, 1);
        // The bar at 1 shows the parts. The first tap-and-release does not grab. The second touch
        // is then held.
        Run("bar 1", "wait 1", "track part_c2a TRACKED", "track part_c2b TRACKED", "track part_c22 TRACKED",
            "touch 274 1459", "touch 324 1459", "up", "touch 274 1459", "hold 30");
        Image bg = GameObject.Find("processBg").GetComponent<Image>();
        Assert.True(bg.enabled);
        // Halfway through the hold, the progress ring is partly filled. A further 32 frames, 62 in
        // all, grab the part, which turns yellow.
        Assert.InRange(bg.transform.GetChild(0).GetComponent<Image>().fillAmount, 0.4f, 0.7f);
        Run("hold 32");
        Assert.Equal(Color.yellow, Mat("part_c2a").GetColor("_ShapeColor"));
        Run("touch 806 1459");
        // Dragging the grabbed part over a match turns the match green and thins the part's
        // outline to 0.02.
        Assert.Equal(Color.green, Mat("part_c2b").GetColor("_ShapeColor"));
        Assert.Equal(0.02f, Mat("part_c2a").GetFloat("_ShapeLineWidth"));
        Run("up");
        Transform model = Find("part_c2aModel");
        // Release over the match makes the part's model a child of the match's model. It also
        // freezes its tracking, disables its target and disables its touch control.
        Assert.Same(Find("part_c2bModel"), model.parent);
        Assert.True(Find("part_c2a").GetComponent<TrackableEventHandler>().loseControl);
        Assert.False(Find("part_c2a").GetComponent<ImageTargetBehaviour>().enabled);
        Assert.False(Find("part_c2aControl").GetComponent<SingleTouchControl>().enabled);
        Run("wait 200");
        // After 200 frames the part has slid onto its new parent and aggregation has ended.
        Assert.True(Vector3.Magnitude(model.localPosition) < 0.02f);
        Assert.False(model.GetComponent<aggregation>().startAggregation);
        // part_c22 is grabbed and dropped onto part_c2b, which turns red.
        Run("touch 540 461", "hold 62", "touch 806 1126");
        Assert.Equal(Color.red, Mat("part_c2b").GetColor("_ShapeColor"));
    }

    [Fact]
    public void PartOverAnotherTypeOrDraggedOffAMatchIsRefusedAndSlidesHome()
    {
        Host.Start(1);
        Run("bar 1", "wait 1", "track part_c2a TRACKED", "track part_c2b TRACKED", "track part_c22 TRACKED", "touch 274 1459", "hold 62", "touch 540 461");
        // Over another type the target turns red.
        Assert.Equal(Color.red, Mat("part_c22").GetColor("_ShapeColor"));
        Assert.True(Find("part_c2aControl").localPosition.x > 0.1f);
        Run("touch 806 1459", "touch 540 1900", "up");
        // Dragged off the match and released, the model stays under its own control. Within 60
        // frames it slides back to its origin and turns white again.
        Assert.Same(Find("part_c2aControl"), Find("part_c2aModel").parent);
        Run("wait 60");
        Assert.True(Vector3.Magnitude(Find("part_c2aControl").localPosition) < 0.01f);
        Assert.Equal(Color.white, Mat("part_c2a").GetColor("_ShapeColor"));
    }

    [Fact]
    public void MovingDuringTheHoldDoesNotGrab()
    {
        Host.Start(1);
        // 40 + 30 held frames would exceed the 62 that grab elsewhere, so staying white shows that
        // the one-pixel move interrupted the hold.
        Run("bar 1", "wait 1", "track part_c2a TRACKED", "touch 274 1459", "hold 40", "touch 275 1459", "touch 274 1459", "hold 30");
        Assert.Equal(Color.white, Mat("part_c2a").GetColor("_ShapeColor"));
    }

    [Fact]
    public void RecordKeepsFirstTouchConfirmationAndShownObjects()
    {
        Host.Start(1);
        Record record = Find("Record").GetComponent<Record>();
        GameObject a = Find("part_c2a").gameObject, b = Find("part_c2b").gameObject;
        record.SetComfirmFirstObject(type.c2);
        // A confirmation only sticks when it names the object already recorded as first for that
        // type: none set, or b against a first of a, gives null.
        Assert.Null(record.GetComfirmObject(type.c2));
        record.SetFirstObject(type.c2, a);
        record.SetComfirmFirstObject(type.c2, b);
        Assert.Null(record.GetComfirmObject(type.c2));
        record.SetComfirmFirstObject(type.c2, a);
        Assert.Same(a, record.GetComfirmObject(type.c2));
        // Passing false clears the first object. A type never set, c8, also gives null.
        record.SetFirstObject(type.c2, b, false);
        Assert.Null(record.GetFirstObject(type.c2));
        Assert.Null(record.GetFirstObject(type.c8));
        record.SetVisualObject(a);
        record.SetVisualObject(a);
        record.SetVisualObject(b);
        record.SetVisualObject(b, false);
        var shown = (System.Collections.Generic.List<GameObject>)typeof(Record).GetField("visualObjects",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(record);
        // Adding a twice keeps a single entry, and b is removed by the false call, leaving only a.
        Assert.Equal(new[] { a }, shown);
    }
}
