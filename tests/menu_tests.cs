using UnityEngine;
using UnionAssets.FLE;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Buttons, the level strip and grid, results, shop and store, Game Center, language.
/// </summary>
public class menu_tests : world
{
	// Records the messages that ios_billing broadcasts on "game".
	private class listener : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void purchase_failed() { got.Add("purchase_failed"); }
		void restore_failed() { got.Add("restore_failed"); }
		void purchased_true(string sku) { got.Add("true " + sku); }
		void rate_rated() { got.Add("rated"); }
		void rate_remind() { got.Add("remind"); }
		void rate_declined() { got.Add("declined"); }
	}

	private static floating_button button(string name, Transform parent, float x, int function_id, int data)
	{
		GameObject b = obj(name, parent, x, 0);
		b.AddComponent<input>();
		floating_button fb = b.AddComponent<floating_button>();
		fb.working = true;
		fb.function_id = function_id;
		fb.data = data;
		return fb;
	}

	private static void tap(float x = 512)
	{
		press(true, x);
		frames(2);
		press(false, x);
		frames(2);
	}

	// A locked level after the start's "Meadow" with two stages on Meadow's map.
	private static level forest()
	{
		GameObject lv = new GameObject("Forest");
		lv.transform.parent = GameObject.Find("levels").transform;
		level l = lv.AddComponent<level>();
		l.locked = true;
		l.access_stars = 2;
		l.cost = 10;
		for(int s=0;s<2;s++)
		{
			GameObject st = new GameObject("stage");
			st.transform.parent = lv.transform;
			st.transform.position = new Vector3(-22, 0, 0);
			st.AddComponent<stage>().map = GameObject.Find("map").transform;
		}
		return l;
	}

	private static void click(game gm, int function_id, int data)
	{
		gm.SendMessage("button_click", new int[]{function_id, data, 0, 0});
	}

	// Puts the plane past the map's right edge.
	private static void exit(game gm)
	{
		gm.teleport(obj("exit", null, 26, 0).transform);
		frames(1);
	}

	private static void finish(game gm, int l, int s)
	{
		click(gm, 100+s, l);
		frames(1);
		exit(gm);
	}

	/// <summary>A tap within a little under half a working button's scale starts its stage; one just outside does nothing.</summary>
	[Fact]
	public void button_click_starts_stage()
	{
		game gm = stage(false);
		button("b", null, 0, 100, 0);
		frames(3);
		tap(560);
		Assert.Equal(0, gm.get_game_state());
		tap(540);
		Assert.Equal(1, gm.get_game_state());
		Assert.Equal(0, game_data.Instance().current_stage);
	}

	/// <summary>The pause button pauses, its wrong twin resumes, a locked button does not fire.</summary>
	[Fact]
	public void button_pause_wrong_locked()
	{
		game gm = stage();
		floating_button b = button("pause", null, 0, 3, 0);
		frames(3);
		tap();
		Assert.True(gm.get_paused());
		b.wrong = true;
		seconds(0.3f);
		tap();
		Assert.False(gm.get_paused());
		b.wrong = false;
		b.locked = true;
		seconds(0.3f);
		tap();
		Assert.False(gm.get_paused());
	}

	/// <summary>With avoid_drag a drag over 4% of the screen is no click; a short tap fires on release.</summary>
	[Fact]
	public void button_avoid_drag()
	{
		game gm = stage();
		button("pause", null, 0, 3, 0).avoid_drag = true;
		frames(3);
		press(true);
		frames(2);
		press(true, 572);
		frames(2);
		press(false, 572);
		frames(2);
		Assert.False(gm.get_paused());
		press(true);
		frames(2);
		Assert.False(gm.get_paused());
		press(false);
		frames(1);
		Assert.True(gm.get_paused());
	}

	/// <summary>The coin unlock is refused below the level's stars or cost; then it pays, opens the level and marks stage 0 new.</summary>
	[Fact]
	public void unlock_level_with_coins()
	{
		game gm = stage(false);
		forest();
		game_data gd = game_data.Instance();
		gd.wallet = 25;
		click(gm, 1, 1);
		Assert.Equal(0, gd.get_locked(0));
		Assert.Equal(1, gd.get_locked(1));
		Assert.Equal(25, gd.wallet);
		finish(gm, 0, 0);
		Assert.Equal(3, gd.get_stars_mask(0, 0));
		Assert.Equal(2, gd.get_locked(1));
		gd.wallet = 5;
		click(gm, 1, 1);
		Assert.Equal(2, gd.get_locked(1));
		gd.wallet = 25;
		click(gm, 1, 1);
		Assert.Equal(0, gd.get_locked(1));
		Assert.Equal(15, gd.wallet);
		Assert.True(gd.get_new_stage(1, 0));
		Assert.False(gd.get_stage_locked(1, 0));
	}

	/// <summary>Stage s>0 stays locked, its button starting nothing, until s-1 is finished; the first finish marks it new until clear_new_stage.</summary>
	[Fact]
	public void stage_locks_and_new_flag()
	{
		game gm = stage(false);
		forest().locked = false;
		game_data gd = game_data.Instance();
		Assert.True(gd.get_stage_locked(1, 1));
		Assert.False(gd.get_new_stage(1, 1));
		click(gm, 101, 1);
		Assert.Equal(0, gm.get_game_state());
		finish(gm, 1, 0);
		Assert.False(gd.get_stage_locked(1, 1));
		Assert.True(gd.get_new_stage(1, 1));
		gd.clear_new_stage(1, 1);
		finish(gm, 1, 0);
		Assert.False(gd.get_new_stage(1, 1));
	}

	// The level strip with its arrows, overlays and cutscene figure.
	private static levelselection strip()
	{
		GameObject g = obj("strip");
		g.AddComponent<input>();
		foreach(string n in new string[]{"l_arrow", "r_arrow", "black_a", "black_b", "cut_zaki"})
			obj(n, g.transform);
		obj("mls", g.transform.FindChild("cut_zaki")).AddComponent<ParticleSystem>();
		return g.AddComponent<levelselection>();
	}

	// A level frame at x on the strip with two stage frames at x 0 and 2 on its tab.
	private static levelframe frame(Transform strip, int id, float x)
	{
		GameObject f = obj("frame", strip, x, 0);
		Transform tab = obj("tab", f.transform).transform;
		obj("name", tab).AddComponent<TextMesh>();
		foreach(string n in new string[]{"stars_need", "coins_need"})
		{
			GameObject p = obj(n, tab);
			obj("num", p.transform).AddComponent<TextMesh>();
			p.AddComponent<floating_button>();
		}
		obj("glow", tab.FindChild("coins_need"));
		for(int s=0;s<2;s++)
		{
			GameObject st = obj("stage"+s, tab, s*2, 0);
			button("button", st.transform, 0, 0, 0);
			for(int k=1;k<=3;k++)
				obj("star"+k, st.transform);
			st.AddComponent<stageframe>();
		}
		levelframe lf = f.AddComponent<levelframe>();
		lf.level_id = id;
		return lf;
	}

	private static void hud_parts()
	{
		Transform front = GameObject.Find("front").transform;
		obj("stagearrow", front).AddComponent<stagearrow>().gameObject.SetActive(false);
		obj("witch", front, 5, 5).AddComponent<hud_witch>();
	}

	/// <summary>A stage button on the strip starts that stage; the current frame then carries the witch.</summary>
	[Fact]
	public void strip_stage_button_starts_stage()
	{
		game gm = stage(false);
		hud_parts();
		levelframe lf = frame(strip().transform, 0, 1);
		frames(3);
		Transform st0 = lf.transform.FindChild("tab").FindChild("stage0");
		floating_button b = st0.FindChild("button").GetComponent<floating_button>();
		Assert.True(b.working);
		Assert.Equal(100, b.function_id);
		Assert.Equal(20, b.texture_id);
		tap();
		Assert.Equal(1, gm.get_game_state());
		Assert.Equal(st0.position, GameObject.Find("witch").transform.position);
	}

	/// <summary>Lock panels show the level's stars and cost; after the coin unlock the arrow marks stage 0, stars follow the mask.</summary>
	[Fact]
	public void strip_locks_arrow_stars()
	{
		game gm = stage(false);
		hud_parts();
		forest();
		levelframe lf = frame(strip().transform, 1, 1);
		frames(2);
		Transform tab = lf.transform.FindChild("tab");
		Transform st0 = tab.FindChild("stage0");
		Assert.Equal("Forest", tab.FindChild("name").GetComponent<TextMesh>().text);
		Assert.True(tab.FindChild("coins_need").gameObject.activeSelf);
		Assert.Equal("10", tab.FindChild("coins_need").FindChild("num").GetComponent<TextMesh>().text);
		Assert.Equal("2", tab.FindChild("stars_need").FindChild("num").GetComponent<TextMesh>().text);
		Assert.False(st0.FindChild("button").GetComponent<floating_button>().working);
		Assert.Equal(0.25f, st0.GetComponent<stageframe>().alpha);
		game_data gd = game_data.Instance();
		finish(gm, 0, 0);
		gd.wallet = 10;
		click(gm, 1, 1);
		frames(1);
		Assert.False(tab.FindChild("coins_need").gameObject.activeSelf);
		Assert.False(gd.get_new_stage(1, 0));
		Assert.True(st0.FindChild("stagearrow").gameObject.activeSelf);
		Assert.Equal(31, tab.FindChild("stage1").FindChild("button").GetComponent<floating_button>().texture_id);
		finish(gm, 1, 0);
		frames(1);
		Assert.Equal(new Color(1, 1, 1, 1), st0.FindChild("star2").renderer.material.color);
		Assert.Equal(new Color(0, 0, 0, 1), st0.FindChild("star3").renderer.material.color);
		Assert.True(st0.FindChild("star3").gameObject.activeSelf);
	}

	/// <summary>Dragging moves the strip with the pointer between its limits; force_pos jumps there and holds input 0.25 s.</summary>
	[Fact]
	public void strip_drag_limits_force_pos()
	{
		stage(false);
		levelselection s = strip();
		seconds(0.5f);
		press(true);
		frames(1);
		press(true, 128);
		seconds(1);
		Assert.Equal(-6f, s.transform.localPosition.x, 1);
		press(true, 1024);
		seconds(1);
		Assert.Equal(0f, s.transform.localPosition.x, 2);
		press(false);
		frames(1);
		s.force_pos(-76);
		Assert.Equal(-76f, s.transform.localPosition.x);
		press(true);
		frames(1);
		press(true, 0);
		frames(5);
		Assert.Equal(-76f, s.transform.localPosition.x, 2);
		seconds(0.5f);
		press(false);
		frames(1);
		press(true);
		frames(1);
		press(true, 0);
		seconds(1);
		Assert.Equal(-78f, s.transform.localPosition.x, 1);
	}

	/// <summary>get_stage_position adds 3 and the stage's x for a level with a frame; start_cutscene plays two seconds then hides.</summary>
	[Fact]
	public void strip_stage_position_cutscene()
	{
		stage(false);
		forest();
		levelselection s = strip();
		frame(s.transform, 1, 14);
		frames(1);
		Assert.Equal(18f, s.get_stage_position(1, 1));
		Assert.Equal(65f, s.get_stage_position(5, 1));
		s.start_cutscene(2);
		Assert.Equal(-20f, s.transform.localPosition.x);
		Transform a = s.transform.FindChild("black_a");
		Transform z = s.transform.FindChild("cut_zaki");
		seconds(0.9f);
		Assert.Equal(1f, a.renderer.material.color.a);
		Assert.True(z.renderer.enabled);
		seconds(1.2f);
		Assert.False(a.gameObject.activeSelf);
		Assert.False(z.renderer.enabled);
		Assert.False(z.FindChild("mls").GetComponent<ParticleSystem>().isPlaying);
	}

	private static Transform grid(bool held)
	{
		GameObject pf = obj("level_frame");
		obj("num", pf.transform).AddComponent<TextMesh>();
		obj("lock", pf.transform);
		for(int k=1;k<=3;k++)
			obj("star"+k, pf.transform);
		pf.AddComponent<floating_button>();
		pf.AddComponent<level_frame>();
		Host.Register("prefabs/level_frame", pf);
		GameObject g = obj("grid");
		g.AddComponent<input>();
		obj("_levels", g.transform);
		obj("_stages", g.transform);
		g.AddComponent<level_selection>().level_button_prefab = pf.transform;
		press(held);
		frames(2);
		return g.transform;
	}

	/// <summary>The grid builds 12 level and 10 stage buttons with numbers, stars and lock, and slides the levels in.</summary>
	[Fact]
	public void grid_builds_and_slides_in()
	{
		Transform g = grid(false);
		Transform lv = g.FindChild("_levels");
		Assert.Equal(12, lv.childCount);
		Assert.Equal(10, g.FindChild("_stages").childCount);
		Transform b5 = lv.GetChild(5);
		Assert.Equal("5", b5.FindChild("num").GetComponent<TextMesh>().text);
		Assert.Equal(5, b5.GetComponent<floating_button>().data);
		Assert.False(b5.FindChild("lock").gameObject.activeSelf);
		Assert.True(b5.FindChild("star1").gameObject.activeSelf);
		Assert.False(b5.FindChild("star2").gameObject.activeSelf);
		Assert.False(lv.GetChild(0).FindChild("num").gameObject.activeSelf);
		Assert.True(lv.GetChild(0).FindChild("lock").gameObject.activeSelf);
		Assert.Equal("10", g.FindChild("_stages").GetChild(9).FindChild("num").GetComponent<TextMesh>().text);
		Assert.True(lv.GetChild(11).localPosition.y < -17);
		seconds(2);
		Assert.Equal(-2f, lv.GetChild(11).localPosition.y);
		Assert.Equal(3.5f, lv.GetChild(11).localPosition.x);
	}

	/// <summary>A press slides the level buttons out, 16 units down, however long it is held; the next press slides them back in.</summary>
	[Fact]
	public void grid_slides_out_and_back_on_press()
	{
		Transform lv = grid(true).FindChild("_levels");
		seconds(2);
		Assert.Equal(-18f, lv.GetChild(11).localPosition.y, 0);
		press(false);
		frames(1);
		press(true);
		seconds(2);
		Assert.Equal(-2f, lv.GetChild(11).localPosition.y, 0);
	}

	private static stage_star star(Transform panel, string row)
	{
		return panel.FindChild(row).FindChild("star").GetComponent<stage_star>();
	}

	private static string text(Transform panel, string row)
	{
		Transform t = panel.FindChild(row);
		return (t.FindChild("result") ?? t).GetComponent<TextMesh>().text;
	}

	/// <summary>After a finish the results count, reveal the earned stars one by one, count the score to star points then up by broom_score; clear removes particles.</summary>
	[Fact]
	public void results_after_finish()
	{
		game gm = stage(false);
		forest().locked = false;
		game_data gd = game_data.Instance();
		Transform r = GameObject.Find("front").transform.FindChild("results");
		star(r, "finish").ptc_prefab = gm.ptc_stars_prefab;
		click(gm, 100, 1);
		gm.coin_collect(0);
		gm.mail_collect(0);
		gm.mail_delivery();
		frames(1);
		exit(gm);
		gd.broom_score = 50;
		frames(12);
		Assert.Equal("1/3", text(r, "coins"));
		Assert.Equal("1/1", text(r, "delivery"));
		Assert.Equal("0/1", text(r, "hangars"));
		Assert.Equal(gd.broom_score.ToString(), text(r, "broom"));
		Assert.Equal(-1f, star(r, "finish").enter);
		frames(8);
		Assert.True(star(r, "finish").enter >= 0);
		Assert.Equal(-1f, star(r, "nocrashes").enter);
		frames(15);
		Assert.True(star(r, "nocrashes").enter >= 0);
		Assert.Equal(-1f, star(r, "delivery").enter);
		frames(15);
		Assert.True(star(r, "delivery").enter >= 0);
		int counted = int.Parse(r.FindChild("score").GetComponent<TextMesh>().text);
		Assert.InRange(counted, 1, 1599);
		for(int i=0;i<30 && counted < 1600;i++)
		{
			frames(1);
			counted = int.Parse(r.FindChild("score").GetComponent<TextMesh>().text);
		}
		Assert.InRange(counted, 1600, 1600+gd.broom_score-1);
		frames(30);
		Assert.Equal((1600+gd.broom_score).ToString(), r.FindChild("score").GetComponent<TextMesh>().text);
		Assert.NotNull(r.FindChild("finish").FindChild("star").FindChild("ptc"));
		r.GetComponent<end_results>().clear();
		frames(1);
		Assert.Null(r.FindChild("finish").FindChild("star").FindChild("ptc"));
	}

	/// <summary>Results of level 0 hide the star rows and the score.</summary>
	[Fact]
	public void results_level_zero_counters_only()
	{
		game gm = stage(false);
		finish(gm, 0, 0);
		Transform r = GameObject.Find("front").transform.FindChild("results");
		Assert.True(r.gameObject.activeSelf);
		Assert.False(r.FindChild("finish").gameObject.activeSelf);
		Assert.False(r.FindChild("score").gameObject.activeSelf);
		Assert.True(r.FindChild("coins").gameObject.activeSelf);
	}

	/// <summary>stage_results shows the stage's records and lights the stars of its mask.</summary>
	[Fact]
	public void stage_results_records()
	{
		game gm = stage(false);
		forest().locked = false;
		click(gm, 100, 1);
		gm.coin_collect(0);
		exit(gm);
		Transform p = obj("stage_results").transform;
		foreach(string n in new string[]{"finish", "coins", "hangars", "nocrashes", "delivery", "mails"})
		{
			GameObject row = obj(n, p);
			obj("result", row.transform).AddComponent<TextMesh>();
			obj("star", row.transform).AddComponent<stage_star>();
		}
		obj("score", p).AddComponent<TextMesh>();
		p.gameObject.AddComponent<stage_results>();
		frames(1);
		Assert.Equal("1/3", text(p, "coins"));
		Assert.Equal("0/1", text(p, "mails"));
		Assert.Equal("0/1", text(p, "hangars"));
		Assert.Equal((1100+game_data.Instance().broom_score).ToString(), text(p, "score"));
		Assert.Equal(new Color(1, 1, 1, 1), star(p, "nocrashes").renderer.material.color);
		Assert.Equal(new Color(0, 0, 0, 1), star(p, "delivery").renderer.material.color);
	}

	/// <summary>The shop's noads button buys through the store: unpaid grants nothing; paid grants, records pch_noads and locks the button.</summary>
	[Fact]
	public void shop_buys_noads()
	{
		game gm = stage(false);
		listener l = gm.gameObject.AddComponent<listener>();
		Transform s = obj("shop").transform;
		string[] skus = {"noads", "25coins", "50coins", "100coins", "magnet", "compass", "chest", "enemy", "air"};
		for(int i=0;i<9;i++)
			button(skus[i], s, i*3, 2, i);
		s.gameObject.AddComponent<shop>();
		frames(3);
		tap();
		Assert.Equal(new string[]{"purchase_failed"}, l.got);
		Assert.Equal(0, game_data.Instance().no_ads);
		IOSInAppPurchaseManager.instance.answerNextTransaction(InAppPurchaseState.Purchased);
		seconds(0.3f);
		tap();
		Assert.Equal(1, game_data.Instance().no_ads);
		Assert.Equal(0xabcf, PlayerPrefs.GetInt("pch_noads"));
		Assert.True(s.FindChild("noads").GetComponent<floating_button>().locked);
		Assert.False(s.FindChild("magnet").GetComponent<floating_button>().locked);
		gm.GetComponent<ios_billing>().is_purchased("noads");
		Assert.Contains("true noads", l.got);
	}

	/// <summary>A paid coin pack fills the wallet with no pch key; restore fails next frame; offline, buying and restoring fail at once.</summary>
	[Fact]
	public void store_coins_restore_offline()
	{
		game gm = stage(false);
		listener l = gm.gameObject.AddComponent<listener>();
		ios_billing b = gm.GetComponent<ios_billing>();
		frames(2);
		IOSInAppPurchaseManager.instance.answerNextTransaction(InAppPurchaseState.Purchased);
		click(gm, 2, 2);
		frames(1);
		Assert.Equal(50, game_data.Instance().wallet);
		Assert.False(PlayerPrefs.HasKey("pch_50coins"));
		b.restore_purchases();
		Assert.Empty(l.got);
		frames(1);
		Assert.Equal(new string[]{"restore_failed"}, l.got);
		Application.internetReachability = NetworkReachability.NotReachable;
		b.restore_purchases();
		click(gm, 2, 4);
		Assert.Equal(new string[]{"restore_failed", "restore_failed", "purchase_failed"}, l.got);
	}

	/// <summary>The rating pop-up's answer comes back as rate_rated, rate_remind or rate_declined.</summary>
	[Fact]
	public void rating_answers()
	{
		game gm = stage(false);
		listener l = gm.gameObject.AddComponent<listener>();
		foreach(string a in new string[]{"RATED", "REMIND", "DECLINED"})
		{
			gm.GetComponent<ios_billing>().ask_rating(new string[]{"t", "m", "", "rate", "later", "no"});
			GameObject.Find("IOSRateUsPopUp").GetComponent<IOSRateUsPopUp>().answer(a);
			frames(1);
		}
		Assert.Equal(new string[]{"rated", "remind", "declined"}, l.got);
	}

	/// <summary>Scores and achievements reach Game Center; loading a leaderboard reports failure.</summary>
	[Fact]
	public void gamecenter_calls()
	{
		ios_gamecenter gc = stage(false).GetComponent<ios_gamecenter>();
		gc.submit_score(new string[]{"me", "menu_board", "1234"});
		Assert.Equal(1234, GameCenterManager.reportedScores["menu_board"]);
		gc.report_achievement("menu_ach");
		Assert.Contains(GameCenterManager.achievements, a => a.id == "menu_ach" && a.progress == 100f);
		System.IO.TextWriter o = System.Console.Out;
		System.IO.StringWriter w = new System.IO.StringWriter();
		System.Console.SetOut(w);
		gc.load_leaderboard("menu_board");
		System.Console.SetOut(o);
		Assert.Contains("Failed to load scores", w.ToString());
	}

	/// <summary>The language pack's rows reach the game at start.</summary>
	[Fact]
	public void language_rows_reach_game()
	{
		game gm = stage(false);
		Assert.Equal(3, gm.language_strings.Count);
		Assert.Equal(new string[]{"fail", "Fail", "Echec", "Fehler", "Errore", "Error"}, gm.language_strings[0][0..6]);
		Assert.Equal("Jouer", gm.language_strings[2][2]);
	}
}
