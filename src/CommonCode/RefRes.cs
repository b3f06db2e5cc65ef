using System;
using UnityEngine;

namespace CommonCode {

/// <summary>
/// A resource named by its path under Resources, loaded on first use.
/// </summary>
[Serializable]
public class RefRes<T> : IRefRes where T : UnityEngine.Object {
	public string _path;

	[NonSerialized]
	T _res;

	public RefRes() { }
	public RefRes(string path) { _path = path; }

	public T loaded {
		get {
			if (_res == null)
				loadInEditor();
			return _res;
		}
	}

	public void loadInEditor() {
		_res = Resources.Load(_path) as T;
	}

	public void unloadToPath() {
		_res = null;
	}
}

}
