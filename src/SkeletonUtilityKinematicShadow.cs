/*
 * Builds a physics copy of a bone hierarchy and drives the original from it. Start clones the
 * object, leaves joints, rigidbodies and colliders only on the clone, and pairs clone bones with
 * original bones by boneName. FixedUpdate moves the clone root after the original, then copies
 * each paired clone bone's local pose back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkeletonUtilityKinematicShadow : MonoBehaviour {	
	public Transform parent;
	Dictionary<Transform, Transform> shadowTable;
	GameObject shadowRoot;
	public bool hideShadow = true;



	void Start () {
		shadowRoot = (GameObject)Instantiate(gameObject);
		if (hideShadow)
			shadowRoot.hideFlags = HideFlags.HideInHierarchy;
		if (parent == null)
			shadowRoot.transform.parent = transform.root;
		else
			shadowRoot.transform.parent = parent;

		shadowTable = new Dictionary<Transform, Transform>();

		// Removes the copied component so the clone does not build a shadow of itself.
		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());

		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;


		// Length of the world-space unit x axis, e.g. 2 under a scale of 2, used to rescale the
		// clone's joint anchors once its local scale is reset to one.
		Vector3 v3 = transform.TransformPoint(Vector3.right);
		float scale = Vector3.Distance(transform.position, v3);

		shadowRoot.transform.localScale = Vector3.one;

		Joint[] sjs = shadowRoot.GetComponentsInChildren<Joint>();
		for (int i = 0; i < sjs.Length; i++)
			sjs[i].connectedAnchor = sjs[i].connectedAnchor * scale;

		Joint[] js = GetComponentsInChildren<Joint>();
		for (int i = 0; i < js.Length; i++)
			Destroy(js[i]);

		Rigidbody[] rs = GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rs.Length; i++)
			Destroy(rs[i]);

		Collider[] cs = GetComponentsInChildren<Collider>();
		for (int i = 0; i < cs.Length; i++)
			Destroy(cs[i]);

		SkeletonUtilityBone[] hBones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
		SkeletonUtilityBone[] bones = GetComponentsInChildren<SkeletonUtilityBone>();
		
		foreach (SkeletonUtilityBone b in bones) {
			if (b.gameObject == gameObject)
				continue;	
			foreach (SkeletonUtilityBone hb in hBones) {
				// Only clone bones that kept a Rigidbody get paired; Add throws if two original
				// bones share a boneName.
				if (hb.GetComponent<Rigidbody>() == null)
					continue;
				if (hb.boneName == b.boneName) {
					shadowTable.Add(hb.transform, b.transform);
					break;
				}
			}
		}

		foreach (SkeletonUtilityBone hb in hBones)
			Destroy(hb);
	}

	void FixedUpdate () {
		// Needs a Rigidbody on the clone root, or GetComponent returns null and this throws.
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);
		
		foreach (KeyValuePair<Transform, Transform> entry in shadowTable) {
			entry.Value.localPosition = entry.Key.localPosition;
			entry.Value.localRotation = entry.Key.localRotation;
		}
	}
}
