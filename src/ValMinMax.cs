/*
 * Each read of RandVal draws a new float between _min and _max, both inclusive, through
 * UnityEngine.Random.Range.
 */
using System;
using UnityEngine;

/// <summary>
/// A float range.
/// </summary>
[Serializable]
public class ValMinMax {
	public float _min;
	public float _max;

	public ValMinMax() { }
	public ValMinMax(float min, float max) { _min = min; _max = max; }

	public float RandVal {
		get { return UnityEngine.Random.Range(_min, _max); }
	}
}
