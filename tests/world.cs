using UnityEngine;
using System.Reflection;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: an empty scene and a new game_data before and after each test, and small
/// scene builders.
/// </summary>
public abstract class world : System.IDisposable
{
	protected const float dt = 1f/60f;

	protected world()
	{
		Dispose();
	}

	public void Dispose()
	{
		Host.Clear();
		typeof(game_data).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// A GameObject with a MeshRenderer, placed at (x, y) under parent with scale (sx, sy).
	/// </summary>
	protected static GameObject obj(string name, Transform parent = null, float x = 0, float y = 0, float sx = 1, float sy = 1)
	{
		return play.obj(name, parent, x, y, sx, sy);
	}

	/// <summary>
	/// v's x and y each within tol of (x, y).
	/// </summary>
	protected static void near(float x, float y, Vector3 v, double tol = 0.01)
	{
		Assert.Equal(x, v.x, tol);
		Assert.Equal(y, v.y, tol);
	}

	protected static void frames(int n)
	{
		for(int i=0;i<n;i++) Host.Frame(dt);
	}

	protected static void seconds(float s)
	{
		frames(Mathf.FloorToInt(s*60f+0.5f));
	}

	/// <summary>
	/// Holds or releases the screen at (x, y) in pixels (the centre by default).
	/// </summary>
	protected static void press(bool down, float x = 512, float y = 384)
	{
		Host.Pointer(down, new Vector2(x, y));
	}

	/// <summary>
	/// The start's stage scene after its first frame; with start set, its stage button is sent.
	/// </summary>
	protected static game stage(bool start = true)
	{
		play.build();
		Host.Frame(dt);
		GameObject g = GameObject.Find("game");
		if(start) g.SendMessage("button_click", new int[]{100, 0, 0, 0});
		return g.GetComponent<game>();
	}
}
