using UnityEngine;
using Xunit;

/// <summary>
/// A stage played through the start's scene: flight, pickups, landing, death, finish and effects.
/// </summary>
public class stage_tests : world
{
	const int DYING = (int)game_state.DYING, RUNNING = (int)game_state.RUNNING;

	static control ctl(game g)
	{
		return g.get_plane().GetComponent<control>();
	}

	// Puts the plane at (x, y) before each of n frames.
	static void at(game g, float x, float y, int n = 2)
	{
		for(int i=0;i<n;i++)
		{
			ctl(g).set_pos(new Vector3(x, y, 0));
			frames(1);
		}
	}

	static Transform map()
	{
		return GameObject.Find("map").transform;
	}

	// Flies past the map's right edge.
	static void finish(game g)
	{
		ctl(g).set_pos(new Vector3(26, 0, 0));
		frames(1);
	}

	/// <summary>The README input flies the whole stage: finished with stars 7, records and results.</summary>
	[Fact]
	public void readme_input_finishes_with_all_stars()
	{
		game g = stage();
		game_data d = game_data.Instance();
		for(int i=0;i<16;i++)
		{
			press(true); seconds(0.35f);
			press(false); seconds(0.2f);
		}
		Assert.Equal((int)game_state.MENU, g.get_game_state());
		Assert.Equal(7, d.get_stars_mask(0, 0));
		Assert.Equal(0, d.previous_stars);
		Assert.Equal(3, d.stage_coins_collected());
		Assert.Equal(1, d.stage_mails_collected());
		Assert.Equal(1, d.stage_owned_checkpoints());
		Assert.InRange(d.broom_score, 45, 60);
		Assert.Equal(1600+d.broom_score, d.stage_best_score());
		Assert.Equal(3, d.wallet);
		Assert.NotNull(GameObject.Find("results"));
		Assert.False(ctl(g).enabled);
	}

	/// <summary>A short press then a long release crashes into the floor; after a second the plane restarts at the stage start with a new control.</summary>
	[Fact]
	public void crash_restarts_at_the_stage_start()
	{
		game g = stage();
		control first = ctl(g);
		press(true); seconds(0.3f);
		press(false);
		for(int i=0;i<300 && g.get_game_state() != DYING;i++) frames(1);
		Assert.Equal(DYING, g.get_game_state());
		Assert.False(first.get_alive());
		Vector3 p = g.get_plane_real_pos();
		Assert.True(p.y < -3.5f);
		seconds(0.5f);
		Assert.Equal(p, g.get_plane_real_pos());
		for(int i=0;i<60 && g.get_game_state() == DYING;i++) frames(1);
		Assert.Equal(RUNNING, g.get_game_state());
		near(-22, 0, g.get_plane_real_pos(), 0.01f);
		Assert.NotSame(first, ctl(g));
		Assert.True(ctl(g).get_alive());
		Assert.Equal(1f, g.get_oxy_value());
	}

	/// <summary>Death spills the carried key and letter back to their places, counts once per life and restarts on the last bubble.</summary>
	[Fact]
	public void death_spills_and_restarts_at_checkpoint()
	{
		game g = stage();
		game_data d = game_data.Instance();
		key k = GameObject.Find("key").GetComponent<key>();
		mail m = GameObject.Find("mail").GetComponent<mail>();
		at(g, -7, -0.55f);
		at(g, -2, -0.85f);
		at(g, 11, -1.6f);
		Assert.Equal(1, d.keys_collected());
		Assert.Equal(1, d.mails_delivered());
		Assert.Equal(3, g.get_plane_state());
		g.die(0);
		Assert.Equal(0, d.keys_collected());
		Assert.Equal(0, d.mails_delivered());
		// The dying plane passes over the key's and the letter's places.
		at(g, -7, -0.55f, 10);
		at(g, -2, -0.85f, 10);
		Assert.NotNull(GameObject.Find("lost_key(Clone)"));
		Assert.NotNull(GameObject.Find("lost_mail(Clone)"));
		seconds(0.2f);
		g.die(0);
		seconds(0.52f);
		Assert.Equal(RUNNING, g.get_game_state());
		Assert.False(k.collected);
		Assert.False(m.collected);
		Assert.Equal(0, d.keys_collected());
		Assert.Equal(0, d.mails_delivered());
		Assert.Equal(3, g.get_plane_state());
		Vector3 b = GameObject.Find("bubble").transform.position;
		near(b.x, b.y, g.get_plane_real_pos(), 0.01f);
	}

