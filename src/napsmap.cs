/*
 * Builds a two-layer tile map and turns each layer into a Unity mesh, with an undo snapshot and
 * per-layer masking. All cells live in one ushort array with layer 0 first. Each cell holds an
 * atlas id in its low 13 bits plus X-flip, Y-flip and a scratch mark bit. Start, or generate when
 * reloadAndCommit is ticked, loads atlas textures and a map file from Resources. create (unless
 * gen is false), paste and undo then end in GenerateTilemap, which rebuilds mesh, collider and
 * renderer on up to two child objects whose names contain "layer", and atlas assignment is passed
 * down to child maps.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class napsmap : MonoBehaviour 
{
	/// <summary>
	/// Inspector switch: Update runs generate on the next frame and clears it, so ticking it
	/// reloads textures and map and rebuilds the mesh.
	/// </summary>
	public bool reloadAndCommit = false;
	public bool resizeMap = false;

	/// <summary>
	/// When false, save_undo and undo return at once, so undo_tiles stays null.
	/// </summary>
	public bool allow_undo = false;
	/// <summary>
	/// Start builds the mesh at its end when this is set, even if no map file was loaded.
	/// </summary>
	public bool auto_generate = false;

	/// <summary>
	/// Map size in cells; create overwrites both and every index into tiles uses them, so changing
	/// them without calling create leaves tiles the wrong length.
	/// </summary>
	public int 	  tilemapWidth  = 128;
	public int    tilemapHeight = 128;

	/// <summary>
	/// Atlas-viewer mode: regenerate fills layer 0 with ids in order, and GenerateTilemap then
	/// gives each cell its own quad instead of merging runs.
	/// </summary>
	public bool tile_set = false;

	/// <summary>
	/// World size of one cell; quad corners are cell index times these.
	/// </summary>
	public float    tileWidth = 0.5f;
	public float    tileHeight = 0.5f;

	Transform 	map_sky;

	public Color color = new Color(1,1,1,1);

	/// <summary>
	/// Columns and rows of the atlas; a tile id t sits at column t % w_tiles and row t / w_tiles,
	/// counted from the top of the texture.
	/// </summary>
	public int 		w_tiles = 16;
	public int		h_tiles = 16;

	private bool initialized = false;
	
	GameObject[] 	layers;

	/// <summary>
	/// UV inset on every quad edge so sampling stays inside the tile instead of picking up a
	/// neighbour's texels.
	/// </summary>
	private float   BleedingOffset = 0.0006f;

	Texture 	tiles_texture;
	Texture 	col_tiles_texture;

	/// <summary>
	/// Three atlas slots, 0 to 2, filled from tile_file, tile_file_2 and tile_file_3, each with a
	/// matching collision atlas; allocated in Start.
	/// </summary>
	Texture[]	tiles_textures;
	Texture[]	col_tiles_textures;

	/// <summary>
	/// Atlas slot waiting to be applied, or -1; Update makes one attempt with it and then resets
	/// it.
	/// </summary>
	private int 	book_assign_tiles = -1;

	public   string  map_file;
	public   string  tile_file;
	public   string  sky_file;
	public   Transform sky_prefab;

	public   string  tile_file_2;
	public   string  sky_file_2;
	public   Transform sky_prefab_2;

	public   string  tile_file_3;
	public   string  sky_file_3;
	public   Transform sky_prefab_3;

	/// <summary>
	/// Z depth of each layer's quads, indexed by layer; when null both layers sit at z 0.
	/// </summary>
	public   float[]	layers_z;

	public   Material[] Materials;

	// vertexflipped, marked, uv id

	private ushort[] tiles;
	/// <summary>
	/// Snapshot with the same length and layout as tiles, used by undo.
	/// </summary>
	private ushort[] undo_tiles;

    /// <summary>
    /// Top bit mirrors a tile vertically and the next bit horizontally; _MARK flags a cell already
    /// covered by a merged quad during a rebuild, T_MASK keeps the atlas id and M_MASK clears only
    /// the mark.
    /// </summary>
    public static ushort _FLIP_X = 0x4000;
    public static ushort _FLIP_Y = 0x8000;
    public static ushort _MARK   = 0x2000;
    public static ushort T_MASK  = 0x1FFF;
    public static ushort M_MASK  = 0xDFFF;

    /// <summary>
    /// Bit n enables layer n: a disabled layer reads as empty, ignores writes and pastes, and
    /// Update hides its renderer.
    /// </summary>
    int enabled_mask = 0x3;
	
	MeshFilter[] 	meshFilter;
	MeshCollider[] 	meshCollider;
	MeshRenderer[] 	meshRenderer;
	Mesh[] 	mesh;
	public bool _generateMeshCollider = true;

	/// <summary>
	/// Setting this rebuilds at once, because Update sees reloadAndCommit and runs generate.
	/// </summary>
	public bool GenerateMeshCollider {
		set {
			_generateMeshCollider = value;
			
			this.reloadAndCommit = true;
			this.Update();
			
		}
	}

	public void set_enabled_mask(int _m)
	{
		enabled_mask = _m;
	}

	public Texture get_col_tiles()
	{
		return col_tiles_texture;
	}

	public Texture get_tex_tiles()
	{
		return tiles_texture;
	}

	/// <summary>
	/// Applies atlas slot t (0 to 2), or defers it to Update when Start has not allocated the
	/// arrays or the slot lacks a main or collision texture.
	/// </summary>
	public void assign_tiles(int t)
	{
		if(tiles_textures == null || !(tiles_textures[t]) || !(col_tiles_textures[t])) book_assign_tiles = t;
		else assign_tiles(tiles_textures[t],col_tiles_textures[t]);
	}

	/// <summary>
	/// Puts the atlas and the current colour on Materials[0] and on both layer renderers, then
	/// repeats for each direct child map, which repeats for its own children.
	/// </summary>
	public void assign_tiles(Texture ttx,Texture cttx)
	{
		tiles_texture = ttx;
		col_tiles_texture = cttx;
		
		if(Materials[0])
		{
			Materials[0].mainTexture = ttx;
			Materials[0].color = color;
		}
		
		if(layers != null)
		{
			if(layers[0])
			{
				// renderer.material gives this renderer its own material instance, so only this
				// layer's copy changes.
				layers[0].renderer.material.mainTexture = ttx;
				layers[0].renderer.material.color = color;
			}
			if(layers[1])
			{
				layers[1].renderer.material.mainTexture = ttx;
				layers[1].renderer.material.color = color;
			}
		}

		for(int a=0;a<transform.childCount;a++)
		{
			napsmap mp = transform.GetChild(a).gameObject.GetComponent<napsmap>();
			if(mp)
			{
				mp.assign_tiles(ttx,cttx);
			}
		}
	}

	public void load_tile_file(string path, int t)
	{
		// Screens at least 1024 pixels wide load the atlas from tiles/ and smaller ones from
		// tiles/IOS/; the collision atlas always comes from tiles/ with a c_ prefix.
		if (Screen.currentResolution.width >= 1024)
			tiles_textures[t] = Resources.Load("tiles/"+path) as Texture;
		else
			tiles_textures[t] = Resources.Load("tiles/IOS/"+path) as Texture;
		col_tiles_textures[t] = Resources.Load("tiles/c_"+path) as Texture;
	}

	public void load_map_file(string path, bool gen=true)
	{
		// A missing map resource falls back to an empty map of the current size.
		TextAsset bindata = Resources.Load("maps/"+path) as TextAsset;
		if(bindata)
		{
			byte[] data = bindata.bytes;
			load_map_data(data,gen);
		}
		else create(tilemapWidth,tilemapHeight,null);
	}

	/// <summary>
	/// Swaps the current and saved tiles so a second undo redoes: create restores the snapshot but
	/// also calls save_undo, which overwrites it with the restored state, so the pre-undo copy m is
	/// written back afterwards.
	/// </summary>
	public void undo()
	{
		if(!allow_undo) return;
	
		ushort[] m = new ushort[tilemapWidth*tilemapHeight*2];

		// Bytes = cells × 2 layers × 2 bytes per ushort; for 128 by 128 that is 65536.
		System.Buffer.BlockCopy(tiles,0,m,0,(tilemapWidth*tilemapHeight*2)*2);
		create(tilemapWidth,tilemapHeight,undo_tiles);
		System.Buffer.BlockCopy(m,0,undo_tiles,0,(tilemapWidth*tilemapHeight*2)*2);
	}

	public void save_undo()
	{
		if(!allow_undo) return;
	
		// Reallocated when missing or after a resize, so the copy below fits.
		if(undo_tiles == null || undo_tiles.Length != tiles.Length) undo_tiles = new ushort[tilemapWidth*tilemapHeight*2];

		System.Buffer.BlockCopy(tiles,0,undo_tiles,0,(tilemapWidth*tilemapHeight*2)*2);
	}

	/// <summary>
	/// Returns the raw cell value with its flip bits; 0 means empty, out of range or disabled layer
	/// alike.
	/// </summary>
	public ushort get_tile_at(int x,int y,int lyr)
	{
		if((enabled_mask &(1<<lyr)) == 0) return 0;
	
		if(x < 0 || x >= tilemapWidth) return 0;
		if(y < 0 || y >= tilemapHeight) return 0;
		
		// Layer l starts at l*W*H, then rows of W cells; with W=H=128, cell (3,2) on layer 1 is
		// 3+256+16384 = 16643.
		return tiles[x+y*tilemapWidth+lyr*(tilemapWidth*tilemapHeight)];
	}

	/// <summary>
	/// Drops out-of-range cells and disabled layers without error, and does not rebuild the mesh.
	/// </summary>
	public void set_tile_at(int x,int y,ushort t,int lyr)
	{
		if((enabled_mask &(1<<lyr)) == 0) return;
		
		if(x < 0 || x >= tilemapWidth) return;
		if(y < 0 || y >= tilemapHeight) return;

		tiles[x+y*tilemapWidth+lyr*(tilemapWidth*tilemapHeight)] = t;
	}

	public ushort[] get_tiles()
	{
		return tiles;
	}

	/// <summary>
	/// Layout: two ushorts in native byte order for stored width and height, then two layers of
	/// width*height ushorts row by row; the data must hold both layers.
	/// </summary>
	public void load_map_data(byte[] data,bool gen=true)
	{
		ushort[] m = new ushort[(data.Length-4)/2];
		ushort[] sz = new ushort[2];
		
		System.Buffer.BlockCopy(data,0,sz,0,4);
		System.Buffer.BlockCopy(data,4,m,0,data.Length-4);
		
		// Copies into the current map size and crops anything larger; cells beyond the stored size
		// stay 0, so a 100 by 50 map in a 128 by 128 grid fills only the top-left corner of each
		// layer.
		ushort[] mp = new ushort[tilemapWidth*tilemapHeight*2];
		for(int l=0;l<2;l++)
		{
			for(int y=0;y<sz[1];y++)
			{
				for(int x=0;x<sz[0];x++)
				{
					if(x < tilemapWidth && y < tilemapHeight) mp[l*tilemapWidth*tilemapHeight+x+y*tilemapWidth] = m[x+y*sz[0]+l*sz[0]*sz[1]];
				}
			}
		}

		create(tilemapWidth,tilemapHeight,mp,gen);
	}

	/// <summary>
	/// Without tile_set this clears the map; with it, each layer-0 cell gets x+y*W, so with W=16
	/// cell (3,2) shows tile 35, while cell (0,0) stays blank because id 0 means empty.
	/// </summary>
	public void regenerate()
	{
		if(!tile_set) create(tilemapWidth,tilemapHeight,null);
		else
		{
			tiles = new ushort[tilemapWidth*tilemapHeight*2];
			
			for(int y=0;y<tilemapHeight;y++)
			{
				for(int x=0;x<tilemapWidth;x++)
				{
					tiles[x+y*tilemapWidth] = (ushort)(x+y*tilemapWidth);
				}
			}

			create(tilemapWidth,tilemapHeight,tiles);
			save_undo();
		}
	}
	
	/// <summary>
	/// Repeats Start's loading order, but loads the map without building so the mesh is built at
	/// the end; it relies on Start having allocated the atlas arrays.
	/// </summary>
	void generate()
	{
		bool gm = false;
		
		if(tile_file_3.Length > 0)
		{
			load_tile_file(tile_file_3,2);
		}
		if(tile_file_2.Length > 0)
		{
			load_tile_file(tile_file_2,1);
		}
		if(tile_file.Length > 0)
		{
			load_tile_file(tile_file,0);
			assign_tiles(tiles_textures[0],col_tiles_textures[0]);
		}
		if(map_file.Length > 0)
		{
			load_map_file(map_file,false);
			gm = true;
		}
		if(tile_set)
		{
			regenerate();
		}
		if(gm) GenerateTilemap();

		// Reapplies the current atlas so layer objects created during the rebuild also get it.
		assign_tiles(tiles_texture,col_tiles_texture);
	}

	/// <summary>
	/// Allocates the per-layer component and mesh slots once; GenerateTilemap calls it as well, so
	/// a rebuild before Start still has them.
	/// </summary>
	void initialize()
	{
		if(initialized) return;
	
		meshFilter = new MeshFilter[2];
		meshCollider = new MeshCollider[2];
		meshRenderer = new MeshRenderer[2];
		mesh = new Mesh[2];
		initialized = true;
	}

	void Start () 
	{
		tiles_textures = new Texture[3];
		col_tiles_textures = new Texture[3];
		enabled_mask = 0x3;
	
		// A map nested under another map drops its own tile_file and waits for the atlas passed
		// down by an ancestor's assign_tiles; the grandparent is checked when there is one,
		// otherwise the parent.
		if(transform.parent != null)
		{
			napsmap mp = transform.parent.gameObject.GetComponent<napsmap>();
			if(transform.parent != null && transform.parent.transform.parent != null) mp = transform.parent.transform.parent.gameObject.GetComponent<napsmap>();
			if(mp)
			{
				tile_file = string.Empty;
			}
		}
	
		initialize();

		int l = 0;
		layers = new GameObject[2];
		layers[0] = null; layers[1] = null;
		// Takes at most two children whose names contain "layer", in child order, as layers 0 and
		// 1.
		for(int a=0;a<transform.childCount;a++)
		{
			if(transform.GetChild(a).gameObject.name.Contains("layer"))
			{
				layers[l] = transform.GetChild(a).gameObject;
				l++; if(l >= 2) break;
			}
		}
		
		if(tile_file_3.Length > 0)
		{
			load_tile_file(tile_file_3,2);
		}
		if(tile_file_2.Length > 0)
		{
			load_tile_file(tile_file_2,1);
		}
		if(tile_file.Length > 0)
		{
			load_tile_file(tile_file,0);
			assign_tiles(tiles_textures[0],col_tiles_textures[0]);
		}
		if(map_file.Length > 0)
		{
			// With gen left true, this load already builds the mesh.
			load_map_file(map_file);
		}
		if(tile_set)
		{
			regenerate();
		}
		if(auto_generate) GenerateTilemap();
	}

	/// <summary>
	/// When sky_prefab is set, replaces any existing sky with prefab sk (0 to 2), parents it at
	/// local z 100 and gives each direct skypiece child the matching sky file name.
	/// </summary>
	public void create_sky(int sk)
	{
		// Destroy takes effect at the end of the frame, so the old sky briefly exists beside the
		// new one.
		if(map_sky)	Destroy(map_sky.gameObject);

		if(sky_prefab)
		{
			switch(sk)
			{
				case 0: map_sky = Instantiate(sky_prefab,new Vector3(0,0,0),Quaternion.identity) as Transform; break;
				case 1: map_sky = Instantiate(sky_prefab_2,new Vector3(0,0,0),Quaternion.identity) as Transform; break;
				case 2: map_sky = Instantiate(sky_prefab_3,new Vector3(0,0,0),Quaternion.identity) as Transform; break;
			}
			map_sky.transform.parent = transform;
			map_sky.transform.localPosition = new Vector3(0,0,100f);

			
			for(int a=0;a<map_sky.childCount;a++)
			{
				skypiece skp = map_sky.transform.GetChild(a).GetComponent<skypiece>();
				if(skp)
				{
					switch(sk)
					{
						case 0: skp.sky_file = sky_file; break;
						case 1: skp.sky_file = sky_file_2; break;
						case 2: skp.sky_file = sky_file_3; break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Stamps a w by h block at (px,py): with from_map it holds two layers laid out like tiles and
	/// goes to every enabled layer, otherwise it is one layer written to lyr. Source id 0 is
	/// transparent, off-map cells are clipped, flip bits are copied, and the mesh is rebuilt
	/// afterwards.
	/// </summary>
	public void paste(int w,int h,int px,int py, ushort[] tl, int lyr,bool from_map)
	{
		if(tl == null) return;
		if(tiles != null)
		{
			if(from_map)
			{
				for(int l=0;l<2;l++)
				{
					for(int y=0;y<h;y++)
					{
						for(int x=0;x<w;x++)
						{
							if((enabled_mask & (1<<l))==0) continue;
							int pxx = px+x;
							if(pxx < 0 || pxx >= tilemapWidth) continue;
							int pyy = py+y;
							if(pyy < 0 || pyy >= tilemapHeight) continue;
							// Only the id bits decide transparency, so a flipped blank still
							// counts as empty.
							int t = tl[x+y*w+l*w*h]&T_MASK;
							if(t!=0) tiles[pxx+pyy*tilemapWidth+l*tilemapWidth*tilemapHeight] = tl[x+y*w+l*w*h];
						}
					}
				}
			}
			else
			{
				if((enabled_mask &(1<<lyr)) == 0) {}
				else
				for(int y=0;y<h;y++)
				{
					for(int x=0;x<w;x++)
					{
						int pxx = px+x;
						if(pxx < 0 || pxx >= tilemapWidth) continue;
						int pyy = py+y;
						if(pyy < 0 || pyy >= tilemapHeight) continue;
						int t = tl[x+y*w]&T_MASK;
						if(t!=0) tiles[pxx+pyy*tilemapWidth+lyr*tilemapWidth*tilemapHeight] = tl[x+y*w];
					}
				}
			}
		}
		
		GenerateTilemap();
	}

	/// <summary>
	/// Replaces the map with a w by h grid, copying tl when given (it must hold at least w*h*2
	/// values), snapshots it for undo and builds unless gen is false.
	/// </summary>
	public void create(int w,int h, ushort[] tl,bool gen=true)
	{
		tilemapWidth=w;
		tilemapHeight=h;

		tiles = new ushort[w*h*2];
		if(tl != null)
		System.Buffer.BlockCopy(tl,0,tiles,0,(w*h*2)*2);

		save_undo();

		if(gen) GenerateTilemap();
	}

	/// <summary>
	/// ExecuteInEditMode makes this run in the editor as well, so inspector changes to colour,
	/// flags and enabled_mask show without playing.
	/// </summary>
	void Update () 
	{
		if(layers != null)
		{
			if(layers[0])
			{
				if((enabled_mask & 1)==0) layers[0].renderer.enabled = false;
				else layers[0].renderer.enabled = true;
			}
			if(layers[1])
			{
				if((enabled_mask & 2)==0) layers[1].renderer.enabled = false;
				else layers[1].renderer.enabled = true;
			}
		
			if(layers[0] != null) layers[0].renderer.material.color = color;
			if(layers[1] != null) layers[1].renderer.material.color = color;
		}
	
		// The request is cleared after one call, even if assign_tiles deferred it again.
		if(book_assign_tiles != -1) { assign_tiles(book_assign_tiles); book_assign_tiles = -1; }
		if(reloadAndCommit) {generate(); reloadAndCommit=false;}
		if(resizeMap) 
		{
			resizeMap = false; 
		}
	}

	/// <summary>
	/// Finds or creates the layer objects and rebuilds each one; if only one layer child exists,
	/// only layer 0 is built.
	/// </summary>
	public void GenerateTilemap()
	{
		initialize();

		int l = 0;
		layers = new GameObject[2];
		layers[0] = null; layers[1] = null;
		for(int a=0;a<transform.childCount;a++)
		{
			if(transform.GetChild(a).gameObject.name.Contains("layer"))
			{
				layers[l] = transform.GetChild(a).gameObject;
				layers[l].transform.localPosition = new Vector3(0,0,0);
				l++; if(l >= 2) break;
			}
		}
		// With no layer child, two are created and named "layer" so later scans find them.
		if(l <= 0)
		{
			layers[0] = new GameObject();
			layers[1] = new GameObject();
			layers[0].transform.parent = transform;
			layers[1].transform.parent = transform;
			layers[0].transform.localPosition = new Vector3(0,0,0);
			layers[1].transform.localPosition = new Vector3(0,0,0);
			layers[0].name = "layer";
			layers[1].name = "layer";
		}
		
		if(layers[0] != null) GenerateTilemap(layers[0].transform,0,_generateMeshCollider);
		if(layers[1] != null) GenerateTilemap(layers[1].transform,1,_generateMeshCollider);
	}

	/// <summary>
	/// Rebuilds one layer with a fresh MeshFilter and Mesh each time, a MeshCollider added, reused
	/// or removed to match mesh_collision, and an existing or new shadowless MeshRenderer.
	/// </summary>
	public void GenerateTilemap(Transform tf,int layer,bool mesh_collision)
	{
		if(tf.gameObject.GetComponent<MeshFilter>() != null)
		{
			DestroyImmediate(tf.gameObject.GetComponent<MeshFilter>());
			mesh[layer] = null;
		}
		meshFilter[layer] = tf.gameObject.AddComponent<MeshFilter>();
		mesh[layer] = new Mesh();
		
		if(tf.gameObject.GetComponent<MeshCollider>() == null)
		{
			if(mesh_collision)
			meshCollider[layer] = tf.gameObject.AddComponent<MeshCollider>();
		}
		else if(!mesh_collision)
		{
			DestroyImmediate(tf.gameObject.GetComponent<MeshCollider>());
			meshCollider[layer] = null;
		}
		else if(mesh_collision)
		{
			meshCollider[layer] = tf.gameObject.GetComponent<MeshCollider>();
		}
		if(tf.gameObject.GetComponent<MeshRenderer>() == null)
		{
			meshRenderer[layer] = tf.gameObject.AddComponent<MeshRenderer>();
			meshRenderer[layer].castShadows = false;
			meshRenderer[layer].receiveShadows = false;
		}
		else meshRenderer[layer] = tf.gameObject.GetComponent<MeshRenderer>();
		
			
		var vertices = new List<Vector3>();
		var uvs = new List<Vector2>();
		// Everything goes into submesh 0, so one triangle list is enough.
		Dictionary<int, List<int>> triangles = new Dictionary<int, List<int>>();

		float height_z = 0;
		if(layers_z != null) height_z = layers_z[layer];

		int index = -1;

		triangles.Add(0, new List<int>());

		float s_tile_w = 0;
		float s_tile_h = 0;
		Texture mtex = null;
		if(Materials.Length > 0)
		if(Materials[0])
		mtex = Materials[0].mainTexture;
		// Without a texture on Materials[0] the UV cell size stays 0, and every UV collapses to
		// the bleed offset.
		if(mtex)
		{
			s_tile_w = 1f/w_tiles;
			s_tile_h = 1f/h_tiles;
		}
		float bleed_plus = BleedingOffset;
		float uv_x1,uv_x2,uv_y1,uv_y2;

		// Centres the map on x; with 0.5 units and 128 cells, cell (0,0) spans x -32 to -31.5 and
		// y 31.5 to 32.
		Vector3 center_pos = new Vector3(-tileWidth*tilemapWidth/2f,tileHeight*(tilemapHeight-2)/2f,0);

		int offs = layer*tilemapWidth*tilemapHeight;

		//clean
		for(int y=0;y<tilemapHeight*tilemapWidth;y++)
		{
			// Clears stale marks first, since a marked cell is skipped as already covered.
			tiles[y+offs]&=M_MASK;
		}

		// Greedy merge: each unmarked non-empty cell starts a quad that grows right, then down,
		// over cells whose ids continue the atlas layout, and every covered cell is marked so it
		// gets no quad of its own.
		for(int y=0;y<tilemapHeight;y++)
		{
			ushort w_t = 1;
			ushort h_t = 1;
			
			for(int x=0;x<tilemapWidth;x++)
			{
				bool bm = false;
				bool hm = false;
				ushort t = tiles[x+tilemapWidth*y+offs];
				if((t&_MARK)==_MARK) continue;

				if((t&_FLIP_X)==_FLIP_X) bm=true;
				if((t&_FLIP_Y)==_FLIP_Y) hm=true;
				t&=T_MASK;
				
				if (t == 0) continue;
				
				w_t = 1;
				h_t = 1;
				
				if(!tile_set)
				{
					ushort pt = t;
					// Cells keep the same X and Y flips as the run's first tile; an empty or marked
					// cell ends the run.
					for(int aa=1;aa<tilemapWidth-x;aa++)
					{
						ushort tc = tiles[offs+x+aa+tilemapWidth*y];
						if(bm && (tc&_FLIP_X) == 0) break;
						if(!bm && !((tc&_FLIP_X) == 0)) break;
						if(hm != ((tc&_FLIP_Y) == _FLIP_Y)) break;
						if(tc == 0) break;
						if((tc&_MARK)==_MARK) break;
						tc&=T_MASK;
						// Ids must step by one, up for plain tiles and down when mirrored in X,
						// because a mirrored run shows the atlas strip right to left; 5,6,7 or
						// 7,6,5 each become one 3-wide quad.
						if(!bm)
						{
							if(tc != pt+1) break;
						}
						else
						{
							if(tc != pt-1) break;
						}
						pt = tc;
						w_t++;
					}

					// Adds rows while each cell of the run is exactly w_tiles above the cell over
					// it, or w_tiles below when mirrored in Y; the compared values include the
					// flip bits.
					for(int aa=1;aa<tilemapHeight-y-1;aa++)
					{
						bool fnd = true;
						for(int a=0;a<w_t;a++)
						{
							ushort tc0 = (ushort)(tiles[offs+x+a+tilemapWidth*(y+aa-1)]&M_MASK);
							ushort tc1 = (ushort)(tiles[offs+x+a+tilemapWidth*(y+aa-0)]&M_MASK);
														
							if((tc0&(_MARK))==(_MARK)) {fnd=false; break;}
							if((tc1&(_MARK))==(_MARK)) {fnd=false; break;}
							
							if(!hm)
							{
								if(tc1 != tc0+w_tiles) {fnd=false; break;}
							}
							else
							{
								if(tc1 != tc0-w_tiles) {fnd=false; break;}
							}
						}
						if(fnd) h_t++; else break;
					}
					
					// Marks the w_t by h_t block so the scan skips it.
					for(int aa=0;aa<h_t;aa++)
					{
						for(int a=0;a<w_t;a++)
						{
							tiles[offs+x+a+(y+aa)*tilemapWidth]|=_MARK;
						}
					}
				}
				
				// Rows run downward in world y, so vt0 is the block's bottom-left corner taken
				// from its last row and vt1 its top-right.
				Vector3 vt0 = new Vector3(x*tileWidth,-(tileHeight*(y+(h_t-1))),0);
				Vector3 vt1 = vt0 + new Vector3(tileWidth*w_t,tileHeight*h_t,0);
				
				vt0 += center_pos;
				vt1 += center_pos;

				Vector3 vx0 = new Vector3(vt0.x,vt0.y,height_z);
				Vector3 vx1 = new Vector3(vt1.x,vt0.y,height_z);
				Vector3 vx2 = new Vector3(vt0.x,vt1.y,height_z);
				Vector3 vx3 = new Vector3(vt1.x,vt1.y,height_z);

				vertices.Add(vx0);
				vertices.Add(vx1);
				vertices.Add(vx2);
				vertices.Add(vx3);
				
				// Vertices are bottom-left, bottom-right, top-left, top-right; both triangles wind
				// clockwise when seen looking along +z.
				index+=4;
				triangles[0].Add(index-3);
				triangles[0].Add(index-1);
				triangles[0].Add(index-2);

				triangles[0].Add(index-2);
				triangles[0].Add(index-1);
				triangles[0].Add(index);
				
				// A mirrored run starts at its highest atlas id, so t is moved back to the block's
				// top-left atlas cell; run 7,6,5 gives t = 5.
				if(bm)
				{
					t-=(ushort)(w_t-1);
				}
				
				if(hm)
				{
					t-=(ushort)((h_t-1)*w_tiles);
				}
				
				// With w_tiles 16, t 18 and a 2 by 1 block: column 2 and row 1, so u runs 0.1256
				// to 0.2494 and v 0.8756 to 0.9369 after the 0.0006 inset.
				uv_x1=s_tile_w*(t%w_tiles)+bleed_plus;
				uv_x2=s_tile_w*(t%w_tiles)+(s_tile_w*(w_t))-bleed_plus;
				uv_y1=1-(s_tile_h*h_t)-(s_tile_h*(t/w_tiles))+bleed_plus;
				uv_y2=1-(s_tile_h*h_t)-(s_tile_h*(t/w_tiles))+(s_tile_h*h_t)-bleed_plus;
				
				// Swapping the edges mirrors the texture on the quad without changing its
				// geometry.
				if(bm)
				{
					float tt = uv_x1;
					uv_x1 = uv_x2;
					uv_x2 = tt;
				}
				if(hm)
				{
					float tt = uv_y1;
					uv_y1 = uv_y2;
					uv_y2 = tt;
				}
				
				uvs.Add(new Vector2(uv_x1,uv_y1));
				uvs.Add(new Vector2(uv_x2,uv_y1));
				uvs.Add(new Vector2(uv_x1,uv_y2));
				uvs.Add(new Vector2(uv_x2,uv_y2));
				
			}
		}

		mesh[layer].vertices = vertices.ToArray();
		mesh[layer].uv = uvs.ToArray();
		
		mesh[layer].triangles = triangles[0].ToArray();
		meshFilter[layer].mesh = mesh[layer];
		

		mesh[layer].RecalculateNormals();
		mesh[layer].RecalculateBounds();
		mesh[layer].Optimize();
		

		if(mesh_collision)
		{
			meshCollider[layer].sharedMesh = null;
			meshCollider[layer].sharedMesh = mesh[layer];
		}
	
		// Gives the layer the Materials list; assign_tiles keeps Materials[0] in step with the
		// atlas and colour.
		meshRenderer[layer].materials = Materials;
		
		//clean
		for(int y=0;y<tilemapHeight*tilemapWidth;y++)
		{
			// Clears the marks again so get_tiles callers and later snapshots never see the
			// scratch bit.
			tiles[y+offs]&=M_MASK;
		}
	}
}
