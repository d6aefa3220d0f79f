/*
 * A passenger figure hung from attached_to by a CharacterJoint whose anchors shift with _alpha.
 * Once alive is false, the joint is set to break and the body falls. Rays sample the level's
 * collision texture under the body, and on an opaque pixel the body freezes in place and a skull
 * spawns, only once.
 */
using UnityEngine;

public class man : MonoBehaviour {
	
	public int _id;
	public float _alpha = 0.5f;
	public bool alive = true;
	
	private game _game;
	
	private game_data _gamedata;
	
	private int _body;
	
	private bool ground;
	
	public Transform attached_to;
	
	private GameObject skull_prefab;
	
	void Start () {
		_game = GameObject.Find("game").GetComponent<game>();
		_gamedata = game_data.Instance();
		
		gameObject.GetComponent<CharacterJoint>().connectedBody =
			attached_to.gameObject.GetComponent<Rigidbody>();
		
		skull_prefab = (GameObject)Resources.Load("prefabs/skull");
		
		// Picks one of three body sprites at random, from 0 to 2. _id then selects the sprite row.
		_body = Mathf.FloorToInt(Random.value*3);
	}
	
	// Update is called once per frame
	void Update () {
		
		renderer.material.color = new Color(1f, 1f, 1f, _alpha);
		
		renderer.material.mainTextureOffset = new Vector2(0f+(0.25f*_body), 0.875f-(0.125f*_id));
		
		if(!alive && gameObject.GetComponent<CharacterJoint>())
		{
			// A near-zero break force makes the physics engine break the joint on its next step,
			// so the dead figure falls free.
			gameObject.GetComponent<CharacterJoint>().breakForce = 0.0001f;
		}
		
		if(gameObject.GetComponent<CharacterJoint>())
		{
			gameObject.GetComponent<CharacterJoint>().anchor =
				new Vector3(0f, ((-0.5f+_alpha)*0.45f), 0f);
			gameObject.GetComponent<CharacterJoint>().connectedAnchor =
				new Vector3(0f, -(_id+1)*_alpha*0.45f/2f, 0f);
		}
		
		// This is reapplied every frame, so the previous frame's full freeze only holds while the
		// figure is still over solid ground.
		gameObject.GetComponent<Rigidbody>().constraints =
			RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		
		Texture2D map = _game.get_map().get_col_tiles() as Texture2D;
		
		if(_alpha > 0f && !alive && map)
		{
			Vector3 pos = transform.position;
			pos.z = -20;
			Ray ray = new Ray(pos, new Vector3(0f, 0f, 1f));
			RaycastHit[] hits = Physics.RaycastAll(ray, 100);
			
			foreach (RaycastHit hit in hits)
			{
				Material material = hit.collider.gameObject.renderer.material;
				
				// The hit's second UV set is mapped through the material's scale and offset to
				// find the matching pixel in the collision texture.
				Vector2 map_pos = hit.textureCoord2;
				map_pos.Scale(material.mainTextureScale);
				map_pos += material.mainTextureOffset;
				
				
				Color cpixel = map.GetPixel((int)(map_pos.x*map.width), (int)(map_pos.y*map.height));
				
				// Alpha above 0.5 counts as solid. The ground flag makes sure only one skull is
				// created.
				if(cpixel.a > 0.5f)
				{
					gameObject.GetComponent<Rigidbody>().constraints =
						RigidbodyConstraints.FreezeAll;
						
					if(!ground)
					{
						pos = transform.position;
						pos.z -= 1;
						Instantiate(skull_prefab, pos, Quaternion.identity);
						ground = true;
					}
				}
			}
		}
	}
}
