/*
 * One row of a score list showing rank, name, score and an icon. The row fades out as it moves
 * away from a band tied to the main camera's height. set stores the values, and Update redraws the
 * text and alpha from them every frame. reset hides the row and restores the placeholder icon.
 * _start caches the child lookups once, so reset works whether it runs before or after Start.
 */
using UnityEngine;

public class scoreitem : MonoBehaviour {

	TextMesh rank, name, score;
	Transform icon;
	string _name;
	Texture2D _icon;
	int _score, _rank;
	Texture _nullicon;
	bool started = false;
	public void set(string __name, Texture2D __icon, int __score, int __rank){
		_name = __name;
		_score = __score;
		_rank = __rank;
		_icon = __icon;
	}
	void _start(){
		if (!started) {
			icon = transform.FindChild("icon");
			rank = (transform.FindChild("rank").GetComponent("TextMesh") as TextMesh);
			name = (transform.FindChild("name").GetComponent("TextMesh") as TextMesh);
			score = (transform.FindChild("score").GetComponent("TextMesh") as TextMesh);
			// The icon's initial texture is kept as the placeholder for rows without a usable
			// icon.
			_nullicon = icon.renderer.material.mainTexture;
			started = true;
		}
	}
	void Start () {
		reset ();
	}
	public void reset(){
		_start ();
		float tar_a = 0.0f;
		rank.color = new Color(1,1,1,tar_a);
		name.color = new Color(1,1,1,tar_a);
		score.color = new Color(1,1,1,tar_a);
		icon.renderer.material.mainTexture = _nullicon;
		icon.renderer.material.color = new Color(1,1,1,tar_a);
	}
	void Update () {
		rank.text = _rank.ToString () + ".";
		name.text = _name;
		score.text = _score.ToString ();
		float alpha = 1f;
		float start = 0;
		float end = -3f;
		transform.localScale = new Vector3 (1, 1, 1);
		// The band runs from camera y + 7 down to 3 units below that. Inside it alpha is 1. At 0.5
		// above it alpha is 0.5, and at dist -3.5 alpha is 1 - 0.5 = 0.5. Alpha reaches 0 one unit
		// outside the band.
		float pos = Camera.main.transform.localPosition.y + 7f;
		float dist = transform.position.y - pos;
		if (dist > start) {
			alpha = start + 1f - dist;
			if(alpha <= 0.0f){
				alpha = 0.0f;
			}
		}
		if(dist < end){
			alpha = 1f - (end - dist);
			if(alpha <= 0.0f){
				alpha = 0.0f;
			}
		}
		// A rank of zero or below hides the row whatever its position.
		if(_rank <= 0){
			alpha = 0f;
		}
		rank.color = new Color(1,1,1,alpha);
		name.color = new Color(1,1,1,alpha);
		score.color = new Color(1,1,1,alpha);
		// Icons 8 pixels wide or narrower fall back to the placeholder.
		icon.renderer.material.mainTexture = (_icon != null && _icon.width > 8)? _icon:_nullicon;
		icon.renderer.material.mainTextureOffset = new Vector2(0,0);
		icon.renderer.material.mainTextureScale = new Vector2(1,1);
		icon.renderer.material.color = new Color(1,1,1,alpha);
	}
}
