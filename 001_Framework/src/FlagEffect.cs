/*
 * Animates a mesh like a waving flag by offsetting each vertex's height with sine waves of time
 * and position. Vertex positions are captured once, and every frame's offsets are computed from
 * them. The last 16 vertices are left at their base positions.
 */
using UnityEngine;

public class FlagEffect : MonoBehaviour {

	private Vector3[] baseHeight;
	
	public bool isUseOriginal = false;
	public float scale = 2f;
	public float speed = 2f;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		// The mesh property gives this renderer its own mesh instance, so edits do not affect
		// other objects that share the asset.
		Mesh mesh = GetComponent<MeshFilter>().mesh;

		// The base positions are captured on the first frame only, so the waves never build up
		// across frames.
		if (baseHeight == null)
		{
			baseHeight = mesh.vertices;
		}

		Vector3[] vertices = new Vector3[baseHeight.Length];
       
		for (int i = 0; i < vertices.Length - 16; i++)
		{
			Vector3 vertex = baseHeight[i];
			if (isUseOriginal)
			{
				// One wave whose phase depends on x+y+z, with amplitude scale.
				vertex.y += Mathf.Sin (Time.time * speed+baseHeight[i].x+ baseHeight[i].y +baseHeight[i].z) * scale;
			}else{
				// Two half-amplitude waves whose phases depend on x+y and on z+y; together they
				// swing up to scale.
				vertex.y += Mathf.Sin (Time.time * speed+baseHeight[i].x+ baseHeight[i].y ) * (scale * 0.5f) + Mathf.Sin (Time.time*speed+baseHeight[i].z+ baseHeight[i].y) * (scale * 0.5f);
			}
			vertices[i] = vertex;
		}
		// The last 16 vertices keep their base positions and do not move.
		for (int i = vertices.Length - 16; i < vertices.Length; i++)
		{
			vertices[i] = baseHeight[i];
		}
		
		mesh.vertices = vertices;

		// Normals are recalculated so lighting follows the moved surface.
		mesh.RecalculateNormals();
	}
}
