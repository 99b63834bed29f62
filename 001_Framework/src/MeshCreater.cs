/*
 * Builds mesh geometry for map tiles. CreateMesh lays out a row-by-column grid in an isometric
 * pattern, spacing tile centres by the useful tile size and sizing each tile by the actual tile
 * size. For each tile it appends four vertices, four UVs and six indices, shaped as either a
 * rectangle or a rhombus, and then writes the lists to this object's MeshFilter mesh. The
 * argument-less CreateMesh reads the grid size from two input fields, and
 * CreateSingleRectangleTile replaces the mesh with one centred rectangle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MeshCreater : MonoBehaviour {

    /// <summary>
    /// Useful sizes set the spacing between tile centres; actual sizes set each tile's drawn
    /// extent.
    /// </summary>
    public float usefulTileWidth = 25.6f;
    public float usefulTileheight = 12.8f;
    private float usefulWcount = 1;
    private float  usefulHcount = 1;

    /// <summary>
    /// These two are static, so the scaling in CreateMesh changes them for every MeshCreater
    /// instance.
    /// </summary>
    public static float actualTileWidth = 25.6f;
    public static float actualTileheight= 12.8f;
    private float actualWcount = 1;
    private float actualHcount = 1;
    public bool rectangle = true;
    const int Rectangle_Vertex_Num = 4;
    const int Rhombus_Vertex_Num = 4;
    const int Triangle_Vertex_Num = 6;

    public void CreateMesh()
    {
        Transform canvasTransform = GameObject.Find("UICamera").transform;
        // Row and column counts come from the Text children of InputFieldX and InputFieldY under
        // the UICamera object. int.Parse throws a FormatException if the text is not an integer.
        int row = int.Parse((canvasTransform.FindChild("InputFieldX").FindChild("Text").GetComponent<Text>().GetSourceText()));
        int col = int.Parse((canvasTransform.FindChild("InputFieldY").FindChild("Text").GetComponent<Text>().GetSourceText()));
        CreateMesh(row, col);
    }

    public void CreateMesh(int row,int col) {
	    // Sizes are multiplied by the count fields; with the counts at 1 the sizes stay as set.
	    usefulTileWidth=usefulWcount*usefulTileWidth;
        usefulTileheight=usefulHcount*usefulTileheight;

        actualTileWidth=actualWcount*actualTileWidth;
        actualTileheight=actualHcount*actualTileheight;

        List<Vector3> verticesList = new List<Vector3>();//包含vertices的集合
        List<Vector2> uvsList = new List<Vector2>();//包含Uvs的集合
        List<int> trianglesList = new List<int>();//包含triangles的集合

        int count = 0;
        // A row or column count of zero or less adds no tiles, so empty arrays are written to the
        // mesh.
        for (int rowIndex = 0; rowIndex < row; ++rowIndex)
        {
            float posStartX = -rowIndex * usefulTileWidth / 2.0f;
            float posStartY = -rowIndex *usefulTileheight / 2.0f;
            for (int colIndex = 0; colIndex < col; ++colIndex)
            {
                // Each row shifts the start half a tile left and down, and each column moves half
                // a tile right and down. With 25.6 by 12.8 tiles, row 1 column 2 sits at (12.8,
                // -19.2).
                Vector2 pos =new Vector2(colIndex * usefulTileWidth/2  + posStartX, -colIndex *usefulTileheight/2  + posStartY);
                Vector2 _uv=new Vector2(0,0);
                if (rectangle)
                {
                    AddRectangleTile(pos, _uv, verticesList, uvsList, trianglesList, ref count);
                }
                else {
                    AddRhombusTile(pos, _uv, verticesList, uvsList, trianglesList, ref count);
                }
                
            }
        }

        Mesh mesh = this.GetComponent<MeshFilter>().mesh;
        // Vertices are assigned before triangles so that the indices refer to vertices already
        // present in the mesh.
        mesh.vertices = verticesList.ToArray();
        mesh.uv = uvsList.ToArray();
        mesh.triangles = trianglesList.ToArray();
    }

    //添加矩形顶点信息
    protected void AddRectangleTile(Vector2 pos, Vector2 _uv,  List<Vector3> verticesList, List<Vector2> uvsList,  List<int> trianglesList,ref int count)
    {

        Vector3[] vertices = new Vector3[Rectangle_Vertex_Num]{
            new Vector3 (pos.x - actualTileWidth/2,pos.y+actualTileheight/2,0),
            new Vector3 (pos.x - actualTileWidth/2,pos.y - actualTileheight/2,0),
            new Vector3 (pos.x+ actualTileWidth/2, pos.y - actualTileheight/2,0),
            new Vector3 (pos.x + actualTileWidth/2,pos.y+actualTileheight/2,0)
        };

        verticesList.Add(vertices[0]);
        verticesList.Add(vertices[1]);
        verticesList.Add(vertices[2]);
        verticesList.Add(vertices[3]);

        Vector2[] uvs = new Vector2[Rectangle_Vertex_Num]{
            new Vector2( 0,1),
            new Vector2( 0,0),
            new Vector2( 1,0),
            new Vector2( 1,1)
        };

        uvsList.Add(uvs[0]);
        uvsList.Add(uvs[1]);
        uvsList.Add(uvs[2]);
        uvsList.Add(uvs[3]);

      
        // count is the number of tiles already added, so this tile's indices start at 4 × count.
        // The third tile (count 2) uses 8, 11, 10 and 8, 10, 9, which splits the quad along its
        // top-left to bottom-right diagonal.
        int[] triangles =new int[Rectangle_Vertex_Num + 2]{
            Rectangle_Vertex_Num*count, 3+Rectangle_Vertex_Num * count,2+Rectangle_Vertex_Num * count ,
            Rectangle_Vertex_Num * count, 2 + Rectangle_Vertex_Num * count, 1 + Rectangle_Vertex_Num*count};
        trianglesList.Add(triangles[0]);
        trianglesList.Add(triangles[1]);
        trianglesList.Add(triangles[2]);
        trianglesList.Add(triangles[3]);
        trianglesList.Add(triangles[4]);
        trianglesList.Add(triangles[5]);
        count++;
    }

    //添加菱形顶点信息
    protected void AddRhombusTile(Vector2 pos, Vector2 _uv, List<Vector3> verticesList, List<Vector2> uvsList,  List<int> trianglesList,ref int count)
    {

        // Vertices run top, left, bottom, right around the tile centre. The shared index pattern
        // therefore forms the triangles top-right-bottom and top-bottom-left, splitting the
        // diamond along its vertical axis.
        Vector3[] vertices = new Vector3[Rectangle_Vertex_Num]{
            new Vector3 ((float)(pos.x ),pos.y+actualTileheight/2,0),
            new Vector3 (pos.x - actualTileWidth/2,pos.y,0),
            new Vector3 (pos.x, pos.y - actualTileheight/2,0),
            new Vector3 (pos.x+ actualTileWidth/2, pos.y,0)
        };

        verticesList.Add(vertices[0]);
        verticesList.Add(vertices[1]);
        verticesList.Add(vertices[2]);
        verticesList.Add(vertices[3]);

        // Every rhombus vertex maps to UV (0,0), so the whole tile samples one point of the
        // texture.
        Vector2[] uvs = new Vector2[Rectangle_Vertex_Num]{
            new Vector2( 0,0),
            new Vector2( 0,0),
            new Vector2( 0,0),
            new Vector2( 0,0)
        };

        uvsList.Add(uvs[0]);
        uvsList.Add(uvs[1]);
        uvsList.Add(uvs[2]);
        uvsList.Add(uvs[3]);

      
        int[] triangles =new int[Rectangle_Vertex_Num + 2]{
            Rectangle_Vertex_Num*count, 3+Rectangle_Vertex_Num * count,2+Rectangle_Vertex_Num * count ,
            Rectangle_Vertex_Num * count, 2 + Rectangle_Vertex_Num * count, 1 + Rectangle_Vertex_Num*count};
        trianglesList.Add(triangles[0]);
        trianglesList.Add(triangles[1]);
        trianglesList.Add(triangles[2]);
        trianglesList.Add(triangles[3]);
        trianglesList.Add(triangles[4]);
        trianglesList.Add(triangles[5]);
        count++;
    }

    //创建单个矩形图块网格
    public void CreateSingleRectangleTile()
    {
        List<Vector3> verticesList = new List<Vector3>();//包含vertices的集合
        List<Vector2> uvsList = new List<Vector2>();//包含Uvs的集合
        List<int> trianglesList = new List<int>();//包含triangles的集合
        // This is the same quad AddRectangleTile makes at position zero with count 0, but it
        // replaces the mesh rather than adding to a grid.
        Vector3[] vertices = new Vector3[Rectangle_Vertex_Num]{
            new Vector3 (-actualTileWidth/2,actualTileheight/2,0),
            new Vector3 (-actualTileWidth/2,-actualTileheight/2,0),
            new Vector3 (actualTileWidth/2, -actualTileheight/2,0),
            new Vector3 (actualTileWidth/2,actualTileheight/2,0)
        };
           
        verticesList.Add(vertices[0]);
        verticesList.Add(vertices[1]);
        verticesList.Add(vertices[2]);
        verticesList.Add(vertices[3]);
        Vector2[] uvs = new Vector2[Rectangle_Vertex_Num]{
            new Vector2( 0,1),
            new Vector2( 0,0),
            new Vector2( 1,0),
            new Vector2( 1,1)
        };

        uvsList.Add(uvs[0]);
        uvsList.Add(uvs[1]);
        uvsList.Add(uvs[2]);
        uvsList.Add(uvs[3]);
        int[] triangles =new int[Rectangle_Vertex_Num + 2]{
            0, 3,2,
            0, 2, 1 };
        trianglesList.Add(triangles[0]);
        trianglesList.Add(triangles[1]);
        trianglesList.Add(triangles[2]);
        trianglesList.Add(triangles[3]);
        trianglesList.Add(triangles[4]);
        trianglesList.Add(triangles[5]);

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.vertices =verticesList.ToArray();
        mesh.uv =uvsList.ToArray();
        mesh.triangles =trianglesList.ToArray();;

    }

}
