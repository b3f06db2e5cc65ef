/*
 * Plays the idle animation, then every two seconds enables a drop clip layered over it, logging
 * each new highest local Y.
 */
using UnityEngine;

public class Items : MonoBehaviour {
	private Animation animation;
	private float maxY;
	private AnimationState Drop1;
	private float time = 2;
	// Use this for initialization
	void Start () {
		animation = gameObject.GetComponent<Animation>();
		Drop1 = animation["ItemDrop 1"];
		// Layer 10 lets the drop clip take precedence over the idle clip once enabled.
		Drop1.layer = 10;
		Drop1.wrapMode = WrapMode.ClampForever;
		Drop1.enabled = false;
		Drop1.weight = 1; 
		animation.Play("ItemIdle");
		Drop1.normalizedTime = -1;
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.localPosition.y>maxY)
		{
			maxY = transform.localPosition.y;
			Debug.Log(maxY);
		}
		time -= Time.deltaTime;
		if(time < 0)
		{
			Drop1.enabled = true;
			time = 2;
		}
	}
}
