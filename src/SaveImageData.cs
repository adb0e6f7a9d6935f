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
		List<Color> lstColor = new List<Color>();
		for (int i = 0; i < this.lstColor.Count; i += 4) {
			lstColor.Add(new Color(this.lstColor[i], this.lstColor[i + 1], this.lstColor[i + 2], this.lstColor[i + 3]));
		}
		return lstColor;
	}
}
