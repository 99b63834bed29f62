/*
 * Drives the add-or-edit dialog for a favorite map coordinate, keeping the chosen position, name,
 * icon ID and type in public fields. StartBegin closes the world dialog, then seeds the name and
 * icon ID from one of two places: the favorite selected in ViewMyFavoriteCoordinatesLogic (EDIT),
 * or ViewWorldObjectLogic (any other request type). Bind fills the position label, wires the name
 * field and stores the three type toggles. StartEnd then dereferences those stored toggles, so it
 * relies on the btn_sign, btn_friend and btn_enemy bindings having run before it. The static
 * instance is set on Awake and OnSpawn and cleared on OnDeSpawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewAddFavoriteCoordLogic : UIViewDataBind
{
    // Properties
    public int coordinatePosition;
    public string coordinateName;
    public string coordinateIconID;
    public CoordinateType coordinateType;

    private ViewMyFavoriteCoordinatesLogic logicInstance;
    private GameObject toggleSIGN;
    private GameObject toggleENEMY;
    private GameObject toggleFRIEND;
    /// <summary>
    /// While this view is out of the pool, this points at the live view; Instance returns null
    /// after OnDeSpawn.
    /// </summary>
    private static ViewAddFavoriteCoordLogic instance;
    private ViewAddFavoriteCoordLogic()
    {
    }
    public static ViewAddFavoriteCoordLogic Instance
    {
        get
        {
            return instance;
        }
    }
    // functions
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }
    public override void StartBegin()
    {
        Framework.AUIManager.CloseDialog("modulesDialogWorld");
        if (FavoriteCoordinate.requestType == FavoriteCoordinate.RequestTypeChoose.EDIT)
        {
            this.logicInstance = ViewMyFavoriteCoordinatesLogic.Instance;
            // The chained assignment writes the favorite's name into the field's placeholder and
            // into coordinateName in one step.
            coordinateName = Framework.ZaldeVexTools.FindDeepChild(gameObject.transform,
                "Placeholder").GetComponent<Text>().text = logicInstance.selectedFavoriteCoordinate.name;
            coordinateIconID = logicInstance.selectedFavoriteCoordinate.iconID;
        }
        else
        {
            // Cleared outside EDIT mode; only the EDIT branches in StartEnd and Bind read
            // logicInstance.
            logicInstance = null;
            coordinateName = ViewWorldObjectLogic.Instance.coordinateName;
            coordinateIconID = ViewWorldObjectLogic.Instance.coordinateIconID;
            // Add mode always starts as SIGN, matching the SIGN toggle that StartEnd switches on;
            // in EDIT mode the type is set later by StartEnd.
            coordinateType = CoordinateType.SIGN;
        }
    }
    public override void StartEnd()
    {
        // All three toggles are cleared first. In EDIT mode a type outside the three cases leaves
        // every toggle off and coordinateType at whatever value it already held.
        this.toggleSIGN.GetComponent<Toggle>().isOn = false;
        this.toggleENEMY.GetComponent<Toggle>().isOn = false;
        this.toggleFRIEND.GetComponent<Toggle>().isOn = false;
        if (FavoriteCoordinate.requestType == FavoriteCoordinate.RequestTypeChoose.EDIT)
        {
            // init type
            CoordinateType type = this.logicInstance.selectedFavoriteCoordinate.type;
            switch (type)
            {
                case CoordinateType.SIGN:
                    coordinateType = CoordinateType.SIGN;
                    this.toggleSIGN.GetComponent<Toggle>().isOn = true;
                    break;
                case CoordinateType.FRIEND:
                    coordinateType = CoordinateType.FRIEND;
                    this.toggleFRIEND.GetComponent<Toggle>().isOn = true;
                    break;
                case CoordinateType.ENEMY:
                    coordinateType = CoordinateType.ENEMY;
                    this.toggleENEMY.GetComponent<Toggle>().isOn = true;
                    break;
                default:
                    break;
            }
        }
        else
        {
           this.toggleSIGN.GetComponent<Toggle>().isOn = true;
        }
    }
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "num_coordinate":
                // ADD reads the tile of the world object currently open; e.g. tilePos (12,34)
                // gives the label "X:12,Y:34" plus the packed position from Coordinate2Position.
                // Both conditions are checked separately, so any other request type leaves the
                // label and coordinatePosition untouched.
                if (FavoriteCoordinate.requestType == FavoriteCoordinate.RequestTypeChoose.ADD)
                {
                    WorldBaseObject baseObject = ANetModulesDataAtlas.currentWorldObject;
                    Vector2 tilePos = baseObject.linkedTile.tilePos;
                    coordinatePosition = MapTool.Coordinate2Position(tilePos);
                    dataBind.Text.text = string.Format("X:{0},Y:{1}",(int)tilePos.x, (int)tilePos.y);
                }
                if (FavoriteCoordinate.requestType == FavoriteCoordinate.RequestTypeChoose.EDIT)
                {
                    // EDIT goes the other way, unpacking the stored position back into X and Y for
                    // display.
                    coordinatePosition = logicInstance.selectedFavoriteCoordinate.position;
                    Vector2 coordinate = MapTool.Position2Coordinate(coordinatePosition);
                    dataBind.Text.text = string.Format("X:{0},Y:{1}",
                        (int)coordinate.x, (int)coordinate.y);
                }
                break;
            case "InputField_name":
                // Every typed change overwrites coordinateName; if the user never types, the name
                // seeded in StartBegin stays.
                dataBind.GetComponent<InputField>().onValueChanged.AddListener((value) => 
                {
                    this.coordinateName = value;
                });
                ((Text)dataBind.transform.FindChild("Placeholder").GetComponent<Text>()).text = this.coordinateName;
                break;
            case "btn_sign":
                this.toggleSIGN = dataBind.gameObject;
                // Only the switched-on event is handled, so the off event from the previously
                // selected toggle cannot overwrite coordinateType; the friend and enemy toggles
                // follow the same rule.
                dataBind.GetComponent<Toggle>().onValueChanged.AddListener((isOn) => 
                {
                    if (isOn)
                    {
                        this.coordinateType = CoordinateType.SIGN;
                    }
                });
                break;
            case "btn_friend":
                this.toggleFRIEND = dataBind.gameObject;
                dataBind.GetComponent<Toggle>().onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        this.coordinateType = CoordinateType.FRIEND;
                    }
                });
                break;
            case "btn_enemy":
                this.toggleENEMY = dataBind.gameObject;
                dataBind.GetComponent<Toggle>().onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        this.coordinateType = CoordinateType.ENEMY;
                    }
                });
                break;
            default:
                break;
        }
        yield break;
    }
    //在后台缓冲池取出时调用
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    //在对象进入后台缓冲池时调用
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base call so Instance stays null while this object sits in the pool.
        instance = null;
    }
}
