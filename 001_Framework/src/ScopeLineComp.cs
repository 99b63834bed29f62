/*
 * Outlines a rectangular tile area with the attached LineRenderer. SetScope stores a centre and a
 * size in tile units and flags a recalculation. The next Update converts four corners to world
 * positions once, and Awake sets the flag so the first frame draws the initial scope.
 */
using UnityEngine;

public class ScopeLineComp : MonoBehaviour {

    public Vector2 mTCenter; //中心点tile坐标
    public Vector2 mSize; //tile坐标单位

    protected LineRenderer lineComp;
    protected bool mNeedReCal = false;

    public float lineDepth = 0.2f;

    private void Awake()
    {
        mNeedReCal = true;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (mNeedReCal)
        {
            UpdateScope();
            mNeedReCal = false;
        }
    }


    public void SetScope(Vector2 tcenter, Vector2 tSize)
    {
        mTCenter = tcenter;
        mSize = tSize;
        mNeedReCal = true;
    }

    public void SetColor(Color color)
    {
        // lineComp is assigned only in UpdateScope, so this needs an Update to have run first.
        lineComp.SetColors(color, color);
    }

    protected void UpdateScope()
    {
        lineComp = gameObject.GetComponent<LineRenderer>();

        // For centre (10,10) and size (2,2), the corners are (8,8), (11,8), (13,13) and (8,13).
        // The fifth position repeats the first to close the outline.
        Vector3 scopeMin = mTCenter - mSize;
        Vector3 scopeMax = scopeMin;
        scopeMax.x = mTCenter.x + mSize.x -1;

        Vector3 multiMax = mTCenter + mSize;
        multiMax.y += 1;
        multiMax.x += 1;
        Vector3 multiMin = multiMax;
        multiMin.x = mTCenter.x - mSize.x;

        Vector3 scopeMinPos = (Vector3)MapTool.Tile2World(scopeMin);
        Vector3 scopeMaxPos = (Vector3)MapTool.Tile2World(scopeMax);
        Vector3 multiMaxPos = (Vector3)MapTool.Tile2World(multiMax);
        Vector3 multiMinPos = (Vector3)MapTool.Tile2World(multiMin);

        float fDepth;
        multiMinPos.z = fDepth = -lineDepth;
        multiMaxPos.z = fDepth = fDepth;
        scopeMaxPos.z = fDepth = fDepth;
        scopeMinPos.z = fDepth ;

        lineComp.SetPosition(0, scopeMinPos);
        lineComp.SetPosition(1, scopeMaxPos);
        lineComp.SetPosition(2, multiMaxPos);
        lineComp.SetPosition(3, multiMinPos);
        lineComp.SetPosition(4, scopeMinPos);
    }

}
