using UnityEngine;
using Xunit;

/// <summary>
/// Tile map, map dragging, moving scenery, intro cutscene, fader, ropes and passengers, small
/// animators.
/// </summary>
public class map_tests : world
{
	static napsmap map(int w, int h, string file = "", GameObject go = null)
	{
		napsmap m = (go ?? new GameObject("map")).AddComponent<napsmap>();
		m.tilemapWidth = w;
		m.tilemapHeight = h;
		m.map_file = file;
		m.tile_file = "meadow";
		m.Materials = new Material[]{new Material()};
		m.layers_z = new float[]{0, 1};
		return m;
	}

	/// <summary>
	/// A started map of w x h with empty layers.
	/// </summary>
	static napsmap blank(int w, int h, GameObject go = null)
	{
		napsmap m = map(w, h, "", go);
		frames(1);
		m.create(w, h, null);
		return m;
	}

	static Mesh mesh(napsmap m, int l)
	{
		return m.transform.GetChild(l).GetComponent<MeshFilter>().mesh;
	}

	/// <summary>
	/// Quad q's first and last UV corners, in sixteenths of the sheet.
	/// </summary>
	static void uv(Mesh me, int q, float x1, float y1, float x2, float y2)
	{
		near(x1/16f, y1/16f, me.uv[q*4], 0.002);
		near(x2/16f, y2/16f, me.uv[q*4+3], 0.002);
	}

	static byte[] file(params ushort[] v)
	{
		byte[] b = new byte[v.Length*2];
		System.Buffer.BlockCopy(v, 0, b, 0, b.Length);
		return b;
	}

	/// <summary>Start loads the map file and meshes each layer into merged quads on created "layer" children.</summary>
	[Fact]
	public void map_file_meshes_each_layer()
	{
		napsmap m = map(100, 24, "meadow");
		frames(1);
		Assert.Equal(2, m.transform.childCount);
		Transform l0 = m.transform.GetChild(0);
		Assert.Equal("layer", l0.name);
		Assert.Equal(17, m.get_tile_at(0, 1, 0));
		Mesh me = mesh(m, 0);
		// Rows 0+1 merge into 4x2 blocks; rows 22 and 23 stay apart (bottom-row bound).
		Assert.Equal(75*4, me.vertices.Length);
		Assert.Equal(75*6, me.triangles.Length);
		Assert.Empty(mesh(m, 1).vertices);
		Assert.Equal(new Vector3(-25, 5, 0), me.vertices[0]);
		Assert.Equal(new Vector3(-23, 6, 0), me.vertices[3]);
		uv(me, 0, 1, 14, 5, 16);
		Assert.Same(me, l0.GetComponent<MeshCollider>().sharedMesh);
		Assert.Same(Resources.Load("tiles/meadow"), l0.renderer.sharedMaterial.mainTexture);
	}

	/// <summary>load_map_data crops a larger file to the map and leaves cells a smaller file lacks empty.</summary>
	[Fact]
	public void load_map_data_crops_to_map_size()
	{
		napsmap m = blank(2, 2);
		m.load_map_data(file(3, 3, 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14, 15, 16, 17, 18, 19));
		Assert.Equal(new ushort[]{1, 2, 4, 5, 11, 12, 14, 15}, m.get_tiles());
		m.load_map_data(file(1, 1, 7, 8));
		Assert.Equal(new ushort[]{7, 0, 0, 0, 8, 0, 0, 0}, m.get_tiles());
	}

