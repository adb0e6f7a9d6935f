// Stands in for the Unity player: adds the start, then plays the picture by typed commands, one a line.
// Usage: PixelHost [picture number, default 100] [reset]
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] _args)
	{
		// The first argument is the picture number and "reset" may follow it, so "PixelHost 200
		// reset" opens picture 200 without its saved progress.
		int num = _args.Length > 0 ? int.Parse(_args[0]) : 100;
		bool reset = Array.IndexOf(_args, "reset") >= 0;
		PixelFillingColor pixel = new GameObject("GameManage").AddComponent<GameManage>().OpenImage(num, reset);
		// Print compares cells with this texture to tell unpainted cells from wrongly painted
		// ones; picture 100 loads the texture named 102.
		Texture2D texInit = ResourcesManage.Instance.LoadTexture("2D/Textures/", (num + 2).ToString());
		Color brush = pixel.pLstColor[0];
		// An empty first line makes the first pass just run frames and print the opening state;
		// the loop also ends at the end of input, when ReadLine gives null.
		string line = "";
		while (line != null && line != "quit") {
			try {
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				switch (words.Length == 0 ? "" : words[0]) {
				case "": break;
				case "select":
					int select = int.Parse(words[1]);
					// Colour numbers are 1-based; the brush is looked up first, so a number
					// outside the palette throws before the selection changes.
					brush = pixel.pLstColor[select - 1];
					pixel.SelectPixelColorItem(select);
					break;
				case "tap":
					Vector3 pos = ReadVector(words);
					pixel.SetPixel(pos, brush, pos);
					break;
				case "zoom": pixel.ScaleCreateParent(ReadFloat(words[1])); break;
				case "move": pixel.MoveCreateParent(ReadVector(words)); break;
				case "fill": PropFunction.pIsUseRangeChange = true; break;
				case "bomb": PropFunction.pIsUseRangeBomb = true; break;
				default: throw new FormatException();
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException) {
				Console.WriteLine("Can't read: " + line);
			}
			// Fifty frames for each command let FixedUpdate and coroutines advance before the
			// state is printed.
			for (int i = 0; i < 50; i++) {
				MonoBehaviour.RunFrame();
			}
			Print(pixel, texInit);
			line = Console.ReadLine();
		}
		pixel.Recycle();
	}

	private static float ReadFloat(string _word)
	{
		// Invariant culture, so "0.5" reads the same on any system.
		return float.Parse(_word, CultureInfo.InvariantCulture);
	}

	private static Vector3 ReadVector(string[] _words)
	{
		return new Vector3(ReadFloat(_words[1]), ReadFloat(_words[2]), 0);
	}

	//Each cell: its colour's number when done, x when painted wrong, . when not yet painted
	private static void Print(PixelFillingColor _pixel, Texture2D _texInit)
	{
		StringBuilder text = new StringBuilder();
		// Top row first, as texture row 0 is the bottom one.
		for (int y = _pixel.pTexPixel.height - 1; y >= 0; y--) {
			for (int x = 0; x < _pixel.pTexPixel.width; x++) {
				PixelColorItem item;
				Color color = _pixel.pTexPixel.GetPixel(x, y);
				string cell = " ";
				if (_pixel.pDicColorItem.TryGetValue(x + "-" + y, out item)) {
					// A done red cell prints 1, the 1-based palette index of its colour.
					cell = color == item.finishColor ? (_pixel.pLstColor.IndexOf(color) + 1).ToString() : color != _texInit.GetPixel(x, y) ? "x" : ".";
				}
				text.Append(cell.PadLeft(3));
			}
			text.AppendLine();
		}
		Transform createParent = UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent");
		ColorPanel colorPanel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
		text.AppendFormat(CultureInfo.InvariantCulture, "zoom {0:0.##} position {1:0.##} {2:0.##} digits {3:0.##} finish panel {4} done colours [{5}] fill {6} bomb {7}",
			createParent.localScale.x, createParent.localPosition.x, createParent.localPosition.y,
			GameObject.Find("PixelImageNum").GetComponent<RawImage>().color.a,
			colorPanel.transform.Find("FinishPanel").gameObject.activeSelf ? "open" : "closed",
			string.Join(" ", colorPanel.pLstFinishNum),
			PlayerData.Instance.pRangeChangeFinishCount, PlayerData.Instance.pRangeBombFinishCount);
		// With WriteLine's own newline this leaves a blank line after each printout, which
		// separates one state from the next.
		text.AppendLine();
		Console.WriteLine(text);
	}
}
