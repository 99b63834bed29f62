// The Player: stands in for Unity's run-time part, the touch screen and the display. It makes the first scene's objects,
// runs the engine stand-in's loop (UnityEngine.PlayerLoopRunner) and reads typed lines from standard input:
//   tap NAME          a click on the active object named NAME (Button, Toggle, or its pointer handlers)
//   type NAME TEXT    types TEXT into the active InputField named NAME (onValueChanged per character, then onEndEdit)
//                     or, on a Slider, drags its handle to the value TEXT
//   show              prints the open UI: names, texts and control states of the active objects
//   wait SECONDS      runs frames for that many simulated seconds
//   drag DX DY        on the world map: a finger put on the screen's centre, moved DX, DY pixels (right, up), lifted
//   pinch SCALE       on the world map: two fingers set the camera's zoom, 0 (nearest) .. 1 (farthest)
//   taptile X Y       on the world map: a tap where the tile X, Y is on the screen
//   key KEY           presses a key of the keyboard for one frame (a KeyCode name, e.g. F5)
//   gui LABEL         clicks the button of that label in the immediate-mode GUI (OnGUI) of the next frame
//   guitype TEXT      types TEXT into the immediate-mode GUI's text field of the next frame
//   quit              stops (so does the end of the input)
// NAME may be a path ("Dialog/BtnOk") to tell objects of one name apart.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Program
{
    // Frames run after each command so that its events settle (a dialog's 0.2 s open or close transition ends).
    const int SettleFrames = 7;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        PlayerLoopRunner.Begin();
        MakeFirstScene();
        RunFrames(SettleFrames);

        string line;
        while (!PlayerLoopRunner.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (command == "quit")
            {
                break;
            }
            try
            {
                switch (command)
                {
                    case "tap":
                        Tap(rest);
                        break;
                    case "type":
                        TypeText(rest);
                        break;
                    case "show":
                        Show();
                        break;
                    case "key":
                        Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                        break;
                    case "gui":
                        GUI.pendingClick = rest;
                        break;
                    case "guitype":
                        GUI.pendingText = rest;
                        break;
                    case "drag":
                    case "pinch":
                    case "taptile":
                        WorldGesture(command, rest);
                        break;
                    case "wait":
                        float seconds;
                        if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        {
                            RunFrames((int)Math.Round(seconds / PlayerLoopRunner.frameTime));
                        }
                        else
                        {
                            Console.WriteLine("wait needs seconds, e.g. wait 1.5");
                        }
                        continue;
                    default:
                        Console.WriteLine("unknown command: " + command + " (tap NAME, type NAME TEXT, show, wait SECONDS, key KEY, gui LABEL, guitype TEXT, quit)");
                        continue;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            RunFrames(SettleFrames);
        }
        PlayerPrefs.Save();
        PlayerLoopRunner.Quit();
    }

    // Runs frames of simulated time, paced at real time so that replies from the network arrive as they would.
    public static void RunFrames(int count)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 1; i <= count && !PlayerLoopRunner.quitRequested; i++)
        {
            PlayerLoopRunner.Step();
            int ahead = (int)(i * PlayerLoopRunner.frameTime * 1000f - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
    }

    // The first scene: the objects Unity would load from it, with their components. The game's boot objects go here.
    public static void MakeFirstScene()
    {
        // the game's boot objects: the main loop, the timers, the scene switch and the start (Global opens the login screen)
        GameObject main = new GameObject("Main");
        main.AddComponent<MainLoop>();
        main.AddComponent<GameTimerManager>();
        main.AddComponent<ASceneManager>();
        // the UI root, its camera (the screens open under it) and the event system; the scene's references are set
        // before the objects wake, as a scene load does
        GameObject ui = new GameObject("UIRoot");
        ui.SetActive(false);
        ui.AddComponent<Canvas>();
        // the scene's dialog table: the world's tile dialog is kept for reuse (its OnSpawn adds its open/close handlers)
        DialogItem worldDialog = new DialogItem();
        worldDialog.dialogName = "modulesDialogWorld";
        worldDialog.cacheType = DialogCacheType.CacheInWorld;
        worldDialog.subResData = new SubResData[0];
        ui.AddComponent<DialogManager>().dialogs = new DialogItem[] { worldDialog };
        Framework.AUIManager uiManager = ui.AddComponent<Framework.AUIManager>();
        uiManager.uiCamera = new GameObject("UICamera").AddComponent<Camera>();
        uiManager.uiCamera.transform.SetParent(ui.transform, false);
        uiManager.eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        ui.SetActive(true);
        // the debug window of a development build: hidden until its key (F5) or its touch sequence
        new GameObject("Debug_Window").AddComponent<Debug_Window>().ShowWindow = false;
        // the world map (a scene in Unity; here a prefab placed inactive) and its camera
        ASceneManager scenes = main.GetComponent<ASceneManager>();
        scenes.WorldMapRoot = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("default/Game/Prefabs/World/worldMap"));
        scenes.WorldMapRoot.SetActive(false);
        GameObject worldCamera = new GameObject("WorldCamera");
        worldCamera.SetActive(false);
        worldCamera.tag = "MainCamera";
        Camera worldView = worldCamera.AddComponent<Camera>();
        worldView.orthographic = false;
        worldView.fieldOfView = 30f;
        CameraGestureEvent gestures = worldCamera.AddComponent<CameraGestureEvent>();
        gestures.aniScope = new Vector2(-60f, -60f);
        // the zoom's nearest and farthest: the world opens at the farthest (aniScope), as the zoom starts (scale 1)
        gestures.scaleRange = new Vector2(-40f, -60f);
        gestures.enabled = false;
        // the world's touches: what a ray from the camera hits (not the UI), and who takes the taps and drags
        ScreenRaycaster raycaster = worldCamera.AddComponent<ScreenRaycaster>();
        raycaster.Cameras = new Camera[] { worldView, worldView };
        raycaster.IgnoreLayerMasks = new LayerMask[] { 1 << ALayerMask.UI, 1 << ALayerMask.UI };
        worldCamera.AddComponent<WorldGestureEvent>();
        worldCamera.AddComponent<WorldFoundtionGestureEvent>();
        worldCamera.SetActive(true);
        new GameObject("FingerGestures").AddComponent<FingerGestures>();
        scenes.MainWorldCamera = worldCamera;
        main.AddComponent<Global>();
    }

    // ---- finding ----

    static bool Matches(GameObject go, string name)
    {
        if (name.IndexOf('/') < 0)
        {
            return go.name == name;
        }
        string[] parts = name.Split('/');
        Transform t = go.transform;
        for (int i = parts.Length - 1; i >= 0; i--)
        {
            if (t == null || t.name != parts[i])
            {
                return false;
            }
            t = t.parent;
        }
        return true;
    }

    // The active object of that name; of several, the one made last (the topmost dialog's).
    static GameObject FindActive(string name, Type mustHave)
    {
        GameObject found = null;
        foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
        {
            if (go.activeInHierarchy && Matches(go, name) && (mustHave == null || go.GetComponent(mustHave) != null))
            {
                found = go;
            }
        }
        return found;
    }

    // ---- tap ----

    static T Handler<T>(GameObject go) where T : class
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (Component c in t.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled))
                {
                    return c as T;
                }
            }
        }
        return null;
    }

    public static void Tap(string name)
    {
        GameObject go = FindActive(name, null);
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        if (!Reachable(go))
        {
            Console.WriteLine(name + " does not take touches (CanvasGroup blocks raycasts)");
            return;
        }
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
        data.pressPosition = data.position;
        data.pointerEnter = go;
        data.pointerPress = go;
        data.rawPointerPress = go;
        data.pressEventCamera = null;

        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.IsInteractable())
        {
            Console.WriteLine(name + " is not interactable");
        }
        IPointerDownHandler down = Handler<IPointerDownHandler>(go);
        if (down != null)
        {
            down.OnPointerDown(data);
        }
        IPointerUpHandler up = Handler<IPointerUpHandler>(go);
        if (up != null)
        {
            up.OnPointerUp(data);
        }
        IPointerClickHandler click = Handler<IPointerClickHandler>(go);
        if (click != null)
        {
            click.OnPointerClick(data);
        }
        if (down == null && up == null && click == null)
        {
            Console.WriteLine(name + " has nothing that takes a tap");
        }
    }

    static bool Reachable(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && g.enabled && !g.blocksRaycasts)
            {
                return false;
            }
            if (g != null && g.enabled && g.ignoreParentGroups)
            {
                return true;
            }
        }
        return true;
    }

    // ---- world gestures: FingerGestures' part. A gesture carries the ray cast of its screen point (ScreenRaycaster)
    // and goes to every enabled GestureActionListener, as the scene's gesture recognizers send it. ----

    public static void WorldGesture(string command, string rest)
    {
        string[] args = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float[] v = new float[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            if (!float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
            {
                v = new float[0];
                break;
            }
        }
        if (v.Length != (command == "pinch" ? 1 : 2))
        {
            Console.WriteLine("usage: drag DX DY, pinch SCALE, taptile X Y");
            return;
        }
        Camera cam = Camera.main;
        ScreenRaycaster raycaster = cam.GetComponent<ScreenRaycaster>();
        CameraGestureEvent camera = cam.GetComponent<CameraGestureEvent>();
        if (raycaster == null || camera == null || !camera.isActiveAndEnabled)
        {
            Console.WriteLine("the world map is not on the screen");
            return;
        }
        if (FingerGestures.Instance == null || !FingerGestures.Instance.gameObject.activeInHierarchy)
        {
            Console.WriteLine("the world takes no touches now");
            return;
        }
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        if (command == "pinch")
        {
            camera.SetScale(Mathf.Clamp01(v[0]));
        }
        else if (command == "drag")
        {
            // the finger slows down before it lifts (so the map glides on only a little)
            const int steps = 10;
            for (int i = 0; i <= steps; i++)
            {
                float done = 1f - (1f - (float)i / steps) * (1f - (float)i / steps);
                DragGesture drag = NewGesture<DragGesture>(raycaster, centre + new Vector2(v[0], v[1]) * done);
                drag.Phase = i == 0 ? ContinuousGesturePhase.Started : i == steps ? ContinuousGesturePhase.Ended : ContinuousGesturePhase.Updated;
                SendGesture(drag);
                PlayerLoopRunner.Step();
            }
        }
        else
        {
            Vector2 tile = new Vector2(v[0], v[1]);
            Vector3 point = MapTool.Tile2World(tile) + new Vector2(0f, -(float)MapTool.tileHeight / 2f);
            Vector3 screen = cam.WorldToScreenPoint(point);
            if (screen.z <= 0f || screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height)
            {
                Console.WriteLine("tile " + v[0] + "," + v[1] + " is not on the screen: drag " + (int)(centre.x - screen.x) + " "
                    + (int)(centre.y - screen.y) + " brings it to the centre");
                return;
            }
            SendGesture(NewGesture<TapGesture>(raycaster, screen));
        }
    }

    static T NewGesture<T>(ScreenRaycaster raycaster, Vector2 position) where T : Gesture, new()
    {
        T gesture = new T();
        gesture.Position = position;
        raycaster.Raycast(raycaster.Cameras[0], position, raycaster.IgnoreLayerMasks[0], out gesture.Raycast);
        Transform hit = gesture.Raycast.Hit3D.transform;
        gesture.StartSelection = hit == null ? null : hit.gameObject;
        return gesture;
    }

    static void SendGesture(Gesture gesture)
    {
        foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            foreach (GestureActionListener listener in go.GetComponents<GestureActionListener>())
            {
                if (listener.enabled)
                {
                    if (gesture is TapGesture)
                    {
                        listener.GestureOnTap(gesture);
                    }
                    else
                    {
                        listener.GestureOnDrag(gesture);
                    }
                }
            }
        }
    }

    // ---- type ----

    public static void TypeText(string rest)
    {
        int space = rest.IndexOf(' ');
        string name = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? "" : rest.Substring(space + 1);
        GameObject go = FindActive(name, typeof(InputField));
        GameObject sliderObject = go == null ? FindActive(name, typeof(Slider)) : null;
        if (sliderObject != null)
        {
            MoveSlider(sliderObject.GetComponent<Slider>(), name, text);
            return;
        }
        if (go == null)
        {
            Console.WriteLine("no active InputField or Slider named " + name);
            return;
        }
        InputField field = go.GetComponent<InputField>();
        if (!field.IsInteractable() || field.readOnly)
        {
            Console.WriteLine(name + " is not interactable");
            return;
        }
        field.ActivateInputField();
        field.text = "";
        string typed = "";
        foreach (char c in text)
        {
            if (field.characterLimit > 0 && typed.Length >= field.characterLimit)
            {
                break;
            }
            char accepted = field.onValidateInput != null ? field.onValidateInput(typed, typed.Length, c) : Validate(field, typed, c);
            if (accepted == '\0')
            {
                continue;
            }
            typed += accepted;
            field.text = typed;
        }
        field.DeactivateInputField();
    }

    // A Slider's handle dragged to the value (its onValueChanged fires).
    static void MoveSlider(Slider slider, string name, string text)
    {
        float value;
        if (!slider.IsInteractable())
        {
            Console.WriteLine(name + " is not interactable");
        }
        else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            slider.value = value;
        }
        else
        {
            Console.WriteLine("a Slider takes a number, e.g. type " + name + " 2");
        }
    }

    // InputField's own validation of a typed character ('\0' = refused).
    static char Validate(InputField field, string text, char c)
    {
        InputField.CharacterValidation v = field.characterValidation;
        if (field.contentType == InputField.ContentType.IntegerNumber || field.contentType == InputField.ContentType.Pin)
        {
            v = InputField.CharacterValidation.Integer;
        }
        else if (field.contentType == InputField.ContentType.DecimalNumber)
        {
            v = InputField.CharacterValidation.Decimal;
        }
        else if (field.contentType == InputField.ContentType.Alphanumeric)
        {
            v = InputField.CharacterValidation.Alphanumeric;
        }
        switch (v)
        {
            case InputField.CharacterValidation.Integer:
                return char.IsDigit(c) || (c == '-' && text.Length == 0) ? c : '\0';
            case InputField.CharacterValidation.Decimal:
                return char.IsDigit(c) || (c == '-' && text.Length == 0) || (c == '.' && text.IndexOf('.') < 0) ? c : '\0';
            case InputField.CharacterValidation.Alphanumeric:
                return char.IsLetterOrDigit(c) ? c : '\0';
            default:
                return c;
        }
    }

    // ---- show ----

    static void Show()
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (GameObject go in PlayerLoopRunner.RootObjects())
        {
            if (go.activeInHierarchy && go.GetComponentInChildren<Canvas>() != null)
            {
                roots.Add(go);
            }
        }
        if (roots.Count == 0)
        {
            foreach (GameObject go in PlayerLoopRunner.RootObjects())
            {
                if (go.activeInHierarchy)
                {
                    roots.Add(go);
                }
            }
        }
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in roots)
        {
            Describe(root, 0, sb);
        }
        if (GUI.drawn.Count > 0)
        {
            sb.Append("GUI: ").Append(string.Join(" | ", GUI.drawn)).Append('\n');
        }
        if (sb.Length == 0)
        {
            sb.Append("(nothing open)\n");
        }
        Console.Write(sb.ToString());
    }

    static void Describe(GameObject go, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(go.name);
        InputField input = go.GetComponent<InputField>();
        Text text = go.GetComponent<Text>();
        if (input != null)
        {
            sb.Append(" [input \"").Append(input.text).Append("\"]");
        }
        else if (text != null && text.enabled)
        {
            sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            sb.Append(button.IsInteractable() ? " [button]" : " [button, disabled]");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            sb.Append(" [slider ").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append(" of ")
                .Append(slider.minValue.ToString(CultureInfo.InvariantCulture)).Append("..")
                .Append(slider.maxValue.ToString(CultureInfo.InvariantCulture)).Append(']');
        }
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            string caption = dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "";
            sb.Append(" [dropdown \"").Append(caption).Append("\"]");
        }
        sb.Append('\n');
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                Describe(child, depth + 1, sb);
            }
        }
    }
}
