// The host's part of the engine: it builds scenes 0 and 1 as Unity's scene files would, runs
// frames of 1/30 s and feeds them the touches, tracking reports, scrollbar drags and clicks that
// it reads from standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Host
{
    /// <summary>
    /// Every frame sets Time.deltaTime to this, about 0.0333 s, so "wait 30" covers one second of
    /// scene time for scripts that scale by deltaTime.
    /// </summary>
    const float FrameTime = 1 / 30f;
    /// <summary>
    /// Positions of the fingers held down after the last touch command, in command order.
    /// TouchFrame compares finger i of the next command with entry i here to pick its phase and
    /// delta, and "up" ends them all.
    /// </summary>
    static List<Vector2> fingers = new List<Vector2>();
    /// <summary>
    /// Outline materials of the part targets that ArScene builds, kept so that "print" can show
    /// each one's outline colour and width. The list is cleared on each AR build, so a reload lists
    /// only the new scene's materials.
    /// </summary>
    static readonly List<Material> materials = new List<Material>();

    public static void Main(string[] args)
    {
        // The first argument picks the scene index, 0 when none is given. Each line of standard
        // input then runs as one command until input ends.
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Loads scene N and runs its first frame.</summary>
    public static void Start(int scene)
    {
        // The builders are registered before loading, since Engine.Frame builds any pending scene
        // by looking its index up in Engine.scenes.
        Engine.scenes[0] = TurntableScene;
        Engine.scenes[1] = ArScene;
        // Forgets the fingers from a previous run, so every finger of the first touch command is
        // Began.
        fingers.Clear();
        SceneManager.LoadScene(scene);
        // Engine.Frame is where a pending scene gets built, so this empty frame gives the scene's
        // behaviours Start and a first Update before any command is read.
        Frame(new Touch[0]);
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless and a blank line does nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // A bad number, an unknown enum name or a missing word throws here. The message is printed
        // with the line, and reading goes on.
        try
        {
            switch (w[0])
            {
                case "touch":
                    // The form is touch x y [x y ...]. A trailing odd number is ignored, so "touch
                    // 100 200 300" holds one finger at (100, 200). With no numbers at all, the
                    // frame is empty and the held fingers are dropped without Ended touches.
                    List<Vector2> points = new List<Vector2>();
                    for (int i = 1; i + 1 < w.Length; i += 2) points.Add(new Vector2(Number(w[i]), Number(w[i + 1])));
                    TouchFrame(points);
                    break;
                case "hold":
                    // hold N repeats the held positions N times. Each position equals its last
                    // one, so every touch is Stationary with zero delta. An N of zero or less runs
                    // no frame.
                    for (int i = int.Parse(w[1]); i > 0; i--) TouchFrame(fingers);
                    break;
                case "up":
                    // Each held finger is ended where it last was, with zero delta, in one frame.
                    // The held list is emptied before that frame runs.
                    Touch[] ended = fingers.Select(p => new Touch { position = p, phase = TouchPhase.Ended }).ToArray();
                    fingers = new List<Vector2>();
                    Frame(ended);
                    break;
                case "wait":
                    for (int i = int.Parse(w[1]); i > 0; i--) Frame(new Touch[0]);
                    break;
                case "track":
                    // Named also finds inactive objects, so a target can be reported while
                    // deactivated. The status word must match a TrackableBehaviour.Status name
                    // exactly, since this Enum.Parse is case-sensitive.
                    TrackableBehaviour target = Named(w[1])?.GetComponent<TrackableBehaviour>();
                    if (target == null) Console.WriteLine("No target " + w[1]);
                    else target.ReportStatus(Enum.Parse<TrackableBehaviour.Status>(w[2]));
                    break;
                case "bar":
                    // This sets the first Scrollbar on an active object. With none, the null
                    // result throws and the error is printed.
                    UnityEngine.Object.FindObjectOfType<Scrollbar>().value = Number(w[1]);
                    break;
                case "click":
                    Click(w[1], w[2], w.Skip(3).ToArray());
                    break;
                case "print":
                    Print();
                    break;
                default:
                    Console.WriteLine("Unknown command " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Cannot do '" + line + "': " + e.Message);
        }
    }

    // Any object of the scene by name, active or not.
    static GameObject Named(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Invariant culture, so "0.5" reads as one half whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frame(Touch[] touches)
    {
        // Input.touches keeps this array until the next Frame call, so every Update in this frame
        // sees the same touches.
        Input.touches = touches;
        Engine.Frame(FrameTime);
    }

    // A finger that was not down begins; one that stays is Stationary; one that moved is Moved.
    static void TouchFrame(List<Vector2> points)
    {
        Touch[] touches = new Touch[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            // Fingers are matched by their place in the list, not by identity, so their order must
            // stay the same between commands. With held [(100, 200)] and points [(110, 200), (500,
            // 500)], the first touch is Moved with delta (10, 0) and the second is Began with
            // delta zero.
            Vector2 delta = i < fingers.Count ? points[i] - fingers[i] : Vector2.zero;
            TouchPhase phase = i >= fingers.Count ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
            touches[i] = new Touch { position = points[i], deltaPosition = delta, phase = phase };
        }
        // The list itself becomes the held set. Fingers missing from a shorter list simply vanish,
        // with no Ended touch.
        fingers = points;
        Frame(touches);
    }

    // A UI button's call: the object's component that has the method, with arguments that name a
    // type, an object or a value.
    static void Click(string name, string method, string[] args)
    {
        // Unlike Named, GameObject.Find skips inactive objects, so a click on a hidden object
        // reports "No object".
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("No object " + name);
            return;
        }
        // Components are tried in the order they were added, the transform first. The first one
        // with a fitting method takes the call.
        foreach (Component c in target.transform.GetComponents<Component>())
        {
            // A method fits when the arguments cover its required parameters and do not outnumber
            // all of them: for M(int a, bool b = false), one or two arguments fit. Only public
            // methods are seen, and among fitting overloads the first one that reflection lists
            // wins.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method
                && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= x.GetParameters().Length);
            if (m == null) continue;
            // Missing optional arguments take their defaults. An enum parameter reads a member
            // name, and a GameObject parameter reads an object's name (inactive objects too, null
            // when the name is unknown). Anything else goes through Convert.ChangeType with
            // invariant culture.
            object[] values = m.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
                : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
                : p.ParameterType == typeof(GameObject) ? Named(args[i])
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // An exception inside the method arrives wrapped in TargetInvocationException, so Run
            // prints the wrapper's generic message rather than the method's own.
            object result = m.Invoke(c, values);
            // A result that is null, or that is not a UnityEngine.Object such as a bool, prints as
            // "none".
            if (m.ReturnType != typeof(void)) Console.WriteLine(method + ": " + ((result as UnityEngine.Object)?.name ?? "none"));
            return;
        }
        Console.WriteLine("No " + method + " on " + name);
    }

    static void Print()
    {
        Camera cam = Camera.main;
        foreach (GameObject o in Engine.objects)
        {
            string path = o.name;
            // Builds the path from the root down, for example "Canvas/processBg/processFill".
            for (Transform p = o.transform.parent; p != null; p = p.parent) path = p.gameObject.name + "/" + path;
            Transform t = o.transform;
            // UI objects report their anchoredPosition. Others are projected through the main
            // camera with the depth dropped, or give zero when no camera is active.
            Vector2 screen = t is RectTransform rt ? rt.anchoredPosition : cam ? cam.WorldToScreenPoint(t.position) : Vector2.zero;
            BoxCollider box = o.GetComponent<BoxCollider>();
            Console.WriteLine($"{path} active={o.activeInHierarchy} position {t.position} rotation {t.rotation.eulerAngles} scale {t.localScale} screen {screen}"
                + (box ? " collider=" + box.enabled : ""));
        }
        Scrollbar bar = UnityEngine.Object.FindObjectOfType<Scrollbar>();
        // Find sees only active objects, so these lines are left out when the AR scene's objects
        // are absent.
        GameObject bg = GameObject.Find("processBg");
        if (bar) Console.WriteLine("scrollbar " + bar.value);
        // The fill image is taken to be processBg's first child, as ArScene builds it.
        if (bg) Console.WriteLine($"progress shown={bg.GetComponent<Image>().enabled} fill {bg.transform.GetChild(0).GetComponent<Image>().fillAmount}");
        // These Material getters give white and 0 for a property that was never set.
        foreach (Material mat in materials)
            Console.WriteLine($"{mat.name} outline {mat.GetColor("_ShapeColor")} width {mat.GetFloat("_ShapeLineWidth")}");
    }

    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types)
    {
        GameObject o = new GameObject(name, types);
        // The parent is set before the position, so the position counts as a world point. In
        // Target, a control made at the same point as its parent target ends up at local position
        // zero.
        o.transform.parent = parent;
        o.transform.position = position;
        return o;
    }

    // Sets a private serialized field, as Unity's scene loader does.
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static void TurntableScene()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<SetCamPos>();
        GameObject plate = new GameObject("turnplate");
        Transform[] items = new Transform[5];
        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = new GameObject("item" + i);
            item.AddComponent<BoxCollider>();
            // AddComponent on an active object has already run Awake, so id and the other fields
            // set afterwards are seen only from Start on, in the first frame.
            SetField(item.AddComponent<CallAndroid>(), "id", i);
            items[i] = item.transform;
        }
        // The items stay root objects and reach the turntable only through this array.
        position pos = plate.AddComponent<position>();
        pos.gameObjects = items;
        pos.radius = 2;
        plate.AddComponent<rotate>();
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<ChangeScene>();
        canvas.AddComponent<showBar>();
        canvas.AddComponent<Remove>();
    }

    static void ArScene()
    {
        GameObject cam = new GameObject("ARCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<FocusModel>();
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        canvas.gameObject.AddComponent<ChangeScene>();
        Scrollbar bar = Make("Scrollbar", canvas, Vector3.zero, typeof(RectTransform)).AddComponent<Scrollbar>();
        Transform wholeLabel = Make("wholeLabel", canvas, Vector3.zero, typeof(RectTransform)).transform;
        Transform partLabel = Make("partLabel", canvas, Vector3.zero, typeof(RectTransform)).transform;
        partLabel.localScale = new Vector3(0.8f, 0.8f, 1);
        GameObject bg = Make("processBg", canvas, Vector3.zero, typeof(RectTransform));
        // The progress background starts hidden and its fill empty, which Print shows as "progress
        // shown=False fill 0".
        bg.AddComponent<Image>().enabled = false;
        Make("processFill", bg.transform, Vector3.zero, typeof(RectTransform)).AddComponent<Image>().fillAmount = 0;
        Record record = new GameObject("Record").AddComponent<Record>();
        materials.Clear();
        GameController gc = new GameObject("GameController").AddComponent<GameController>();
        // The wholes sit 0.8 to either side on the plane z = 5, with the parts 1.5 above or below
        // them. At unit scale, the models' unit boxes do not overlap one another.
        gc.wholes = new[] { Target("whole_c2", type.c2, true, new Vector3(-0.8f, 0, 5), record), Target("whole_c22", type.c22, true, new Vector3(0.8f, 0, 5), record) };
        gc.parts = new[]
        {
            Target("part_c2a", type.c2, false, new Vector3(-0.8f, 1.5f, 5), record),
            Target("part_c2b", type.c2, false, new Vector3(0.8f, 1.5f, 5), record),
            Target("part_c22", type.c22, false, new Vector3(0, -1.5f, 5), record),
        };
        gc.bar = bar;
        // These casts hold because Make was given typeof(RectTransform), which makes the transform
        // a RectTransform.
        gc.rt_whole = (RectTransform)wholeLabel;
        gc.rt_part = (RectTransform)partLabel;
        // Every change of the scrollbar's value calls UpdateSizeByValue, whatever the new value.
        bar.onValueChanged.AddListener(v => gc.UpdateSizeByValue());
    }

    // An image target, its control object and its model, as TrackableEventHandler expects them.
    static ImageTargetBehaviour Target(string name, type t, bool isWhole, Vector3 at, Record record)
    {
        // Each target is a chain of name, nameControl and nameModel, all at the same world point.
        // Only the model gets a BoxCollider, so raycasts land on the model.
        GameObject target = Make(name, null, at);
        GameObject control = Make(name + "Control", target.transform, at);
        Make(name + "Model", control.transform, at).AddComponent<BoxCollider>();
        // Only parts get a SingleTouchControl, each with its own outline material for Print to
        // report.
        if (!isWhole)
        {
            Material mat = new Material { name = name + "Material" };
            materials.Add(mat);
            SetField(control.AddComponent<SingleTouchControl>(), "mats", new[] { mat });
        }
        ImageTargetBehaviour behaviour = target.AddComponent<ImageTargetBehaviour>();
        // As with the turntable items, the handler's fields are set after its Awake has already
        // run.
        TrackableEventHandler handler = target.AddComponent<TrackableEventHandler>();
        handler.record = record;
        handler.m_type = t;
        handler.isWhole = isWhole;
        return behaviour;
    }
}