	/// <summary>Runs counting down under _FLIP_X / _FLIP_Y merge into one quad whose UVs start at the sheet's first cell and are swapped, a change of Y flip ends a run; existing "layer…" children are used.</summary>
	[Fact]
	public void flipped_runs_merge_with_swapped_uvs()
	{
		GameObject go = new GameObject("map");
		obj("layer_front", go.transform);
		obj("coin", go.transform);
		obj("layer_back", go.transform);
		napsmap m = blank(8, 4, go);
		ushort fx = napsmap._FLIP_X, fy = napsmap._FLIP_Y;
		m.set_tile_at(0, 0, (ushort)(7|fx), 0);
		m.set_tile_at(1, 0, (ushort)(6|fx), 0);
		m.set_tile_at(2, 0, (ushort)(5|fx), 0);
		m.set_tile_at(4, 0, 3, 0);
		m.set_tile_at(5, 0, 9, 0);
		m.set_tile_at(7, 1, (ushort)(37|fy), 0);
		m.set_tile_at(7, 2, (ushort)(21|fy), 0);
		m.set_tile_at(0, 3, 1, 0);
		m.set_tile_at(1, 3, (ushort)(2|fy), 0);
		m.GenerateTilemap();
		Assert.Equal(3, go.transform.childCount);
		Mesh me = mesh(m, 0);
		Assert.Null(go.transform.GetChild(1).GetComponent<MeshFilter>());
		Assert.Empty(mesh(m, 2).vertices);
		Assert.Equal(6*4, me.vertices.Length);
		uv(me, 0, 8, 15, 5, 16);
		uv(me, 1, 3, 15, 4, 16);
		uv(me, 3, 5, 15, 6, 13);
		uv(me, 5, 2, 16, 3, 15);
		near(1.5f, -0.5f, me.vertices[12]);
		near(2f, 0.5f, me.vertices[15]);
		Assert.Equal(7|fx, m.get_tile_at(0, 0, 0));
	}

	/// <summary>set_tile_at / get_tile_at per layer, out of bounds ignored; a disabled layer reads 0, ignores writes and has its renderer disabled on Update.</summary>
	[Fact]
	public void tiles_by_cell_and_enabled_mask()
	{
		napsmap m = blank(4, 4);
		m.set_tile_at(1, 2, 5, 1);
		m.set_tile_at(4, 0, 6, 0);
		m.set_tile_at(0, -1, 6, 0);
		Assert.Equal(5, m.get_tile_at(1, 2, 1));
		Assert.Equal(0, m.get_tile_at(-1, 2, 1));
		Assert.Equal(0, m.get_tile_at(1, 4, 1));
		Assert.Single(m.get_tiles(), t => t != 0);
		m.set_enabled_mask(1);
		m.set_tile_at(0, 0, 9, 1);
		Assert.Equal(0, m.get_tile_at(1, 2, 1));
		frames(1);
		Assert.True(m.transform.GetChild(0).renderer.enabled);
		Assert.False(m.transform.GetChild(1).renderer.enabled);
		m.set_enabled_mask(3);
		Assert.Equal(5, m.get_tile_at(1, 2, 1));
		Assert.Equal(0, m.get_tile_at(0, 0, 1));
	}

	/// <summary>paste writes one layer's block or both layers, zero ids transparent, cells outside the map skipped.</summary>
	[Fact]
	public void paste_one_layer_or_both()
	{
		napsmap m = blank(4, 4);
		m.set_tile_at(3, 2, 9, 0);
		m.paste(3, 2, 2, 2, new ushort[]{1, 0, 2, 3, 4, 5}, 0, false);
		Assert.Equal(new ushort[]{0, 0, 1, 9, 0, 0, 3, 4}, m.get_tiles()[8..16]);
		Assert.Equal(0, m.get_tile_at(0, 0, 1));
		Assert.Equal(3*4, mesh(m, 0).vertices.Length);
		m.paste(1, 1, 0, 0, new ushort[]{6, 7}, 0, true);
		Assert.Equal(6, m.get_tile_at(0, 0, 0));
		Assert.Equal(7, m.get_tile_at(0, 0, 1));
	}

	/// <summary>undo swaps the map with the save_undo snapshot, only with allow_undo, also after a larger create.</summary>
	[Fact]
	public void undo_swaps_with_snapshot()
	{
		napsmap m = blank(2, 2);
		m.set_tile_at(0, 0, 1, 0);
		m.save_undo();
		m.set_tile_at(0, 0, 2, 0);
		m.undo();
		Assert.Equal(2, m.get_tile_at(0, 0, 0));
		m.allow_undo = true;
		m.save_undo();
		m.set_tile_at(0, 0, 3, 1);
		m.undo();
		Assert.Equal(0, m.get_tile_at(0, 0, 1));
		m.undo();
		Assert.Equal(3, m.get_tile_at(0, 0, 1));
		Assert.Equal(2, m.get_tile_at(0, 0, 0));
		m.create(3, 3, null);
		m.set_tile_at(2, 2, 4, 0);
		m.undo();
		Assert.Equal(0, m.get_tile_at(2, 2, 0));
	}

	/// <summary>In tile_set mode each cell holds its own index and gets its own quad.</summary>
	[Fact]
	public void tile_set_shows_whole_sheet()
	{
		napsmap m = map(16, 3);
		m.tile_set = true;
		frames(1);
		Assert.Equal(35, m.get_tile_at(3, 2, 0));
		Mesh me = mesh(m, 0);
		Assert.Equal(47*4, me.vertices.Length);
		uv(me, 34, 3, 13, 4, 14);
	}

