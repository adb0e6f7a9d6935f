/*
 * Builds in code the object tree a scene would hold: a camera whose first child is the canvas, the
 * panels under it, a click-effect object, and a UIManage pointing at the camera. OpenImage then
 * makes a picture, setting its number and reset flag before Init.
 */
using UnityEngine;

//The start: builds what the scene would hold, then opens a picture
public class GameManage : MonoBehaviour
{
	void Awake()
	{
		GameObject camera2D = new GameObject("Camera2D");
		// The canvas is the camera's first child, which UIManage.GetPanel relies on.
		Transform canvas = NewChild("Canvas", camera2D.transform);
		NewChild("CreateParent", canvas);
		Transform colorPanel = NewChild("ColorPanel", canvas);
		colorPanel.gameObject.AddComponent<ColorPanel>();
		// ColorPanel.ActiveFinishPanel finds this child by the name "FinishPanel".
		NewChild("FinishPanel", colorPanel).gameObject.SetActive(false);
		NewChild("particle", new GameObject("clickEffest").transform).gameObject.AddComponent<MeshRenderer>();
		gameObject.AddComponent<UIManage>().m_camera2D = camera2D;
	}

	private Transform NewChild(string _name, Transform _parent)
	{
		Transform child = new GameObject(_name).transform;
		child.SetParent(_parent);
		return child;
	}

	//Opens picture _num: its textures are _num + 1, + 2 and + 3
	public PixelFillingColor OpenImage(int _num, bool _reset)
	{
		PixelFillingColor pixel = new GameObject("PixelFillingColor").AddComponent<PixelFillingColor>();
		pixel.SetCreateNum(_num);
		pixel.IsReset(_reset);
		// Init comes last, after the number and reset flag are set.
		pixel.Init();
		return pixel;
	}
}
