/*
 * Plays a coin pickup effect: the object cycles a 4 by 4 sprite sheet at 30 frames per second and,
 * once delay runs out, sinks 4 units over a quarter second; it then destroys itself and calls the
 * game's earn_coin.
 */
using UnityEngine;

public class earn_coin : MonoBehaviour
{

    public float delay;
    private float time = 1f;
    private float frame;
    private Vector3 pos;
    // Use this for initialization
    private game _game;
	void Start ()
	{
        init();
	}

    public void init()
    {
        pos = this.transform.localPosition;
        time = 1;
        GameObject _gameob = GameObject.Find("game");
        if (_gameob)
        {
            _game = _gameob.GetComponent<game>();
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }


        frame += Time.deltaTime*30.0f;
        // Frame 6 gives column 2 and row 1, so the texture offset becomes (0.5, -0.25).
        float _x = (Mathf.FloorToInt(frame))%4;
        float _y = (Mathf.FloorToInt(frame*0.25f))%4;

        float cx = _x*0.25f;
        float cy = 0.25f*_y + 0.25f;

        this.renderer.material.mainTextureScale = new Vector2(0.25f, 0.25f);
        this.renderer.material.mainTextureOffset = new Vector2(cx, 0.25f - cy);

	    Vector3 v = pos;
        v.y = pos.y - (1-time)*4.0f;
	    this.transform.localPosition = v;
	    if (delay <= 0)
	    {
	        time -= Time.deltaTime*4.0f;
	    }
        
        if (time <= 0)
        {
            Destroy(this.gameObject);
            _game.earn_coin();
        }
	}
}
