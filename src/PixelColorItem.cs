using UnityEngine;
using System.Collections.Generic;

//One cell of the picture
public class PixelColorItem
{
	public Color initColor;
	public Color finishColor;
	public int x;
	public int y;
	private PixelFillingColor m_pixelFillingColor;
	//The cells to the left, right, below and above
	private List<PixelColorItem> m_lstNearItem = new List<PixelColorItem>();

	public PixelFillingColor pPixelFillingColor {
		get { return m_pixelFillingColor; }
		set { m_pixelFillingColor = value; }
	}

	public List<PixelColorItem> pLstNearItem {
		get { return m_lstNearItem; }
	}

	//Links the neighbours that exist
	public void SetNearItem()
	{
		string[] keys = { (x - 1) + "-" + y, (x + 1) + "-" + y, x + "-" + (y - 1), x + "-" + (y + 1) };
		foreach (string key in keys) {
			PixelColorItem item;
			if (m_pixelFillingColor.pDicColorItem.TryGetValue(key, out item)) {
				m_lstNearItem.Add(item);
			}
		}
	}
}
