using UnityEngine;
using System.Collections.Generic;

//One picture's saved state
public class SaveImageData
{
	public string name;
	public int width;
	public int height;
	//r, g, b, a of each pixel in turn
	public List<float> lstColor = new List<float>();

	public void SetLstColor(List<Color> _lstColor)
	{
		lstColor.Clear();
		foreach (Color color in _lstColor) {
			lstColor.AddRange(new float[] { color.r, color.g, color.b, color.a });
		}
	}

	public List<Color> GetLstColor()
	{
		List<Color> colors = new List<Color>();
		for (int i = 0; i < lstColor.Count; i += 4) {
			colors.Add(new Color(lstColor[i], lstColor[i + 1], lstColor[i + 2], lstColor[i + 3]));
		}
		return colors;
	}
}