	/// <summary>Each star bit: a crash with the letter delivered gives 5, a clean run without it adds 2; the next stage opens as new.</summary>
	[Fact]
	public void finish_sets_each_star_bit()
	{
		game g = stage();
		game_data d = game_data.Instance();
		GameObject next = new GameObject("stage2");
		next.AddComponent<stage>();
		next.transform.parent = GameObject.Find("Meadow").transform;
		Assert.True(d.get_stage_locked(0, 1));
		g.die(0);
		seconds(1.1f);
		g.mail_collect(0);
		g.mail_delivery();
		finish(g);
		Assert.Equal((int)game_state.MENU, g.get_game_state());
		Assert.Equal(5, d.get_stars_mask(0, 0));
		Assert.False(d.get_stage_locked(0, 1));
		Assert.True(d.get_new_stage(0, 1));
		g.SendMessage("button_click", new int[]{100, 0, 0, 0});
		frames(1);
		finish(g);
		Assert.Equal(7, d.get_stars_mask(0, 0));
		Assert.Equal(5, d.previous_stars);
	}

	/// <summary>Pause and a cutscene disable the plane's control and freeze the coins; resume and the cutscene's end give it back.</summary>
	[Fact]
	public void pause_and_cutscene_stop_the_plane()
	{
		game g = stage();
		frames(2);
		g.SendMessage("button_click", new int[]{3, 0, 0, 0});
		frames(1);
		Vector3 p = g.get_plane_real_pos();
		frames(30);
		Assert.True(g.get_paused());
		Assert.False(ctl(g).enabled);
		Assert.Equal(p, g.get_plane_real_pos());
		Assert.Equal(new Vector2(0.75f, 0), GameObject.Find("coin").renderer.material.mainTextureOffset);
		g.SendMessage("button_click_wrong", new int[]{3, 0, 0, 0});
		frames(2);
		Assert.True(ctl(g).enabled);
		Assert.NotEqual(p, g.get_plane_real_pos());
		g.cutscene_on(0.5f, -1);
		frames(1);
		Assert.Equal((int)game_state.ANIMATION, g.get_game_state());
		Assert.False(ctl(g).enabled);
		Assert.Equal(-1, game_data.Instance().current_verse);
		seconds(0.5f);
		Assert.Equal(RUNNING, g.get_game_state());
		Assert.True(ctl(g).enabled);
	}

	/// <summary>Holding climbs and speeds up, releasing turns the nose down and falls, and the floor's solid pixels end the flight.</summary>
	[Fact]
	public void flight_climbs_falls_and_crashes()
	{
		GameObject mp = new GameObject("map");
		mp.transform.position = new Vector3(0, 0, 10);
		napsmap nm = mp.AddComponent<napsmap>();
		nm.map_file = nm.tile_file = "meadow";
		nm.tilemapWidth = 100;
		nm.tilemapHeight = 24;
		nm.Materials = new Material[]{new Material()};
		nm.layers_z = new float[]{0, 1};
		GameObject p = obj("plane", null, -22, 0);
		p.AddComponent<AudioSource>();
		p.AddComponent<input>();
		ParticleSystem trail = obj("trail", p.transform).AddComponent<ParticleSystem>();
		control c = p.AddComponent<control>();
		frames(1);
		press(true);
		seconds(0.2f);
		Vector3 a = c.get_pos();
		frames(1);
		float slow = Vector3.Distance(a, c.get_pos());
		seconds(0.4f);
		a = c.get_pos();
		frames(1);
		Assert.True(Vector3.Distance(a, c.get_pos()) > slow*1.5f);
		Assert.True(a.x > -21 && a.y > 0.1f);
		Assert.True(trail.enableEmission);
		press(false);
		seconds(1.5f);
		a = c.get_pos();
		frames(1);
		Assert.True(c.get_pos().y < a.y);
		Assert.InRange(p.transform.localRotation.eulerAngles.z, 270f, 345f);
		Assert.False(trail.enableEmission);
		for(int i=0;i<600 && c.get_alive();i++) frames(1);
		Assert.False(c.get_alive());
		a = c.get_pos();
		Assert.True(a.y < -3.5f);
		frames(10);
		Assert.Equal(a, c.get_pos());
	}

