/*
 * Draws an expedition route as a flat strip and moves a marker along it. Start needs linkedLine to
 * be set beforehand by Line.CreateLine. It turns the route's tile endpoints into world points,
 * derives the length and speed, builds the strip mesh, orients it, spawns the marker under the UI
 * root and writes parameters into the vertex colours. Update advances currenPosition by speed
 * times frame time and moves the marker, and Destroy removes both the marker and the strip.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
public class LineVisualizer : MonoBehaviour {

    public static readonly string PathArmyPrefab2 = "default/Game/Prefabs/WorldMap/UAV";

    //然您编辑器中调整
    public float speedFactor;
    //然您编辑器中调整
    public float repeatFactor;
    //然您编辑器中调整
    public float lineWidth;
    //根据路径传进来的起始点和终止点计算好
    private float lineLength;    //线的长度
    public Vector2 startWorld;
    public Vector2 endinWorld;
    private Mesh lineMesh;
    public Line linkedLine;
    public Transform linkedPlane;
    private Vector2 direction;
    private float theta;
    private float simulationSpeed;
    private Vector2 currenPosition;

    void Start() {
        if (linkedLine != null) {
            // Half a tile is added, so tile (3,4) is converted as (3.5,4.5) instead of at its
            // integer coordinate.
            startWorld = MapTool.Tile2World(new Vector2(linkedLine.startTile.x + 0.5f, linkedLine.startTile.y + 0.5f));
            endinWorld = MapTool.Tile2World(new Vector2(linkedLine.endinTile.x + 0.5f, linkedLine.endinTile.y + 0.5f));
            currenPosition = startWorld;
            direction = endinWorld - startWorld;
            lineLength = direction.magnitude;
            // World units per second: a 100-unit route with totalTime 50 gives 2.
            simulationSpeed = lineLength / linkedLine.totalTime;
            // SetMesh needs lineLength first, and SetParameters writes into the lineMesh that
            // SetMesh creates, so this order matters.
            SetMesh(startWorld, endinWorld);
            SetDirection();
            SetPlane();
            SetParameters();
        }
    }
  
    private void SetDirection() {
            theta = MapTool.SetDirection(this.transform.GetChild(0),direction);
    }

    private void SetPlane() {
        linkedPlane = GameObject.Instantiate(AResource.Load<GameObject>(PathArmyPrefab2)).transform;
        linkedPlane.SetParent(AUIManager.instance.uiRoot.transform);
        linkedPlane.localPosition = ZaldeVexTools.WorldToUI(currenPosition, 0);
        for (int i = 2; i < linkedPlane.childCount; i++) {
            linkedPlane.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void SetMesh(Vector2 startWorld,Vector2 endinWorld) {
        Transform meshTransform = this.transform.GetChild(0);
        meshTransform.localPosition=new Vector3(startWorld.x, startWorld.y);
        lineMesh = meshTransform.GetComponent<MeshFilter>().mesh;
        List<Vector3> vertices = new List<Vector3>();
        if (lineWidth == 0) {
            lineWidth = 2;
        }
        // The strip runs along local +x from the child's origin, lineLength long and lineWidth
        // thick. Its orientation comes from the same child transform that SetDirection passes to
        // MapTool.SetDirection.
        vertices.Add(new Vector3(0, lineWidth /2, 0));
        vertices.Add(new Vector3(0, -lineWidth /2, 0));
        vertices.Add(new Vector3(lineLength, -lineWidth /2, 0));
        vertices.Add(new Vector3(lineLength, lineWidth /2, 0));
        lineMesh.vertices = vertices.ToArray();
        List<int> triangles = new List<int>();
        triangles.Add(0);
        triangles.Add(3);
        triangles.Add(2);
        triangles.Add(0);
        triangles.Add(2);
        triangles.Add(1);
        lineMesh.triangles = triangles.ToArray();
        int totalCount = 5;
        int reverseCount = 1;
        List<Vector2> uvs = new List<Vector2>();
        // With totalCount 5 and reverseCount 1, the top edge gets v = 7/10 and the bottom edge v =
        // 6/10, so the strip samples the 0.6 to 0.7 band of the texture.
        uvs.Add(new Vector2(0, (2 * totalCount - 2 * reverseCount - 1) / (2f * totalCount)));
        uvs.Add(new Vector2(0, (2 * totalCount - 2 * reverseCount - 2) / (2f * totalCount)));
        uvs.Add(new Vector2(1, (2 * totalCount - 2 * reverseCount - 2) / (2f * totalCount)));
        uvs.Add(new Vector2(1, (2 * totalCount - 2 * reverseCount - 1) / (2f * totalCount)));
        lineMesh.uv = uvs.ToArray();
    }

    private void SetParameters() {

        // The colour channels carry numbers, not colours. r is lineLength over repeatFactor (a
        // 100-unit line with repeatFactor 20 gives 5), g is simulationSpeed plus speedFactor, and
        // all four vertices get the same values.
        float repeatTime = lineLength / repeatFactor;
        Color[] colors = new Color[4];
        for (int i = 0; i < colors.Length; i++) {
            colors[i] = Color.white;
            colors[i].r = repeatTime;
            colors[i].g = simulationSpeed+speedFactor;
        }
        lineMesh.colors = colors;
    }
    public void Destroy() {
        lineMesh = null;
        linkedLine = null;
        if (linkedPlane != null) {
            GameObject.Destroy(linkedPlane.gameObject);
        }
        if (gameObject != null) {
            GameObject.Destroy(this.gameObject);
        }
    }

    void Update () {
        Vector2 startTile = MapTool.World2Tile(currenPosition);
        float speed = simulationSpeed;
        float distance = speed * Time.deltaTime;
        // Step sizes come from theta and their signs from direction. With speed 10 and a 0.1 s
        // frame the distance is 1, and for direction (-3,4) with |cos| 0.6 and |sin| 0.8 the step
        // is (-0.6, 0.8).
        float paramX = Mathf.Abs(distance * Mathf.Cos(theta));
        if(direction.x < 0) {
            paramX = -paramX;
        }
        float paramY = Mathf.Abs(distance * Mathf.Sin(theta));
        if (direction.y < 0) {
            paramY = -paramY;
        }
        currenPosition += new Vector2(paramX, paramY);
        linkedPlane.localPosition = ZaldeVexTools.WorldToUI(currenPosition, 0);
    }
}