	/// <summary>assign_tiles(int) waits until the sheets are loaded, then hands them down to nested maps; once loaded it applies at once.</summary>
	[Fact]
	public void assign_tiles_deferred_and_nested()
	{
		Texture t = new Texture(), c = new Texture();
		Host.Register("tiles/x", t);
		Host.Register("tiles/c_x", c);
		napsmap m = map(2, 2);
		m.tile_file_2 = "x";
		napsmap inner = map(2, 2, "", obj("inner", m.transform));
		m.assign_tiles(1);
		frames(1);
		Assert.Same(t, m.get_tex_tiles());
		Assert.Same(c, m.get_col_tiles());
		Assert.Same(t, m.Materials[0].mainTexture);
		Assert.Same(t, inner.get_tex_tiles());
		m.assign_tiles(0);
		Assert.Same(Resources.Load("tiles/meadow"), inner.get_tex_tiles());
	}

	/// <summary>create_sky puts one copy of the sky prefab under the map, handing its skypiece children the sky file.</summary>
	[Fact]
	public void create_sky_replaces_sky()
	{
		GameObject sky = new GameObject("sky");
		obj("piece", sky.transform).AddComponent<skypiece>();
		Host.Register("prefabs/sky", sky);
		napsmap m = map(2, 2);
		m.sky_prefab = sky.transform;
		m.sky_file = "tiles/meadow";
		frames(1);
		m.create_sky(0);
		m.create_sky(0);
		frames(1);
		Assert.Equal(1, m.transform.childCount);
		Transform s = m.transform.GetChild(0);
		Assert.Equal(new Vector3(0, 0, 100), s.localPosition);
		Assert.Equal("tiles/meadow", s.GetChild(0).GetComponent<skypiece>().sky_file);
		Assert.Same(Resources.Load("tiles/meadow"), s.GetChild(0).renderer.material.mainTexture);
	}

	/// <summary>reloadAndCommit reloads the map file and remeshes on the next Update; GenerateMeshCollider off drops the colliders.</summary>
	[Fact]
	public void reload_and_commit_remeshes()
	{
		napsmap m = map(100, 24);
		frames(1);
		m.map_file = "meadow";
		m.reloadAndCommit = true;
		frames(1);
		Assert.False(m.reloadAndCommit);
		Assert.Equal(1, m.get_tile_at(0, 22, 0));
		Assert.Equal(75*4, mesh(m, 0).vertices.Length);
		m.GenerateMeshCollider = false;
		Assert.Null(m.transform.GetChild(0).GetComponent<MeshCollider>());
	}