	/// <summary>A coin is collected on overlap and its effect credits the wallet; the magnet pulls a near coin only when owned.</summary>
	[Fact]
	public void coins_collect_and_magnet_pulls()
	{
		game g = stage();
		game_data d = game_data.Instance();
		at(g, -16, -0.1f);
		Assert.True(GameObject.Find("coin").GetComponent<coin>().collected);
		Assert.Equal(1, d.num_coins_collected());
		Assert.NotNull(GameObject.Find("earn_coin(Clone)"));
		Assert.Equal(0, d.wallet);
		seconds(0.3f);
		Assert.Equal(1, d.wallet);
		Assert.Null(GameObject.Find("earn_coin(Clone)"));
		coin c = map().GetChild(1).GetComponent<coin>();
		at(g, -12, 1.5f, 20);
		Assert.Equal(new Vector3(-12, -0.3f, 0), c.transform.localPosition);
		d.magnet = 1;
		at(g, -12, 1.5f, 3);
		Assert.True(c.transform.localPosition.y > -0.25f);
		at(g, -12, 1.5f, 30);
		Assert.True(c.collected);
		Assert.Equal(2, d.num_coins_collected());
		Assert.Equal(new Vector3(-12, -0.3f, 0), c.transform.localPosition);
	}

	/// <summary>A door stays shut without a key; one key is carried at a time; the door opens with it and uses it up.</summary>
	[Fact]
	public void key_opens_door_one_at_a_time()
	{
		game g = stage(false);
		game_data d = game_data.Instance();
		GameObject dr = GameObject.Find("door");
		key k2 = obj("key", map(), -4, 1, 0.75f, 0.75f).AddComponent<key>();
		g.SendMessage("button_click", new int[]{100, 0, 0, 0});
		at(g, 2, -1.1f);
		Assert.True(dr.activeSelf);
		at(g, -7, -0.55f);
		Assert.Equal(1, d.keys_collected());
		at(g, -4, 1);
		Assert.False(k2.collected);
		at(g, 2, -1.1f);
		Assert.False(dr.activeSelf);
		Assert.Equal(0, d.keys_collected());
		at(g, -4, 1);
		Assert.True(k2.collected);
		Assert.Equal(1, d.keys_collected());
	}

	/// <summary>A letter is collected and delivered at the mailbox, which then takes no delivery for 2 s.</summary>
	[Fact]
	public void mail_delivers_and_mailbox_rests()
	{
		game g = stage();
		game_data d = game_data.Instance();
		obj("mail", map(), 4, 1, 0.75f, 0.75f).AddComponent<mail>();
		at(g, -2, -0.85f);
		Assert.True(GameObject.Find("mail").GetComponent<mail>().collected);
		Assert.Equal(1, d.mails_delivered());
		at(g, 7, -1.4f);
		Assert.Equal(0, d.mails_delivered());
		Assert.Equal(1, d.num_mails_delivered());
		at(g, 4, 1);
		Assert.Equal(1, d.mails_delivered());
		at(g, 7, -1.4f, 100);
		Assert.Equal(1, d.mails_delivered());
		at(g, 7, -1.4f, 25);
		Assert.Equal(0, d.mails_delivered());
		Assert.Equal(2, d.num_mails_delivered());
	}

	/// <summary>An enemy's touch kills the plane; with the enemy item the enemy dies instead.</summary>
	[Fact]
	public void enemy_kills_or_dies()
	{
		game g = stage();
		GameObject e = GameObject.Find("enemy");
		at(g, 0, 3.5f, 1);
		Assert.Equal(DYING, g.get_game_state());
		seconds(1.1f);
		game_data.Instance().enemy = 1;
		at(g, 0, 0.8f, 1);
		Assert.False(e.activeSelf);
		Assert.Equal(RUNNING, g.get_game_state());
		Assert.NotNull(GameObject.Find("ptc_stars(Clone)"));
	}

	/// <summary>A mirror sends the plane to its target teleport, whose tile sheets the map takes, without bouncing back, and not again until the plane has left it.</summary>
	[Fact]
	public void teleport_moves_once_until_rearmed()
	{
		game g = stage();
		teleport a = obj("tp_a", map(), -10, 2).AddComponent<teleport>();
		teleport b = obj("tp_b", map(), 10, 2).AddComponent<teleport>();
		obj("mirror", a.transform);
		obj("mirror", b.transform);
		a.teleport_to = b.transform;
		b.teleport_to = a.transform;
		frames(1);
		at(g, -10, 2, 1);
		near(10, 2, g.get_plane_real_pos(), 0.1);
		Assert.Same(Resources.Load("tiles/0"), g.get_map().get_tex_tiles());
		frames(20);
		Assert.True(g.get_plane_real_pos().x > 9);
		at(g, -10, 2, 60);
		near(-10, 2, g.get_plane_real_pos(), 0.1);
		at(g, -4, 1, 60);
		at(g, -10, 2, 1);
		near(10, 2, g.get_plane_real_pos(), 0.1);
	}

