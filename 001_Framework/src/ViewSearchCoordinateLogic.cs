/*
 * Backs the coordinate search dialog. Three input fields keep countryId, positionX and positionY
 * current as the player types, and X and Y are limited to whole numbers below the map width.
 * Jump2Coordinate clamps the position into the map, queues a camera move to that tile for when the
 * coordinateInfo dialog closes, and then closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using UnityEngine.EventSystems;

public class ViewSearchCoordinateLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null between pooled uses.
    /// </summary>
    private static ViewSearchCoordinateLogic instance;
    [HideInInspector]
    public long countryId;
    [HideInInspector]
    public int positionX;
    [HideInInspector]
    public int positionY;

    private ViewSearchCoordinateLogic()
    {

    }

    public static ViewSearchCoordinateLogic Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void StartBegin()
    {
        // TryParse writes 0 into the field when the text does not parse, so clearing a box resets
        // its value to 0.
        transform.FindChild("InputField_countryID").GetComponent<InputField>().onValueChanged.AddListener((string value) =>
        {
            long.TryParse(value, out countryId);
        });

        InputField _x = transform.FindChild("InputField_Xnum").GetComponent<InputField>();
        _x.onValidateInput += (OnValidateInput);
        _x.onValueChanged.AddListener((string value) =>
        {
            int.TryParse(value, out positionX);
        });

        InputField _y = transform.FindChild("InputField_Ynum").GetComponent<InputField>();
        _y.onValidateInput += (OnValidateInput);
        _y.onValueChanged.AddListener((string value) =>
        {
            int.TryParse(value, out positionY);
        });
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        string key = dataBind.key;
        switch (key)
        {
            // btn_go gets no listener here.
            case "btn_go":
                break;
        }
    }

    /// <summary>
    /// Returning '\0' drops the typed character. The check appends the new character to the whole
    /// text: with a map width of 500, '9' after 49 gives 499 and is kept, while '0' after 50 gives
    /// 500 and is dropped. A lone minus sign fails the parse, so negative values cannot be typed.
    /// </summary>
    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        int c = 0;
        if (!int.TryParse(text + addedChar, out c))
        {
            return '\0';
        }
        if (c >= ATiledMap.Instance.worldMap.width)
        {
            return '\0';
        }

        return addedChar;
    }


    /// <summary>
    /// Clamps each axis to the range bufferDistance to size + 1 - bufferDistance, writing the
    /// result back to the fields; with a buffer of 10 and a width of 500, an X of 3 becomes 10 and
    /// 600 becomes 491.
    /// </summary>
    public void Jump2Coordinate()
    {
        if (positionX < ATiledMap.bufferDistance)
        {
            positionX = ATiledMap.bufferDistance;
        }
        if (positionY < ATiledMap.bufferDistance)
        {
            positionY = ATiledMap.bufferDistance;
        }
        if (positionX > ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance)
        {
            positionX = ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance;
        }
        if (positionY > ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance)
        {
            positionY = ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance;
        }

        Vector2 clickedTileCoordinate;
        Vector3 world3D;
        clickedTileCoordinate = new Vector2(positionX, positionY);
        Vector2 Pos = MapTool.Tile2World(clickedTileCoordinate);
        world3D = new Vector3(Pos.x, Pos.y, Camera.main.transform.position.z);
        // The move is registered as a close callback before the dialog is closed, so it runs once
        // the dialog is gone; the camera keeps its own z.
        AUIManager.openedDialogs["coordinateInfo"].AddClosed((d) =>
        {
                ViewHUDLogic.Instance.LetsGoHome(world3D, clickedTileCoordinate, true, false, null, true);
                
        });

        AUIManager.CloseDialog("coordinateInfo");
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