	/// <summary>A held pointer drags the map from where it was grabbed, floored to whole tiles; released, it stays.</summary>
	[Fact]
	public void dragger_snaps_to_tiles()
	{
		new GameObject("camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		napsmap m = map(4, 4);
		m.gameObject.AddComponent<input>();
		m.gameObject.AddComponent<dragger>();
		m.transform.localPosition = new Vector3(1, 1, 10);
		frames(1);
		press(true);
		frames(1);
		Assert.Equal(new Vector3(1, 1, 10), m.transform.localPosition);
		// 100 px left, 50 px up: world (-1.30, +0.65) from the grab.
		press(true, 412, 434);
		frames(1);
		Assert.Equal(new Vector3(-0.5f, 1.5f, 10), m.transform.localPosition);
		press(false, 0, 0);
		frames(1);
		Assert.Equal(new Vector3(-0.5f, 1.5f, 10), m.transform.localPosition);
	}

	static dynamic_object scenery(string name, float x, float y, float wait, float action, float pause, float dx, float dy)
	{
		dynamic_object o = obj(name, null, x, y).AddComponent<dynamic_object>();
		o.wait_time = wait;
		o.action_time = action;
		o.pause_time = pause;
		o.distance_range = new Vector2(dx, dy);
		return o;
	}

	/// <summary>Scenery waits, moves and turns over the action, pauses, then pingpongs back; reset(true) rewinds it idle to its first pose and the history ring replays a recorded moment.</summary>
	[Fact]
	public void scenery_phases_pingpong_and_history()
	{
		stage();
		dynamic_object o = scenery("lift", 0, 10, 0.25f, 0.5f, 0.25f, 2, 0);
		o.pingpong = true;
		o.angle_range = 90;
		seconds(0.2f);
		Assert.Equal(new Vector3(0, 10, 0), o.get_position());
		frames(20);
		near(1, 10, o.get_position(), 0.1);
		Assert.Equal(45, o.get_angle(), 5.0);
		frames(20);
		near(2, 10, o.get_position(), 0.05);
		int at = game_data.Instance().time_machine_pos;
		seconds(0.5f);
		Assert.True(o.get_position().x < 1.5f);
		o.reset(true);
		frames(10);
		Assert.Equal(new Vector3(0, 10, 0), o.get_position());
		Assert.Equal(0, o.get_angle(), 0.001);
		o.get_time_moment(at);
		near(2, 10, o.get_position(), 0.001);
		Assert.Equal(90, o.get_angle(), 0.001);
	}

	/// <summary>A trigger box holds scenery idle until the plane is inside it; its cutscene sets ANIMATION for that time and the verse; reset rewinds it.</summary>
	[Fact]
	public void scenery_trigger_and_cutscene()
	{
		game g = stage();
		dynamic_object o = scenery("gate", -22, 0, 0, 0.5f, 0, 0, 1);
		o.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		o.cutscene_time = 0.5f;
		o.cutscene_verse = 3;
		dynamic_object far = scenery("far", 5, 5, 0, 0.5f, 0, 1, 0);
		far.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		frames(1);
		Assert.Equal((int)game_state.ANIMATION, g.get_game_state());
		Assert.Equal(3, game_data.Instance().current_verse);
		seconds(0.5f);
		Assert.Equal((int)game_state.RUNNING, g.get_game_state());
		seconds(0.25f);
		Assert.True(o.get_position().y > 0.2f);
		Assert.Equal(new Vector3(5, 5, 0), far.get_position());
		o.reset();
		Assert.Equal(new Vector3(-22, 0, 0), o.get_position());
	}

	/// <summary>A loop restarts the action at once; circle mode orbits the start at distance_range.x.</summary>
	[Fact]
	public void scenery_loop_and_circle()
	{
		stage();
		dynamic_object lp = scenery("wheel", 0, 10, 0, 0.5f, 0, 1, 0);
		lp.loop = true;
		lp._smooth = false;
		dynamic_object cr = scenery("orbit", 0, 10, 0, 10, 0, 1, 0);
		cr.circle = true;
		seconds(0.75f);
		near(0.5f, 10, lp.get_position(), 0.05);
		near(0, 9, cr.get_position(), 0.1);
	}

	/// <summary>The intro slides both panels in for two rounds, the second with the second texture and sides swapped, then "front"'s hud hides it.</summary>
	[Fact]
	public void intro_cutscene_two_rounds()
	{
		GameObject front = new GameObject("front");
		front.AddComponent<hud>();
		GameObject cut = obj("cut", front.transform);
		Transform a = obj("cut_a", cut.transform).transform, b = obj("cut_b", cut.transform).transform;
		cutscene cs = cut.AddComponent<cutscene>();
		cs.cut_textures = new Texture[]{new Texture(), new Texture()};
		frames(1);
		Assert.Equal(-18.5f, a.localPosition.x, 0.01);
		Assert.Same(cs.cut_textures[0], b.renderer.material.mainTexture);
		near(0, 1-375f/1024f, a.renderer.material.mainTextureOffset, 0.001);
		seconds(4);
		Assert.Equal(-0.5f, a.localPosition.x, 0.01);
		Assert.Equal(0.5f, b.localPosition.x, 0.01);
		seconds(4);
		Assert.Same(cs.cut_textures[1], a.renderer.material.mainTexture);
		Assert.Equal(0.5f, a.localPosition.x, 0.01);
		Assert.Equal(-0.5f, b.localPosition.x, 0.01);
		Assert.True(cut.activeSelf);
		seconds(2);
		Assert.False(cut.activeSelf);
	}

	/// <summary>The fader's quad and dark overlay follow fade_white, and hide at 0.</summary>
	[Fact]
	public void fader_follows_fade_white()
	{
		GameObject q = obj("Quad");
		GUITexture w = new GameObject("White").AddComponent<GUITexture>();
		fader f = new GameObject("fader").AddComponent<fader>();
		f.textures = new Texture[]{new Texture()};
		frames(1);
		Assert.True(q.renderer.enabled);
		Assert.Equal(0.5f, w.color.a, 0.001);
		game_data.Instance().fade_white = 0.5f;
		frames(1);
		near(28.28f, 28.28f, q.renderer.material.mainTextureScale);
		near(-13.64f, -13.64f, q.renderer.material.mainTextureOffset);
		game_data.Instance().fade_white = 0;
		frames(1);
		Assert.False(q.renderer.enabled);
		Assert.False(w.enabled);
		Assert.Same(f.textures[0], q.renderer.material.mainTexture);
	}

	// A rope of four masses after n frames of step s.
	static Transform rope(float s, int n)
	{
		Host.Clear();
		GameObject r = new GameObject("rope");
		for(int i=0;i<4;i++) new GameObject("m").transform.parent = r.transform;
		r.AddComponent<rope>();
		for(int i=0;i<n;i++) Host.Frame(s);
		return r.transform;
	}

	/// <summary>A rope's masses hang from its origin, sinking under gravity one spring length apart, in the same time whatever the frame step.</summary>
	[Fact]
	public void rope_hangs_from_origin()
	{
		Vector3 fine = rope(0.001f, 2000).GetChild(3).localPosition;
		Transform t = rope(0.003f, 667);
		near(fine.x, fine.y, t.GetChild(3).localPosition, 0.002);
		Assert.Equal(Vector3.zero, t.GetChild(0).localPosition);
		for(int i=1;i<4;i++) Assert.Equal(1, Vector3.Distance(t.GetChild(i).localPosition, t.GetChild(i-1).localPosition), 0.05);
		Assert.True(t.GetChild(3).localPosition.y < t.GetChild(1).localPosition.y);
		Assert.True(t.GetChild(1).localPosition.y < 0);
	}

	/// <summary>fake_rope swings its "man…" children end to end toward the angle set, the shorter way round, other children untouched.</summary>
	[Fact]
	public void fake_rope_swings_to_angle()
	{
		GameObject fr = new GameObject("fr");
		Transform m1 = obj("man_1", fr.transform).transform, m2 = obj("man_2", fr.transform).transform;
		Transform rock = obj("rock", fr.transform, 3, 3).transform;
		fake_rope f = fr.AddComponent<fake_rope>();
		f.set_angle_len(0, 0.5f);
		seconds(1);
		near(0.5f, 0, m1.localPosition);
		near(1, 0, m2.localPosition);
		Assert.Equal(new Vector3(3, 3, 0), rock.localPosition);
		f.set_angle_len(Mathf.PI*1.5f, 0.5f);
		frames(1);
		Assert.True(m1.localPosition.y < 0);
	}

	static man passenger(float x, float y, bool alive)
	{
		GameObject go = obj("man", null, x, y);
		go.AddComponent<CharacterJoint>();
		go.AddComponent<Rigidbody>();
		man m = go.AddComponent<man>();
		m.attached_to = GameObject.Find("anchor").transform;
		m.alive = alive;
		return m;
	}

	/// <summary>A dead passenger breaks its joint; over a solid map pixel it freezes and spawns one skull; live or over air it does not.</summary>
	[Fact]
	public void passenger_drops_and_lands_dead()
	{
		stage();
		GameObject sk = obj("skull");
		sk.AddComponent<skull>();
		Host.Register("prefabs/skull", sk);
		Rigidbody rb = new GameObject("anchor").AddComponent<Rigidbody>();
		man dead = passenger(0, -5.2f, false), live = passenger(2, -5.2f, true), air = passenger(4, 0, false);
		frames(1);
		Assert.Same(rb, dead.GetComponent<CharacterJoint>().connectedBody);
		Assert.Equal(0.0001f, dead.GetComponent<CharacterJoint>().breakForce);
		Assert.Equal(float.PositiveInfinity, live.GetComponent<CharacterJoint>().breakForce);
		Assert.Equal(RigidbodyConstraints.FreezeAll, dead.GetComponent<Rigidbody>().constraints);
		Assert.NotEqual(RigidbodyConstraints.FreezeAll, live.GetComponent<Rigidbody>().constraints);
		Assert.NotEqual(RigidbodyConstraints.FreezeAll, air.GetComponent<Rigidbody>().constraints);
		GameObject s = GameObject.Find("skull(Clone)");
		near(0, -5.2f, s.transform.position, 0.05);
		s.name = "first";
		frames(5);
		Assert.Null(GameObject.Find("skull(Clone)"));
	}

	/// <summary>A leaderboard row shows rank, name and score, fades above and below the camera band, hides rank 0 and falls back to the icon's own texture.</summary>
	[Fact]
	public void scoreitem_row()
	{
		new GameObject("camera").AddComponent<Camera>();
		GameObject row = new GameObject("row");
		Renderer icon = obj("icon", row.transform).renderer;
		TextMesh[] t = new TextMesh[3];
		for(int i=0;i<3;i++) t[i] = obj(new[]{"rank", "name", "score"}[i], row.transform).AddComponent<TextMesh>();
		Texture nul = icon.material.mainTexture = new Texture();
		Texture2D tex = Resources.Load("tiles/meadow") as Texture2D;
		scoreitem si = row.AddComponent<scoreitem>();
		si.set("ann", null, 120, 3);
		row.transform.position = new Vector3(0, 5, 0);
		frames(1);
		Assert.Equal("3.|ann|120", t[0].text+"|"+t[1].text+"|"+t[2].text);
		Assert.Equal(1, t[2].color.a);
		Assert.Same(nul, icon.material.mainTexture);
		si.set("bob", tex, 7, 1);
		row.transform.position = new Vector3(0, 7.5f, 0);
		frames(1);
		Assert.Equal(0.5f, t[1].color.a, 0.001);
		Assert.Same(tex, icon.material.mainTexture);
		row.transform.position = new Vector3(0, 3.5f, 0);
		frames(1);
		Assert.Equal(0.5f, t[1].color.a, 0.001);
		si.set("", null, 0, 0);
		row.transform.position = new Vector3(0, 5, 0);
		frames(1);
		Assert.Equal(0, icon.material.color.a);
	}

	/// <summary>A sky strip loads its texture, shows its UV band and follows the camera with parallax.</summary>
	[Fact]
	public void skypiece_parallax()
	{
		new GameObject("camera").AddComponent<Camera>().transform.position = new Vector3(10, 3, -10);
		GameObject go = obj("sky", null, 0, 2);
		go.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
		skypiece sp = go.AddComponent<skypiece>();
		sp.speed = 0.5f;
		sp.own_speed = 6;
		sp.start_uv = 128;
		sp.end_uv = 256;
		sp.sky_file = "tiles/meadow";
		frames(1);
		Assert.Same(Resources.Load("tiles/meadow"), go.renderer.material.mainTexture);
		Assert.Equal(new Vector3(60, 4, 1), go.transform.localScale);
		near(0, 0.5f, go.renderer.material.mainTextureOffset, 0.001);
		near(3, 0.25f, go.renderer.material.mainTextureScale, 0.001);
		Assert.Equal(new Vector3(5.1f, 5, -10), go.transform.localPosition);
	}

	/// <summary>sgumming squashes, timewarp spins at 155 degrees a second, taptap alternates its taps and hand each quarter second.</summary>
	[Fact]
	public void small_animators()
	{
		GameObject a = obj("a", null, 0, 0, 2, 2);
		a.AddComponent<sgumming>();
		a.AddComponent<timewarp>();
		GameObject tt = new GameObject("tap");
		Transform h = obj("hand", tt.transform, 0, 1).transform, r = obj("r_tap", tt.transform, 1).transform;
		obj("l_tap", tt.transform, -1);
		tt.AddComponent<taptap>();
		frames(6);
		float v = Mathf.Sin(0.5f)*0.125f;
		near(2-v, 2+v, a.transform.localScale, 0.001);
		Assert.Equal(15.5f, a.transform.localRotation.eulerAngles.z, 0.01);
		near(0.9f, 0, r.localPosition, 0.001);
		near(0, 1.1f, h.localPosition, 0.001);
		frames(12);
		near(1, 0, r.localPosition, 0.001);
		near(0, 1, h.localPosition, 0.001);
	}

	/// <summary>test launches its Rigidbody2D at speed 10 along its facing on a click, and not before.</summary>
	[Fact]
	public void test_launches_on_click()
	{
		GameObject go = obj("t");
		go.transform.localRotation = Quaternion.Euler(0, 0, 90);
		go.AddComponent<input>();
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		go.AddComponent<test>();
		frames(1);
		Assert.Equal(Vector2.zero, rb.velocity);
		press(true);
		frames(1);
		near(0, 10, rb.velocity, 0.001);
		Assert.Equal(100, rb.angularVelocity, 0.01);
	}
}
