/*
 * Contract exposing a Skeleton, a LateUpdate method and three UpdateBonesDelegate events.
 */
using Spine;
using UnityEngine;


public interface ISkeletonAnimation {
	event UpdateBonesDelegate UpdateLocal;

	event UpdateBonesDelegate UpdateWorld;

	event UpdateBonesDelegate UpdateComplete;

	void LateUpdate ();
	Skeleton Skeleton { get; }
}
