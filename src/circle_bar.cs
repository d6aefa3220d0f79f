/*
 * Builds a flat ring mesh once at startup and scrolls its texture every frame. Start looks up the
 * game component and the game_data singleton, then generate replaces any existing MeshFilter with
 * a new ring of sides quads lying between radius_a and radius_b. Update turns the game's angular
 * factor into a horizontal texture offset. It also mirrors the ring vertically by the sign of
 * current_verse, so the texture appears to scroll and flip as play goes on.
 */
using UnityEngine;
using System.Collections.Generic;
public class circle_bar : MonoBehaviour {
	/// The game object.
	private game _game;
	private game_data _gamedata;
	/// The offset.
	public float offset;
	// The mesh filter of the game object
	private MeshFilter meshFilter;
	
	// The mesh renderer of the game object
	private MeshRenderer meshRenderer;
		
	// The mesh
	private Mesh mesh;
	
	// The vertices
	private List<Vector3> vertices;

	// The uv coords
	private List<Vector2> uvs;

	// The vertex colors
	private List<Color> colors;

	// The triangles
	private Dictionary<int, List<int>> submeshesTriangles;
	
	// The dynamic object
	private dynamic_object dobj;

	public float radius_a = 2.0f;
	public float radius_b = 1.5f;
	public float sides = 32.0f;
	
	/// <summary>
	/// Starts at -1 so that after the first += 4 it is 3, the index of the fourth vertex of the
	/// first quad; triangleFaces-3 is then 0, the quad's first vertex.
	/// </summary>
	private int triangleFaces = -1;
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find("game");
	    if(go)
	        _game = go.GetComponent<game>();
        _gamedata = game_data.Instance();    
	    generate();
	}
	
	// Update is called once per frame
	void Update () {
		if (_game != null)
        {
            offset = _game.get_angular_factor() * 0.5f;
        }

        // The Y scale is 1 only when current_verse is positive, so a zero or negative value flips
        // the ring; X is always mirrored.
        transform.localScale = new Vector3(-1.0f, _gamedata.current_verse > 0 ? 1.0f : -1.0f, 1.0f);

        renderer.material.mainTextureOffset = new Vector2(offset, 0.0f);
	    
	}
	
	void generate()
	{
		if (gameObject.GetComponent<MeshFilter>() != null)
		{
			DestroyImmediate(gameObject.GetComponent<MeshFilter>());
			mesh = null;			
		}
		meshFilter = gameObject.AddComponent<MeshFilter>();
		mesh = new Mesh();
		if (gameObject.GetComponent<MeshRenderer>() == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();		
		}
		else
		{
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}

		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		
		vertices = new List<Vector3>();
		uvs = new List<Vector2>();
		colors = new List<Color>();
		submeshesTriangles = new Dictionary<int, List<int>>();
		submeshesTriangles.Add(0, new List<int>());
		
		// Each quad spans an angle step of 2*3.14/(sides-1); with sides 32 that is about 0.203
		// rad, and quad a runs from a*step to (a+1)*step.
		for(float a = 0.0f; a < sides; a++)
		{
			
			Vector3 pos_a = new Vector3(Mathf.Cos(a*2.0f*3.14f/(sides-1.0f)) * radius_a, Mathf.Sin(a*2.0f*3.14f/(sides-1.0f)) * radius_a, 0.0f);
			Vector3 pos_b = new Vector3(Mathf.Cos((a+1.0f)*2.0f*3.14f/(sides-1.0f)) * radius_a,Mathf.Sin((a+1.0f)*2.0f*3.14f/(sides-1.0f)) * radius_a, 0.0f);
			Vector3 pos_c = new Vector3(Mathf.Cos(a*2.0f*3.14f/(sides-1.0f)) * radius_b, Mathf.Sin(a*2.0f*3.14f/(sides-1.0f)) * radius_b, 0.0f);
			Vector3 pos_d = new Vector3(Mathf.Cos((a+1.0f)*2.0f*3.14f/(sides-1.0f)) * radius_b,Mathf.Sin((a+1.0f)*2.0f*3.14f/(sides-1.0f)) * radius_b, 0.0f);

			// U grows as a/(sides+1)*0.5, so with sides 32 the last quad ends at 32/33*0.5, about
			// 0.485, and the ring maps onto roughly the left half of the texture; V is 0 on the
			// outer edge and 1 on the inner.
			float ax = (a+0.0f)/(sides+1f) * 0.5f;
			float bx = (a+1.0f)/(sides+1f) * 0.5f;
			float ay = 0.0f;
			float by = 1.0f;
			
			vertices.Add(pos_a);
			vertices.Add(pos_b);
			vertices.Add(pos_c);
			vertices.Add(pos_d);
			
			// Vertices per quad are outer a, outer b, inner a, inner b, so the two triangles are
			// local indices (0,2,1) and (1,2,3).
			triangleFaces += 4;
			
			
			submeshesTriangles[0].Add(triangleFaces-3);
			submeshesTriangles[0].Add(triangleFaces-1);
			submeshesTriangles[0].Add(triangleFaces-2);
			submeshesTriangles[0].Add(triangleFaces-2);
			submeshesTriangles[0].Add(triangleFaces-1);
			submeshesTriangles[0].Add(triangleFaces);
			
			uvs.Add(new Vector2(ax, ay));
			uvs.Add(new Vector2(bx, ay));
			uvs.Add(new Vector2(ax, by));
			uvs.Add(new Vector2(bx, by));
			
			colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
			colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
			colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
			colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
			
			// Vertices are assigned before triangles so every index in the triangle array refers
			// to a vertex the mesh already holds.
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.colors = colors.ToArray();

			mesh.triangles = submeshesTriangles[0].ToArray();
		}
		meshFilter.mesh = mesh;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
	}
}
