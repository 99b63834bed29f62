/*
 * Draws an in-game debug menu with Unity's immediate-mode GUI, shown or hidden by F5 or by
 * touching a fixed sequence of screen cells. A single persistent instance loads the menu tree
 * through Debug_Menu in Awake and writes it back in OnDisable. Each OnGUI resizes the main window
 * from the tree's width and depth, then draws one window chosen by the static windowType: the
 * menu, a message box, a slider panel, a scrolling log or a runtime command list. Other code
 * switches windowType through the static Show and Open methods, and closing the message or scroll
 * window sets it back to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class Debug_Window : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake and created on demand by Instance; the static methods reach the component
    /// through it.
    /// </summary>
    private static Debug_Window instance;
    /// <summary>
    /// The most recent grid cells touched, oldest first, with the same length as Keys so CheckKeys
    /// can compare them position by position.
    /// </summary>
    private int[] queue;

    /// <summary>
    /// Main menu window; OnGUI recomputes its width, height and x every frame from the menu tree,
    /// and initWindowRect sets its starting position.
    /// </summary>
    public static Rect windowRect = new Rect(0, 0, 250, 400);
    public static int buttonWidth = 80;
    public static int buttonHeight = 25;
    public bool ShowWindow = true;
    public bool allowDrag = true;
    /// <summary>
    /// Cells are numbered 1 to 9 row by row from the top-left third of the screen, so 2,3,6,9,5
    /// means top middle, top right, middle right, bottom right, then centre.
    /// </summary>
    public int[] Keys = { 2, 3, 6, 9, 5 };
    /// <summary>
    /// Lower bound, in rows, on the main window height computed in OnGUI.
    /// </summary>
    public int minHeight = 5;
    /// <summary>
    /// Built from buttonWidth and buttonHeight when the component is created.
    /// </summary>
    public GUILayoutOption width = GUILayout.Width(buttonWidth);
    public GUILayoutOption height = GUILayout.Height(buttonHeight);
    /// <summary>
    /// When true, every submenu column starts at row 0 instead of at the row of its pressed parent;
    /// it is also passed to GetHeight so the window height matches the layout.
    /// </summary>
    private bool simpleHeight = false;

    /// <summary>
    /// Text field buffer while EditingMenu is set; filled from the attribute's current value and
    /// handed to the attribute on confirm.
    /// </summary>
    public string EditinigText = "";

    /// <summary>
    /// Pixel margins and gaps used to place menu buttons inside the main window in DrawMenu.
    /// </summary>
    public const int beginWidthOffset = 15;
    public const int beginHeightOffset = 25;
    public const int widthGap = 2;
    public const int heightGap = 5;

    public Vector2 scroll = Vector2.zero;

    public Debug_Menu.Menu Root { get { return Debug_Menu.Root; } }
    /// <summary>
    /// Non-null while an editable parameter is being typed in; DrawMenu then shows only the text
    /// field and its confirm and cancel buttons instead of the menu.
    /// </summary>
    public Debug_Menu.Menu EditingMenu;

    #region Others

    // Message Window parameters
    public static string showMsg = null;
    /// <summary>
    /// Shared by the message window and the slider window; sized in initWindowRect.
    /// </summary>
    public static Rect MsgWindow;
    private Vector2 msgWindowScrollPos = Vector2.zero;

    //Scroll Window.
    public static Vector2 ScrollWindowScrollPos = Vector2.zero;
    public static Rect ScrollWindow;

    // runtime debug window
    private Vector2 runTimeDebugScrollPos = Vector2.zero;
    /// <summary>
    /// Rows of the runtime window; a new empty row is appended whenever text is typed into the
    /// bottom entry field.
    /// </summary>
    private List<string> commands = new List<string>();
    private string programCode = string.Empty;
    public static Rect RunTimeWindow;
    /// <summary>
    /// Set when a row is appended so the next draw gives that row's field keyboard focus, then
    /// cleared.
    /// </summary>
    private bool addFocus = false;


    private enum WindowType
    {
        Window_Normal,
        Window_Msg,
        Window_Slider,
        Window_Scroll,
        Window_RunTime,
    }
    /// <summary>
    /// Selects the single window OnGUI draws; its integer value plus 3 is also that window's GUI
    /// id.
    /// </summary>
    private static WindowType windowType = WindowType.Window_Normal;

    public delegate void SliderValueChanged(float[] sliderValues);
    private static SliderValueChanged CB_SliderValueChanged = null;


    /// <summary>
    /// Close callback of whoever opened the scroll window; it is invoked when the window closes or
    /// when another caller opens it.
    /// </summary>
    private static System.Action OnScrollWindowClosed;

    /// <summary>
    /// Pixels of a side-clamped window that must stay on screen; initWindowRect sets it to a tenth
    /// of the screen width.
    /// </summary>
    private static int minTouchSize = 100;
    /// <summary>
    /// Identifies the current scroll window session; it rises on every open and close so
    /// PushScrollMsg calls carrying an older id are ignored.
    /// </summary>
    private static int currentScrollId = 0;

    /// <summary>
    /// List supplied by PushScrollMsg and held by reference, so the Clear button empties the
    /// caller's own list.
    /// </summary>
    private static List<string> scrollMsgList = null;
    /// <summary>
    /// Case-insensitive filter typed in the scroll window; it is kept across opens.
    /// </summary>
    private static string searchText = string.Empty;
    #endregion

    public static Debug_Window Instance
    {
        get
        {
            // AddComponent runs Awake, which assigns instance again to the new component.
            if (instance == null)
            {
                instance = new GameObject("Debug_Window").AddComponent<Debug_Window>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        GameObject.DontDestroyOnLoad(gameObject);

        // Loads the XML config and builds the menu tree that Root reads through Debug_Menu.
        Debug_Menu.InitConfigXml();
        Debug_Menu.BuildMenu();

        // init send window rect.
        initWindowRect();

        // Entries start at 0, which no cell number from Update can match, so the sequence must be
        // entered in full.
        queue = new int[Keys.Length];
    }

    public static void QuitDebugWindow()
    {
        if (instance != null)
        {
            // Disabling stops Update and OnGUI and triggers OnDisable, which writes the menu XML.
            instance.enabled = false;
        }
    }

    public static void initWindowRect()
    {
		// Button width is 10% of screen width, or 15% outside the editor when the longer screen
		// side is at least 1280; height keeps an 80:25 ratio. Example: a 1920-wide device gives
		// 288 by 90.
		float ratio = 0.1f;
		if (Application.platform != RuntimePlatform.OSXEditor && 
            Application.platform != RuntimePlatform.WindowsEditor &&
            Mathf.Max(Screen.width, Screen.height) >= 1280)
		{
			ratio = 0.15f;
		}
		
		buttonWidth = (int)(Screen.width * ratio);
        buttonHeight = buttonWidth * beginHeightOffset / 80;
		
		// Minimums of 80 by 25 apply on small screens: 600 wide gives 60 by 18, raised to 80 by
		// 25.
		if (buttonWidth < 80)
		{
			buttonWidth = 80;
		}
		if (buttonHeight < beginHeightOffset)
		{
			buttonHeight = beginHeightOffset;
		}
		
		// Places the window's left edge five button widths from the right edge of the screen;
		// OnGUI later moves x left by any growth in width.
		windowRect.x = Screen.width - buttonWidth * 5;
       	windowRect.y = buttonHeight * 0.15f;

        // message window.
        float msgWindowRatio = 0.6f;
        float msgWindowWidthRatio = 0.8f;
        // The message window is centred, 80% wide and 60% high; the runtime window below gets the
        // same rectangle.
        MsgWindow.width = Screen.width * msgWindowWidthRatio;
        MsgWindow.height = Screen.height * msgWindowRatio;
        MsgWindow.x = Screen.width * (1 - msgWindowWidthRatio) * 0.5f;
        MsgWindow.y = Screen.height * (1 - msgWindowRatio) * 0.5f;

        // run time window.
        RunTimeWindow.width = Screen.width * msgWindowWidthRatio;
        RunTimeWindow.height = Screen.height * msgWindowRatio;
        RunTimeWindow.x = Screen.width * (1 - msgWindowWidthRatio) * 0.5f;
        RunTimeWindow.y = Screen.height * (1 - msgWindowRatio) * 0.5f;

        //初始化滚动窗口
        msgWindowRatio = 0.7f;
        float scrollWidthRatio = 0.5f;
        // The scroll window is half the screen wide and 70% high, against the right edge and
        // centred vertically.
        ScrollWindow.width = Screen.width * scrollWidthRatio;
        ScrollWindow.height = Screen.height * msgWindowRatio;
        ScrollWindow.x = Screen.width * (1 - scrollWidthRatio);
        ScrollWindow.y = Screen.height * (1 - msgWindowRatio) * 0.5f;

        minTouchSize = (int)(Screen.width * 0.1f);
    }

    public static void EnlargeWindow()
    {
        // Scaling truncates to whole pixels, so enlarging then shrinking does not return the exact
        // size: 80 becomes 96, then 76.
        buttonWidth = (int)(buttonWidth * 1.2f);
        buttonHeight = (int)(buttonHeight * 1.2f);
    }

    public static void ShrinkWindow()
    {
        buttonWidth = (int)(buttonWidth * 0.8f);
        buttonHeight = (int)(buttonHeight * 0.8f);
    }

    private void OnDisable()
    {
        // Saves the menu state whenever the component is disabled or destroyed.
        Debug_Menu.WriteXML();
    }

    public void OpenDebugWindow()
    {
        EnableWindow(true);
    }

    public void EnableWindow(bool b)
    {
        ShowWindow = b;
    }

    public void ToggleWindow()
    {
        ShowWindow = !ShowWindow;
    }

    public static void ShowMsgToScreen(string msg)
    {
        // Takes over OnGUI until closed; a null or empty message makes OnGUI fall back to the menu
        // on the next draw.
        showMsg = msg;
        windowType = WindowType.Window_Msg;
    }

    public static void ShowSliderWindow(SliderValueChanged cbfunc)
    {
        CB_SliderValueChanged = cbfunc;
        windowType = WindowType.Window_Slider;
    }
    
    void Update()
    {
        // A held left mouse button or the first touch gives a point, and touch wins when both
        // exist; a point at exactly (0,0) counts as no input.
        Vector2 clickPoint = Vector2.zero;

        if (Input.GetKey(KeyCode.Mouse0))
        {
            clickPoint = Input.mousePosition;
        }

        if (Input.touchCount > 0)
        {        
           clickPoint = Input.GetTouch(0).position;
        }

        if(clickPoint != Vector2.zero)
        {
            // Mouse and touch y grow upward, so y is flipped to count rows from the top. Example
            // on 900 by 600: point (450, 500) gives column 450/300 = 1, row 100/200 = 0, cell 2.
            int x = (int)clickPoint.x / (Screen.width / 3);
            int y = (int)(Screen.height - clickPoint.y) / (Screen.height / 3);
            EnqueueKey(3 * y + x + 1);
        }

		if (Input.GetKeyDown(KeyCode.F5))
		{
			ToggleWindow();
		}
    }

    private void EnqueueKey(int key)
    {
        // Holding within one cell reports the same cell every frame, so a repeat of the newest
        // entry is ignored and a press counts once.
        if (queue[queue.Length - 1] == key)
            return;

        // Shifts every entry left, dropping the oldest, so the new cell can be appended at the
        // end.
        for (int i = 0; i < queue.Length - 1; ++i)
        {
            queue[i] = queue[i + 1];
        }

        queue[queue.Length - 1] = key;
        CheckKeys();
    }

    private void CheckKeys()
    {
        // Toggles only when the queue equals Keys entry for entry, meaning the last distinct cells
        // touched were 2,3,6,9,5 in that order.
        for (int i = 0; i < Keys.Length; ++i)
        {
            if (Keys[i] != queue[i])
                return;
        }
        ToggleWindow();
    }
    
    
    void OnGUI()
    {
        if (!ShowWindow || Root == null)
            return;
        
		// Width spans the menu tree's width plus half a button, and subtracting the change from x
		// keeps the right edge fixed as columns open. Height: GetHeight of 3 gives 4 rows, raised
		// to minHeight 5, times (25 + 10) = 175 pixels.
		float newWidth = (Root.GetWidth() + 0.5f) * buttonWidth;
		float deltaWidth = newWidth - windowRect.width;
		windowRect.width = newWidth;
		
		int height = Root.GetHeight(simpleHeight) + 1;
		height = (height > minHeight ? height : minHeight) * (buttonHeight + 10);
		
		windowRect.height = height;
		windowRect.x -= deltaWidth;

        // Only one window is drawn per frame, each with its own id from GetWindowID.
        switch(windowType)
        {
            case WindowType.Window_Normal:
                // GUI.Window returns the dragged rectangle, which is stored back and then kept
                // partly on screen.
                windowRect = GUI.Window(GetWindowID(), windowRect, DrawMenu, "调试");
                AjustRectSideInWindow(ref windowRect);
                break;
               
            case WindowType.Window_Msg:
                if (!string.IsNullOrEmpty(showMsg))
                {
                    MsgWindow = GUI.Window(GetWindowID(), MsgWindow, DrawMsg, "信息");
                    AjustRect(ref MsgWindow);
                }
                else
                    windowType = WindowType.Window_Normal;
                break;

            case WindowType.Window_Slider:
                MsgWindow = GUI.Window(GetWindowID(), MsgWindow, DrawSlider, "设置");
                break;

            case WindowType.Window_Scroll:
                ScrollWindow = GUI.Window(GetWindowID(), ScrollWindow, DrawScrollWindow, "滚动");
                AjustRect(ref ScrollWindow);
                break;

            case WindowType.Window_RunTime:
                RunTimeWindow = GUI.Window(GetWindowID(), RunTimeWindow, RunTimeDebugWindow, "实时调试");
                AjustRectSideInWindow(ref RunTimeWindow);
                break;

            default:
                Debug.Log("[DebugWindow] unknow windowType. Type:" + (int)windowType);
                break;
        }
    }

    private int GetWindowID()
    {
        // Gives ids 3 to 7 for the five window types.
        return (int)windowType + 3;
    }

    // <summary>
    // 缩放至屏幕内(检查rect是否完全在屏幕内)
    // </summary>
    public void AjustRect(ref Rect rect)
    {
        // Moves the rect without resizing it; because the right and bottom checks run last, a rect
        // larger than the screen ends with a negative x or y.
        if (rect.x < 0)
            rect.x = 0;
        if (rect.x + rect.width > Screen.width)
            rect.x = Screen.width - rect.width;

        if (rect.y < 0)
            rect.y = 0;
        if (rect.y + rect.height > Screen.height)
            rect.y = Screen.height - rect.height;
    }

    // <summary>
    // 缩放至屏幕内(检查rect的边像素是否在屏幕内)
    // </summary>
    public void AjustRectSideInWindow(ref Rect rect)
    {
        // Lets the window slide off screen except for a minTouchSize strip on each side, so it can
        // still be dragged back. Example: minTouchSize 100, width 300 keeps x between -200 and
        // Screen.width - 100.
        if (rect.x < minTouchSize - rect.width)
            rect.x = minTouchSize - rect.width;
        if (rect.x + minTouchSize > Screen.width)
            rect.x = Screen.width - minTouchSize;

        if (rect.y < minTouchSize - rect.height)
            rect.y = minTouchSize - rect.height;
        if (rect.y + minTouchSize > Screen.height)
            rect.y = Screen.height - minTouchSize;
    }

    void DrawMenu(int windowId)
    {
        if (EditingMenu != null)
        {
            // These local sizes shadow the static button sizes for the edit controls, which are
            // centred in the window.
            int height = 100;
            int textFieldWidth = 150;
            int buttonWidth = 50;
            int buttonHeight = 30;
                        
            float startPosX = (windowRect.width - textFieldWidth - buttonWidth) * 0.5f;
            float startPosY = (windowRect.height - height) * 0.5f;
            Rect position = new Rect(startPosX, startPosY, textFieldWidth, height);
            
            EditinigText = GUI.TextField(position, EditinigText);
            
            Rect confirmRect = new Rect(startPosX + textFieldWidth + 10, startPosY, buttonWidth, buttonHeight);
            if(GUI.Button(confirmRect, "确定"))
            {
                // Confirm resets the button states through Root, passes the typed text to the
                // attribute as a string, invokes it, then leaves edit mode.
                Root.ResetButton(true);
                EditingMenu.attr.SetStrValue(EditinigText);
                EditingMenu.attr.Clicked();
                EditingMenu = null;
            }
            
            Rect cancelbutton = new Rect(startPosX + textFieldWidth + 10, startPosY + height - buttonHeight, buttonWidth, buttonHeight);
            if(GUI.Button(cancelbutton, "取消"))
            {
                Root.ResetButton(true);
                EditingMenu = null;
            }
        }
        else
        {
            // Draws one column per open level: starting at Root, each pass lays out the current
            // menu's children and descends into the pressed child, stopping when no child is
            // pressed.
            Debug_Menu.Menu editingMenu = Root;
            int layer = 0;

            float nextWidth = 0;
            while (editingMenu != null)
            {
                // Each button's x is (buttonWidth + widthGap) * (nextWidth - buttonSize) + 15;
                // with buttonWidth 80, nextWidth 2 and buttonSize 1 that is 82 + 15 = 97.
                nextWidth = editingMenu.GetWidth();
                // Children start on the row of the pressed parent unless simpleHeight puts every
                // column at the top.
                int index = simpleHeight ? 0 : layer;

                var subMenus = editingMenu.SubMemus;
                editingMenu = null;
                foreach (var menu in subMenus)
                {
                    DebugAttribute attr = menu.Value.attr;

                    Rect rect = new Rect(
                        (buttonWidth + widthGap) * (nextWidth - menu.Value.buttonSize) + beginWidthOffset,
                        (buttonHeight + heightGap) * index + beginHeightOffset,
                        buttonWidth * menu.Value.buttonSize,
                        buttonHeight);

                    GUIContent gContent = null;
                    if (attr != null)
                    {
                        switch (attr.paramType)
                        {
                            case DebugAttribute.ParamType.Bool:
                                {
                                    // Bool values are read again every frame so the check or cross
                                    // label follows the current value.
                                    attr.ReadAttrValue();
                                    if ((bool)attr.paramObj)
                                        gContent = new GUIContent("√ " + menu.Key);
                                    else
                                        gContent = new GUIContent("× " + menu.Key);
                                }
                                break;
                            default:
                                gContent = new GUIContent(menu.Key);
                                break;
                        }
                    }
                    else
                        gContent = new GUIContent(menu.Key);

                    // An editable parameter enters edit mode with its current value, other
                    // attributes fire at once, and a plain submenu opens or closes.
                    if (GUI.Button(rect, gContent))
                    {
                        if (attr != null)
                        {
                            if (attr.ParamEditable)
                            {
                                EditingMenu = menu.Value;
                                attr.ReadAttrValue();
                                EditinigText = attr.ParamObject == null ? "" : attr.ParamObject.ToString();
                            }
                            else
                            {
                                Root.ResetButton(true);
                                attr.Clicked();
                            }
                        }
                        else
                        {
                            // Both branches reset the siblings through the parent, and only a
                            // button that was not pressed is then set pressed, so a second click
                            // closes it.
                            bool lastState = menu.Value.isPressed;
                            if (lastState)
                            {
                                menu.Value.parent.ResetButton(true);
                            }
                            else
                            {
                                menu.Value.parent.ResetButton(true);
                                menu.Value.isPressed = true;
                            }
                        }
                    }

                    // When several children are pressed, the last one drawn becomes the next
                    // level.
                    if (menu.Value.isPressed)
                    {
                        editingMenu = menu.Value;
                        layer = index;
                    }

                    index++;

                }
            }
            // Called after the buttons so they still receive clicks; the rect covers the whole
            // window.
            if(allowDrag) GUI.DragWindow(new Rect(0f, 0f, Screen.width, Screen.height));
        }
    }

    private void DrawMsg(int windowId)
    { 
        msgWindowScrollPos = GUILayout.BeginScrollView(msgWindowScrollPos);
        // The returned text is discarded, so edits in the area do not change showMsg.
        GUILayout.TextArea(showMsg);
        GUILayout.EndScrollView();

        // draw close btn.
        if (GUI.Button(new Rect(MsgWindow.width * 0.93f, 5, 40, 30), new GUIContent("关闭"), GUIStyle.none))
        {
            showMsg = null;
            windowType = WindowType.Window_Normal;
        }

        if (allowDrag)
            GUI.DragWindow(new Rect(0f, 0f, Screen.width, Screen.height));
    }

    private void RunTimeDebugWindow(int windowId)
    {
        float windowWidth = RunTimeWindow.width;
        // Row button width is 5% of the window, held between 30 and 50 pixels.
        float btnWidth = Mathf.Clamp(windowWidth * 0.05f, 30, 50);

        for (int i = 0; i < commands.Count; ++i)
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button(" X ", GUILayout.Width(btnWidth)))
            {
                // Stepping i back keeps the loop on the row that moved into this index, and the
                // row already begun is closed before continuing.
                commands.RemoveAt(i--);
                GUILayout.EndHorizontal();
                continue;
            }
            if (addFocus && i == (commands.Count - 1))
            {
                // The newest row gets keyboard focus once, through the control name set just
                // before its field.
                GUI.SetNextControlName("text");
                string name = "";
                GUILayout.TextField(name, GUILayout.Width(windowWidth * 0.4f));
                GUI.FocusControl("text");
                addFocus = false;
            }
            else
            {
                commands[i] = GUILayout.TextField(commands[i], GUILayout.Width(windowWidth * 0.4f));
            }

            GUILayout.Space(windowWidth * 0.1f);

            string result = "结果";
            GUILayout.TextField(result, GUILayout.Width(windowWidth * 0.3f));
            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();
        }

        GUILayout.BeginHorizontal();

        string text = "";
        GUILayout.Label(text, GUILayout.Width(btnWidth));

        string comamnd = "";
        comamnd = GUILayout.TextField(comamnd, GUILayout.Width(windowWidth * 0.4f));
        
        GUILayout.Space(windowWidth * 0.1f);

        string result2 = "";
        GUILayout.TextField(result2, GUILayout.Width(windowWidth * 0.3f));

        // Any text typed into the bottom field adds an empty row and requests focus; that field
        // starts empty again every frame.
        if (!string.IsNullOrEmpty(comamnd))
        {
            commands.Add("");
            addFocus = true;
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private void DrawSlider(int windowID)
    {
    }

    void DrawScrollWindow(int windowID)
    {
        //滚动区域
        ScrollWindowScrollPos = GUILayout.BeginScrollView(ScrollWindowScrollPos);
        GUILayout.BeginVertical();
        // Leaves a row at the top of the scroll view for the search field and buttons drawn over
        // it.
        GUILayout.Space(buttonHeight);

        StringBuilder sb = new StringBuilder();
        bool isSearching = !string.IsNullOrEmpty(searchText);
        // Both sides are lowered so the search ignores case; the text is rebuilt every frame, one
        // line per non-null entry.
        string lowDes = isSearching ? searchText.ToLower() : null;
        if (scrollMsgList != null)
        {
            foreach (var msg in scrollMsgList)
            {
                if (msg == null)
                    continue;
                if (isSearching)
                {
                    if (msg.ToLower().Contains(lowDes))
                    {
                        sb.Append(msg);
                        sb.Append("\n"); 
                    }
                }
                else
                {
                    sb.Append(msg);
                    sb.Append("\n");
                }
            }
        }
        GUILayout.TextArea(sb.ToString());
        GUILayout.EndVertical();
        GUILayout.EndScrollView();

        // 清除btn.
        if(GUI.Button(new Rect(ScrollWindow.width * 0.93f - 60, 5, 40, 30), new GUIContent("清除"), GUIStyle.none))
        {
            if(scrollMsgList != null)
            {
                scrollMsgList.Clear();
            }
        }

        // 关闭btn.
        if (GUI.Button(new Rect(ScrollWindow.width * 0.93f, 5, 40, 30), new GUIContent("关闭"), GUIStyle.none))
        {
            // Close drops the list, fires and clears the callback, and raises currentScrollId so
            // pushes with the old id are ignored.
            scrollMsgList = null;
            if (OnScrollWindowClosed != null)
            {
                OnScrollWindowClosed();
                OnScrollWindowClosed = null;
            }
            currentScrollId++;
            windowType = WindowType.Window_Normal;
        }

        // The search field sits in the title row, left of the clear and close buttons.
        searchText = GUI.TextField(new Rect(ScrollWindow.width * 0.1f, 5, ScrollWindow.width * 0.3f, buttonHeight), searchText);
        if (allowDrag) GUI.DragWindow(new Rect(0f, 0f, Screen.width, Screen.height));
    }

    /// <summary>
    /// 打开滚动窗口
    /// </summary>
    /// <param name="OnWindowClose">滚动窗口关闭回调</param>
    /// <returns>用来标识是哪个窗口的消息</returns>
    public static int OpenScrollWindow(Action OnWindowClose)
    {
        // Any previous owner is notified that its window is gone before the new one takes over; a
        // null callback is logged but still accepted. Returns the session id PushScrollMsg must be
        // given: with id 4 current, this returns 5.
        if (OnScrollWindowClosed != null)
        {
            OnScrollWindowClosed();
        }
        if (OnWindowClose == null)
        {
            Debug.LogError("No Close CallBack Warning!");
        }
        OnScrollWindowClosed = OnWindowClose;
        Instance.ShowWindow = true;
        windowType = WindowType.Window_Scroll;
        scrollMsgList = null;
        return ++currentScrollId;
    }

    public static void PushScrollMsg(int requesId, List<string> msgList)
    {
        // Pushes with a stale id are dropped; the list is kept by reference, so later additions by
        // the caller show on the next draw.
        if (requesId != currentScrollId)
            return;
        scrollMsgList = msgList;        //显示
        ScrollWindowScrollPos = new Vector2(0, 5000);       //滑动到底部
    }
}
