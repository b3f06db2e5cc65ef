// The title scene (index 0) as its scene file holds it: camera, title canvas, TilteManager.
using UnityEngine;
using B = Build;

public static class TitleScene
{
	public static void Build()
	{
		Prefabs.Camera();
		GameObject canvas = Prefabs.Canvas("TitleCanvas");
		B.Image("Bg", canvas.transform.FindChild("Scaler")).gameObject.AddComponent<Curtain>();
		B.Set(B.Obj("TilteManager", null, typeof(TilteManager)).GetComponent<TilteManager>(), "m_LoadingCanvas", Prefabs.LoadingCanvas);
	}
}
