/*
 * Draws a screen fade driven by the shared game_data.fade_white: a textured quad that zooms out as
 * the fade rises and a black overlay at half its opacity. This object and White both survive scene
 * loads.
 */
using UnityEngine;

public class fader : MonoBehaviour
{
    Transform quad;
    private GUITexture white;
    private Transform white_t;

    public Texture[] textures;

    private game_data _gamedata;
    private float fade_value;

    private int ttx_counter;

    // Use this for initialization
    void Start ()
    {
        _gamedata = game_data.Instance();
        _gamedata.fade_white = 1.0f;
        quad = GameObject.Find("Quad").transform;
        white = GameObject.Find("White").GetComponent<GUITexture>();
        white_t = white.transform;
        DontDestroyOnLoad(white.gameObject);
	}

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

	// Update is called once per frame
	void Update ()
	{
	    // At 0 or below, both parts are hidden and a random texture is chosen for the next fade;
	    // textures must not be empty.
	    fade_value = Mathf.Sin(_gamedata.fade_white*1.57f);
	    fade_value = Mathf.Clamp(fade_value, 0.0f, 1.0f);
	    if (fade_value <= 0.0f)
	    {
	        quad.renderer.enabled = false;
	        white.enabled = false;

	        ttx_counter = (int) (Random.value*5);
	        quad.renderer.material.mainTexture = textures[ttx_counter%textures.Length];
	    }
	    else
	    {
	        quad.renderer.enabled = true;
	        white.enabled = true;

	        quad.renderer.material.mainTextureScale = new Vector2(fade_value*40, fade_value*40);
	        // The offset is -20f + 0.5 against a scale of 40f, so the texture's middle stays
	        // centred on the quad as it zooms.
	        quad.renderer.material.mainTextureOffset = new Vector2(-1*fade_value*20 + 0.5f, -1*fade_value*20 + 0.5f);

	        white.color = new Color(0.0f, 0.0f, 0.0f, fade_value/2);

	    }
	    
	}
}
