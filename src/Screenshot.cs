/*
 * Captures a screen region into a new texture: TakeScreenShot only arms a request, and the next
 * OnPostRender reads the area's pixels after the camera renders and passes the texture to the
 * callback.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour
{
	public static Screenshot Instance;
	private CallBackScreenShot callBack;
	private bool take;
	private Rect area;

	void Awake()
	{
		Instance = this;
	}

	public void TakeScreenShot(CallBackScreenShot callBack, Rect area)
	{
		this.callBack = callBack;
		this.take = true;
		this.area = area;
	}

	void OnPostRender()
	{
		if (take)
		{
			take = false;
			int width = (int)area.width;
			int height = (int)area.height;
			Texture2D texture = new Texture2D(width, height);
			texture.ReadPixels(area, 0, 0);
			texture.Apply();
			callBack(texture);
		}
	}
}
