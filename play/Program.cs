/*
 * Runs the game without a player: build puts together, in code, the objects that game.Start looks
 * up by name ("plane", "levels", "front"), with one level holding one stage and its pickups. Main
 * then sends the stage button and alternates pressing and releasing the pointer for each span. It
 * steps fixed frames throughout and reads its report back from game and game_data.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// The start: plays the host's part for one stage. Builds the stage scene in code, presses the
/// stage button, then holds and releases the screen for the seconds given on the command line
/// (holding first) at 60 frames a second, printing a line every half second and a summary.
/// </summary>
public static class play
{
	/// <summary>
	/// Every Host.Frame call steps this much time, so a span of 1.5 seconds becomes
	/// floor(1.5*60+0.5) = 90 frames.
	/// </summary>
	const float dt = 1f/60f;

	/// <summary>
	/// A GameObject with a MeshRenderer, placed at (x, y) under parent with scale (sx, sy).
	/// </summary>
	public static GameObject obj(string name, Transform parent, float x, float y, float sx, float sy)
	{
		// With a null parent the local position is the world position. The MeshRenderer is needed
		// because game.restart sets plane.renderer.material.color.
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(sx, sy, 1);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>
	/// The returned Transform fills game's prefab fields. game.spawn instantiates these and skips
	/// any that are null.
	/// </summary>
	static Transform prefab<T>(string name) where T : Component
	{
		GameObject go = obj(name, null, 0, 0, 1, 1);
		go.AddComponent<T>();
		Host.Register("prefabs/"+name, go);
		return go.transform;
	}

	/// <summary>
	/// The rows given a star are finish, nocrashes and delivery. They match game_data's three star
	/// bits: 1 finished, 2 no crash, 4 all mails delivered.
	/// </summary>
	static void row(Transform panel, string name, bool star)
	{
		GameObject r = obj(name, panel, 0, 0, 1, 1);
		obj("result", r.transform, 0, 0, 1, 1).AddComponent<TextMesh>();
		if(star) obj("star", r.transform, 0, 0, 1, 1).AddComponent<stage_star>();
	}

	public static void build()
	{
		GameObject cam = new GameObject("camera");
		cam.transform.position = new Vector3(0, 0, -10);
		// The camera sits at z -10, looking toward the map, which is placed at z 10.
		cam.AddComponent<Camera>().orthographic = true;

		GameObject g = new GameObject("game");
		g.AddComponent<input>();
		g.AddComponent<AudioSource>();
		g.AddComponent<ios_billing>();
		g.AddComponent<ios_gamecenter>();
		g.AddComponent<language>();
		// game.Start reads the ios_billing added above and registers every shop item with it, so
		// these components must sit on the same object.
		game gm = g.AddComponent<game>();
		gm.snd_unlock = new AudioClip();
		gm.snd_opendoor = new AudioClip();
		gm.snd_key = new AudioClip();
		gm.ptc_stars_prefab = prefab<ptc_kill>("ptc_stars");
		gm.ptc_stars_prefab.gameObject.AddComponent<ParticleSystem>();
		// The three particle fields share one prefab.
		gm.ptc_open_door_prefab = gm.ptc_stars_prefab;
		gm.ptc_mailbox_prefab = gm.ptc_stars_prefab;
		gm.earn_coin_prefab = prefab<earn_coin>("earn_coin");
		gm.spend_coin_prefab = prefab<spend_coin>("spend_coin");
		gm.lost_coin_prefab = prefab<lost_coin>("lost_coin");
		gm.lost_key_prefab = prefab<lost_key>("lost_key");
		gm.lost_mail_prefab = prefab<lost_mail>("lost_mail");

		// game.Start takes hud, end_results and oxy_bar from "front" and its children, then hides
		// the results and turns the bar off.
		GameObject front = new GameObject("front");
		front.AddComponent<hud>();
		GameObject oxy = obj("oxy_bar", front.transform, 0, 0, 1, 1);
		oxy.AddComponent<AudioSource>();
		obj("full", oxy.transform, 0, 0, 1, 1);
		obj("back", oxy.transform, 0, 0, 1, 1);
		oxy.AddComponent<oxy_bar>();
		GameObject results = obj("results", front.transform, 0, 0, 1, 1);
		results.AddComponent<AudioSource>();
		row(results.transform, "finish", true);
		row(results.transform, "coins", false);
		row(results.transform, "hangars", false);
		row(results.transform, "nocrashes", true);
		row(results.transform, "delivery", true);
		row(results.transform, "broom", false);
		obj("score", results.transform, 0, 0, 1, 1).AddComponent<TextMesh>();
		results.AddComponent<end_results>();

		// game_data finds levels by child index under "levels". That makes Meadow level 0 and its
		// only stage child stage 0, matching the button pack and get_stars_mask(0, 0).
		GameObject levels = new GameObject("levels");
		GameObject lv = new GameObject("Meadow");
		lv.transform.parent = levels.transform;
		lv.AddComponent<level>();
		GameObject st = new GameObject("stage");
		st.transform.parent = lv.transform;
		// With no checkpoint, restart places the plane at this stage position.
		st.transform.position = new Vector3(-22, 0, 0);
		stage s = st.AddComponent<stage>();

		// 100x24 tiles of 0.5: x from -25 to 25, a ceiling above y 5 and a floor below y -5.
		GameObject map = new GameObject("map");
		map.transform.position = new Vector3(0, 0, 10);
		napsmap nm = map.AddComponent<napsmap>();
		nm.map_file = "meadow";
		nm.tile_file = "meadow";
		// game.Update finishes the stage once the plane's x exceeds 0 + tileWidth*100/2*1, which
		// is 25 for tiles of 0.5.
		nm.tilemapWidth = 100;
		nm.tilemapHeight = 24;
		nm.Materials = new Material[]{new Material()};
		nm.layers_z = new float[]{0, 1};
		// start_stage activates this map and counts its pickups with GetComponentsInChildren, so
		// every pickup must sit under it.
		s.map = map.transform;

		// Placed along the path that the README's input flies.
		obj("coin", map.transform, -16, -0.1f, 0.75f, 0.75f).AddComponent<coin>();
		obj("coin", map.transform, -12, -0.3f, 0.75f, 0.75f).AddComponent<coin>();
		obj("coin", map.transform, 16, -1.9f, 0.75f, 0.75f).AddComponent<coin>();
		obj("key", map.transform, -7, -0.55f, 0.75f, 0.75f).AddComponent<key>();
		obj("mail", map.transform, -2, -0.85f, 0.75f, 0.75f).AddComponent<mail>();
		obj("door", map.transform, 2, -1.1f, 0.75f, 0.75f).AddComponent<door>();
		GameObject mb = obj("mailbox", map.transform, 7, -1.4f, 2, 2);
		obj("wing", mb.transform, 0, 0, 1, 1);
		mb.AddComponent<mailbox>();
		// The one land_bubble sets num_checkpoints to 1.
		obj("bubble", map.transform, 11, -1.6f, 2, 2).AddComponent<land_bubble>();
		GameObject en = obj("enemy", map.transform, 0, 3, 1, 1);
		en.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
		en.AddComponent<enemy_collider>().snd_death = new AudioClip();

		// restart destroys this control and adds a fresh one, while game.Start keeps the input.
		GameObject plane = obj("plane", null, -22, 0, 1, 1);
		plane.AddComponent<AudioSource>();
		plane.AddComponent<input>();
		plane.AddComponent<control>();
		new GameObject("trail").AddComponent<ParticleSystem>().transform.parent = plane.transform;
	}

	static void Main(string[] args)
	{
		// Parsing with the invariant culture reads "1.5" the same way on any locale. An unparsable
		// argument throws before anything is built.
		float[] spans = new float[args.Length];
		for(int i=0;i<args.Length;i++)
			spans[i] = float.Parse(args[i], CultureInfo.InvariantCulture);

		build();
		Host.Frame(dt);
		// Pack {100, 0, ...} asks for stage 100-100 = 0 of level 0. It starts only if
		// get_stage_locked(0, 0) is false.
		GameObject.Find("game").SendMessage("button_click", new int[]{100, 0, 0, 0});

		game gm = GameObject.Find("game").GetComponent<game>();
		game_data gd = game_data.Instance();
		int frame = 0;
		for(int i=0;i<spans.Length;i++)
		{
			// Even spans press and odd spans release, always at the same screen point.
			Host.Pointer(i%2 == 0, new Vector2(512, 384));
			// Adding 0.5 rounds to the nearest frame, so a span of zero or below steps no frames.
			for(int n=Mathf.FloorToInt(spans[i]*60f+0.5f);n>0;n--)
			{
				Host.Frame(dt);
				// frame runs on across spans, so a line is printed every 30 frames, which is every
				// half second.
				if(++frame%30 != 0) continue;
				Vector3 p = gm.get_plane_real_pos();
				// The game_state cast prints a name such as RUNNING. The key field prints 1 while
				// a key is carried.
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
					"t={0,5:0.0}s {1,-9} plane=({2,6:0.00},{3,6:0.00}) oxygen={4:0.00} coins={5}/{6} key={7} mails carried={8} delivered={9}/{10}",
					frame*dt, (game_state)gm.get_game_state() + (gm.get_plane_state() == 3 ? "/landed" : ""), p.x, p.y,
					gm.get_oxy_value(), gd.num_coins_collected(), gd.num_coins, gd.keys_collected(),
					gd.mails_delivered(), gd.num_mails_delivered(), gd.num_mails));
			}
		}

		// A mask of 5, for example, prints finish 1, no crash 0, all mails 1.
		int stars = gd.get_stars_mask(0, 0);
		Console.WriteLine("stage " + gd.get_name(0) + " " + gd.current_stage + ": "
			+ ((stars & 1) != 0 ? "finished" : "not finished")
			+ ", stars " + stars + " (finish " + (stars & 1) + ", no crash " + (stars>>1 & 1) + ", all mails " + (stars>>2 & 1) + ")");
		Console.WriteLine("this run: flown " + gd.broom_score + ", checkpoints " + gd.stage_owned_checkpoints() + "/" + gd.num_checkpoints
			+ ", wallet " + gd.wallet);
		// These are bests kept across runs of the current stage, unlike the run totals above.
		Console.WriteLine("records: best score " + gd.stage_best_score() + ", coins " + gd.stage_coins_collected() + "/" + gd.num_coins
			+ ", mails " + gd.stage_mails_collected() + "/" + gd.num_mails);
	}
}
