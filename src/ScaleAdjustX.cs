/*
 * Scales the object to its texture size at 512 pixels per unit times scale; swapping textures also
 * moves it above a pivot.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleAdjustX : MonoBehaviour {
	public float scale = 1;
	
	[ContextMenu("Adjust")]
	public void Adjust(){
		float pixelsPerUnit = 512;
		Texture tex = renderer.sharedMaterial.mainTexture;
		// Example: a 1024x512 texture gives 2 by 1 before scale.
		float sX = tex.width/pixelsPerUnit;
		float sY = tex.height/pixelsPerUnit;
		transform.localScale = new Vector3 (sX * scale, sY * scale, 1);
	}
	
	public void UpdateTex(Texture tex, Transform pivot){
		renderer.material.mainTexture = tex;
		float pixelsPerUnit = 512;
		float sX = tex.width/pixelsPerUnit;
		float sY = tex.height/pixelsPerUnit;
		transform.localScale = new Vector3 (sX * scale, sY * scale, 1);
		Vector3 pos = pivot.position;
		// Lifts the centre by half the scaled height above the pivot.
		transform.position = new Vector3(pos.x, pos.y + sY * scale * 0.5f, pos.z);
		transform.localPosition -= new Vector3 (0,0,0.1f);
	}
}
