/*
 * Finds the shop's buttons by child name at Start. Each frame it locks the buttons for single
 * purchases whenever the matching game_data field is nonzero. The coin-pack buttons are looked up,
 * but their state is not changed here.
 */
using UnityEngine;

public class shop : MonoBehaviour {

	floating_button noads;
	floating_button coins25, coins50, coins100;
	floating_button magnet;
	floating_button compass;
	floating_button chest;
	floating_button enemy;
	floating_button air;
	game_data _gamedata;
	// Use this for initialization
	void Start () {
		// Each named child must exist; FindChild returns null otherwise and Start throws on
		// .gameObject.
		coins25 = transform.FindChild("25coins").gameObject.GetComponent<floating_button>();
		coins50 = transform.FindChild("50coins").gameObject.GetComponent<floating_button>();
		coins100 = transform.FindChild("100coins").gameObject.GetComponent<floating_button>();
		noads = transform.FindChild("noads").gameObject.GetComponent<floating_button>();
		magnet = transform.FindChild("magnet").gameObject.GetComponent<floating_button>();
		compass = transform.FindChild("compass").gameObject.GetComponent<floating_button>();
		chest = transform.FindChild("chest").gameObject.GetComponent<floating_button>();
		enemy = transform.FindChild("enemy").gameObject.GetComponent<floating_button>();
		air = transform.FindChild("air").gameObject.GetComponent<floating_button>();
		_gamedata = game_data.Instance();

	}
	
	// Update is called once per frame
	void Update () {
		// The flags are read every frame, so a purchase recorded in game_data locks its button on
		// the next Update.
		noads.locked = _gamedata.no_ads != 0;
		magnet.locked = _gamedata.magnet != 0;
		compass.locked = _gamedata.compass != 0;
		chest.locked = _gamedata.chest != 0;
		enemy.locked = _gamedata.enemy != 0;
		air.locked = _gamedata.air != 0;
	}
}