	/// <summary>Landing holds the plane as it landed, refills oxygen and owns the checkpoint; pay_tap slides up while landed; only a new press takes off.</summary>
	[Fact]
	public void land_refills_and_new_press_takes_off()
	{
		game g = stage();
		game_data d = game_data.Instance();
		GameObject tap = obj("pay_tap", GameObject.Find("front").transform);
		tap.AddComponent<pay_tap>();
		at(g, -20, 0, 60);
		Assert.True(g.get_oxy_value() < 0.96f);
		press(true);
		at(g, 11, -1.6f, 1);
		Assert.Equal(3, g.get_plane_state());
		float heading = g.get_angular_factor();
		Assert.Equal(1f, g.get_oxy_value());
		Assert.Equal(1, d.stage_owned_checkpoints());
		seconds(0.5f);
		Assert.Equal(3, g.get_plane_state());
		press(false);
		seconds(1);
		Assert.Equal(1f, g.get_oxy_value());
		Transform b = GameObject.Find("bubble").transform;
		near(b.position.x, b.position.y, g.get_plane_real_pos(), 0.01f);
		Assert.InRange(tap.transform.localPosition.y, -2.2f, -2f);
		Assert.Equal(heading, g.get_angular_factor(), 0.001);
		press(true);
		frames(1);
		Assert.Equal(0, g.get_plane_state());
		seconds(1);
		Assert.True(g.get_plane_real_pos().x > b.position.x+1);
		Assert.InRange(tap.transform.localPosition.y, -8f, -7.8f);
	}

	/// <summary>Oxygen drains over 20 s with the bar's width following it above the plane, and running out kills.</summary>
	[Fact]
	public void oxygen_bar_drains_and_kills()
	{
		game g = stage();
		at(g, -20, 0, 600);
		float v = g.get_oxy_value();
		Assert.InRange(v, 0.49f, 0.51f);
		Transform bar = GameObject.Find("oxy_bar").transform;
		Transform full = bar.FindChild("full");
		Assert.Equal(v, full.localScale.x, 4);
		Assert.Equal(-0.5f+v/2f, full.localPosition.x, 4);
		near(-20, 1, bar.position, 0.01f);
		at(g, -20, 0, 610);
		Assert.Equal(0f, g.get_oxy_value());
		Assert.Equal(DYING, g.get_game_state());
	}

	/// <summary>circle_bar builds a ring of sides quads and scrolls its texture with the plane's heading.</summary>
	[Fact]
	public void circle_bar_ring_follows_heading()
	{
		game g = stage();
		GameObject ring = obj("ring", GameObject.Find("front").transform);
		ring.AddComponent<circle_bar>().sides = 8;
		press(true);
		seconds(0.4f);
		Mesh m = ring.GetComponent<MeshFilter>().mesh;
		Assert.Equal(32, m.vertices.Length);
		Assert.Equal(48, m.triangles.Length);
		Assert.Equal(new Vector3(2, 0, 0), m.vertices[0]);
		Assert.Equal(0.5f/9f, m.uv[3].x, 5);
		Assert.Equal(1f, m.uv[3].y);
		float o = ring.renderer.material.mainTextureOffset.x;
		Assert.True(o > 0);
		Assert.Equal(g.get_angular_factor()*0.5f, o, 5);
	}

	static GameObject fx<T>() where T : Component
	{
		GameObject go = obj(typeof(T).Name, null, 0, 5);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>Each effect moves and destroys itself after its time; earn_coin's end credits the wallet; ptc_kill needs a particle system.</summary>
	[Fact]
	public void effects_end_on_time()
	{
		stage(false);
		GameObject ptc = fx<ptc_kill>();
		ptc.AddComponent<ParticleSystem>();
		GameObject still = fx<ptc_kill>();
		GameObject[] go = {fx<earn_coin>(), fx<spend_coin>(), fx<skull>(), fx<lost_coin>(), fx<lost_key>(), fx<lost_mail>(), ptc};
		float[] life = {0.25f, 0.25f, 1, 2, 2, 2, 1.5f};
		float[] gone = new float[go.Length];
		for(int f=1;f<=130;f++)
		{
			frames(1);
			for(int i=0;i<go.Length;i++)
			{
				if(f == 5 && i < 6) Assert.NotEqual(new Vector3(0, 5, 0), go[i].transform.localPosition);
				if(gone[i] == 0 && !go[i]) gone[i] = f*dt;
			}
		}
		for(int i=0;i<go.Length;i++)
			Assert.InRange(gone[i], life[i]-dt, life[i]+2*dt);
		Assert.Equal(1, game_data.Instance().wallet);
		Assert.True(still);
	}
}
