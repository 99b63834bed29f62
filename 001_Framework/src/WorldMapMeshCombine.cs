/*
 * Merges the meshes of textured child objects into one mesh on this object, with one submesh per
 * child. The first pass picks one material per distinct main-texture name. The second pass builds
 * a CombineInstance per textured child and records its matching material, so the materials array
 * lines up with the submeshes. Awake publishes the component through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public  class WorldMapMeshCombine : MonoBehaviour
{
	static WorldMapMeshCombine instance;
	public static WorldMapMeshCombine Instance
	{
	    get { return instance; }
	}


	void Awake()
	{
		instance = this;
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public  void UpdateCombineMesh()
	{
		MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>();

		Dictionary<string,int> matAndIdx = new Dictionary<string, int> ();
		List<Material> materiles = new List<Material> ();
		List<CombineInstance> combineers = new List<CombineInstance> ();
		List<Material> subMaterials = new List<Material> ();

		//build the texture list
		int matCount = 0;
		// Deduplicates by texture name: textures A, B, A give entries A→0 and B→1, and the third
		// renderer reuses the first material.
		for (int i = 0; i < meshRenderers.Length; i++) 
		{
			Material mat = meshRenderers[i].material;
			if (mat.mainTexture != null)
			{
				string texName = mat.mainTexture.name;
				if(mat != null && !matAndIdx.ContainsKey(texName))
				{
					matAndIdx.Add(texName, matCount);
					materiles.Add(mat);
					matCount++;
				}
			}
		}

		// combine meshes
		for(int j = 0; j < meshRenderers.Length; j++)
		{
			// Skips this object's own filter, so an earlier combined mesh is not merged back in.
			if (meshFilters [j].gameObject != gameObject) 
			{
				//material and transform
				Transform trans = meshFilters[j].transform;
				Material mat = meshRenderers[j].material;
				if (mat == null || mat.mainTexture == null)
					continue;
				string texName = mat.mainTexture.name;

				//combine instance 
				CombineInstance ci = new CombineInstance ();
				ci.mesh = meshFilters [j].sharedMesh;
				int idx = matAndIdx [texName];
				subMaterials.Add (materiles [idx]);
				ci.transform = trans.localToWorldMatrix;
				ci.subMeshIndex = 0;
				combineers.Add (ci);
			}
		}

		//setup and new component to this game object
		MeshRenderer render = gameObject.GetComponent<MeshRenderer>();
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		if (render == null) 
		{
			render = gameObject.AddComponent<MeshRenderer>();
		}

		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		filter.mesh = new Mesh ();
		// Passing false for mergeSubMeshes keeps one submesh per child, so submesh k draws with
		// subMaterials[k]; passing true for useMatrices bakes each child's world matrix into the
		// vertices.
		filter.mesh.CombineMeshes (combineers.ToArray(), false, true);
		filter.name = "combineMesh";

		render.materials = subMaterials.ToArray ();
	}
}
