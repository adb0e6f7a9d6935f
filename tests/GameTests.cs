/*
 * Drives picture 200 through the stubbed engine and checks painting, highlighting, zoom and pan,
 * the fill and bomb power-ups, finishing, restoring saved progress and the console host. Each test
 * opens the picture anew with Open, taps cells by grid coordinates and reads the results back from
 * the painted texture, the layers under CreateParent and the colour panel. PlayerData is one
 * shared instance, so its settings and charges carry from test to test, and parallel runs are
 * turned off.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Picture 200, 20 x 20 on grey: red on the left half and in a 3 x 3 island at the top right, green at
// the bottom right, blue at the top right.
public class GameTests
{
	/// <summary>
	/// Channels of exactly 0 or 1 survive the texture's byte rounding unchanged.
	/// </summary>
	private static readonly Color m_red = new Color(1, 0, 0);
	private static readonly Color m_green = new Color(0, 1, 0);
	private static readonly Color m_blue = new Color(0, 0, 1);

	private static PixelFillingColor Open(bool _reset = true)
	{
		// The flags are static and would otherwise stay armed from an earlier test.
		PropFunction.pIsUseRangeChange = false;
		PropFunction.pIsUseRangeBomb = false;
		return new GameObject("GameManage").AddComponent<GameManage>().OpenImage(200, _reset);
	}

	// Taps cell x, y (from the bottom left) with the brush
	private static bool Tap(PixelFillingColor _pixel, int _x, int _y, Color _brush)
	{
		// Cell 0 sits at −342 and each next cell 36 further on, so cell 20, at 378, lies outside
		// the picture.
		Vector3 pos = new Vector3(_x * 36 - 342, _y * 36 - 342, 0);
		return _pixel.SetPixel(pos, _brush, pos);
	}

	private static Transform CreateParent()
	{
		return UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent");
	}

	private static RawImage Layer(string _tag)
	{
		return CreateParent().Find("PixelImage" + _tag).gameObject.GetComponent<RawImage>();
	}

	private static ColorPanel Panel()
	{
		return (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
	}

	private static int CountDone(PixelFillingColor _pixel)
	{
		return _pixel.pDicColorItem.Values.Count(item => _pixel.pTexPixel.GetPixel(item.x, item.y) == item.finishColor);
	}

	private static int CountVibrations(Action _action)
	{
		// Handheld.Vibrate prints a line, so vibrations are counted in the captured output; the
		// console is restored even if the action throws.
		TextWriter console = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try {
			_action();
		}
		finally {
			Console.SetOut(console);
		}
		return writer.ToString().Split("vibrates").Length - 1;
	}

	[Fact]
	public void InitNumbersColoursInTheOrderFirstMetAndShowsTheStartPicture()
	{
		PixelFillingColor pixel = Open();
		Assert.Equal(new[] { m_red, m_green, m_blue }, pixel.pLstColor);
		// (19, 19) is in the red island, yet it starts grey.
		Assert.Equal(new Color(128 / 255f, 128 / 255f, 128 / 255f), pixel.pTexPixel.GetPixel(19, 19));
		Assert.Equal(0, CountDone(pixel));
	}

	[Fact]
	public void RightColourMarksTheCellDoneAndVibratesWhenThatIsOn()
	{
		PixelFillingColor pixel = Open();
		PlayerData.Instance.pFillingVibrate = 1;
		Assert.Equal(1, CountVibrations(() => Tap(pixel, 0, 0, m_red)));
		Assert.Equal(m_red, pixel.pTexPixel.GetPixel(0, 0));
		Assert.Equal(m_red, Layer("FillComplete").texture.GetPixel(0, 0));
		PlayerData.Instance.pFillingVibrate = 0;
		Assert.Equal(0, CountVibrations(() => Tap(pixel, 0, 1, m_red)));
		Assert.Equal(2, CountDone(pixel));
	}

	[Fact]
	public void WrongColourPaintsAtLowAlphaLeavesTheCellUndoneAndVibratesWhenThatIsOn()
	{
		PixelFillingColor pixel = Open();
		PlayerData.Instance.pErrorVibrate = 1;
		Assert.Equal(1, CountVibrations(() => Tap(pixel, 0, 0, m_green)));
		// A wrong colour is kept at alpha 77 of 255 and stays off the FillComplete layer.
		Assert.Equal(new Color(0, 1, 0, 77 / 255f), pixel.pTexPixel.GetPixel(0, 0));
		Assert.Equal(0, Layer("FillComplete").texture.GetPixel(0, 0).a);
		PlayerData.Instance.pErrorVibrate = 0;
		Assert.Equal(0, CountVibrations(() => Tap(pixel, 1, 0, m_green)));
		// The tap on (1, 0) in between lets (0, 0) be repainted; a repeat tap on the same cell
		// does nothing, as the next test shows.
		Tap(pixel, 0, 0, m_red);
		Assert.Equal(1, CountDone(pixel));
	}

	[Fact]
	public void TapsOutsideThePictureOrAgainOnTheSameCellChangeNothing()
	{
		PixelFillingColor pixel = Open();
		Tap(pixel, 0, 0, m_green);
		Color[] before = pixel.pTexPixel.GetPixels();
		Tap(pixel, 0, 0, m_red);
		Tap(pixel, 20, 0, m_red);
		Tap(pixel, 0, -1, m_red);
		Assert.Equal(before, pixel.pTexPixel.GetPixels());
	}

	[Fact]
	public void SelectingAColourHighlightsItsUnfilledCellsUnlessHighlightIsOff()
	{
		PlayerData.Instance.pHighlight = 1;
		PixelFillingColor pixel = Open();
		Tap(pixel, 0, 0, m_red);
		Texture2D select = Layer("Select").texture;
		Color highlight = new Color(191 / 255f, 191 / 255f, 191 / 255f);
		// Red cells still to do, such as (0, 1), show grey 191 on the Select layer, while the done
		// (0, 0) stays clear.
		Assert.Equal(highlight, select.GetPixel(0, 1));
		Assert.Equal(0, select.GetPixel(0, 0).a);
		// Colour 2 is green, and (10, 0) is one of its cells.
		pixel.SelectPixelColorItem(2);
		Assert.Equal(0, select.GetPixel(0, 1).a);
		Assert.Equal(highlight, select.GetPixel(10, 0));
		PlayerData.Instance.pHighlight = 0;
		Open();
		Assert.All(Layer("Select").texture.GetPixels(), color => Assert.Equal(0, color.a));
		PlayerData.Instance.pHighlight = 1;
	}

	[Fact]
	public void ZoomStaysWithinItsLimitsAndFadesTheDigitsInAndPanStaysWithinTheBound()
	{
		PixelFillingColor pixel = Open();
		// The scale stays within 1 and 2: a step of −1 leaves it at 1 with the digits hidden, 0.25
		// shows them at alpha 0.7, and 5 stops at 2.
		pixel.ScaleCreateParent(-1);
		Assert.Equal(1, CreateParent().localScale.x);
		Assert.Equal(0, Layer("Num").color.a);
		pixel.ScaleCreateParent(0.25f);
		Assert.Equal(0.7f, Layer("Num").color.a, 0.001f);
		pixel.ScaleCreateParent(5);
		Assert.Equal(2, CreateParent().localScale.x);
		pixel.MoveCreateParent(new Vector3(1000, -100, 0));
		// x is held at 360 at this zoom; y at −100 is within bounds.
		Assert.Equal(360, CreateParent().localPosition.x);
		Assert.Equal(-100, CreateParent().localPosition.y);
	}

	[Fact]
	public void LastCellsTickTheirColourAndTheLastOfThePictureFinishesIt()
	{
		PlayerData.Instance.pRangeChangeFinishCount = 3;
		PixelFillingColor pixel = Open();
		PropFunction.pIsUseRangeChange = true;
		// Fill paints the connected left half, but the island keeps red unfinished.
		Tap(pixel, 0, 0, m_red);
		Assert.Empty(Panel().pLstFinishNum);
		for (int i = 0; i < 9; i++) {
			Tap(pixel, 17 + i % 3, 17 + i / 3, m_red);
		}
		Assert.Equal(new[] { 1 }, Panel().pLstFinishNum);
		PropFunction.pIsUseRangeChange = true;
		// Fill paints each region its own colour whatever the brush: green here, and blue at (10,
		// 10).
		Tap(pixel, 10, 0, m_red);
		pixel.ScaleCreateParent(1);
		PropFunction.pIsUseRangeChange = true;
		Tap(pixel, 10, 10, m_red);
		Assert.Equal(new[] { 1, 2, 3 }, Panel().pLstFinishNum);
		Assert.True(Panel().transform.Find("FinishPanel").gameObject.activeSelf);
		Assert.Contains("200", PlayerData.Instance.m_lstFinishName);
		for (int i = 0; i < 11; i++) {
			MonoBehaviour.RunFrame();
		}
		Assert.Equal(1, CreateParent().localScale.x);
		pixel.Recycle();
		// Done colours return one frame after reopening, in no fixed order.
		Open(false);
		Assert.Empty(Panel().pLstFinishNum);
		MonoBehaviour.RunFrame();
		Assert.Equal(new[] { 1, 2, 3 }, Panel().pLstFinishNum.OrderBy(num => num));
	}

	[Fact]
	public void ProgressIsRestoredOnTheNextStartUnlessAResetIsAsked()
	{
		PixelFillingColor pixel = Open();
		Tap(pixel, 0, 0, m_red);
		Tap(pixel, 0, 1, m_green);
		Color[] colors = pixel.pTexPixel.GetPixels();
		pixel.Recycle();
		pixel = Open(false);
		Assert.Equal(colors, pixel.pTexPixel.GetPixels());
		Assert.Equal(m_red, Layer("FillComplete").texture.GetPixel(0, 0));
		pixel.Recycle();
		Assert.Equal(0, CountDone(Open(true)));
	}

	[Fact]
	public void FillSpendsAChargeOnTheConnectedRegionOfTheTargetColour()
	{
		PlayerData.Instance.pRangeChangeFinishCount = 2;
		PixelFillingColor pixel = Open();
		Tap(pixel, 0, 0, m_red);
		Tap(pixel, 1, 0, m_red);
		PropFunction.pIsUseRangeChange = true;
		// A fill tap on a cell that is already done spends nothing, and fill stays armed.
		Tap(pixel, 0, 0, m_red);
		Assert.True(PropFunction.pIsUseRangeChange);
		// Red cell (5, 5) fills its 200-cell connected region whatever the brush; the island is
		// not connected to it.
		Assert.True(Tap(pixel, 5, 5, m_blue));
		Assert.False(PropFunction.pIsUseRangeChange);
		Assert.Equal(1, PlayerData.Instance.pRangeChangeFinishCount);
		Assert.Equal(200, CountDone(pixel));
		Assert.NotEqual(m_red, pixel.pTexPixel.GetPixel(19, 19));
		// A region's size does not deepen the call stack: the 200 cells fill on a small stack
		pixel = Open();
		PropFunction.pIsUseRangeChange = true;
		Thread thread = new Thread(() => Tap(pixel, 5, 5, m_red), 64 * 1024);
		thread.Start();
		thread.Join();
		Assert.Equal(200, CountDone(pixel));
	}

	[Fact]
	public void BombSpendsAChargeOnCellsOfAnyColourAroundTheTap()
	{
		PlayerData.Instance.pRangeBombFinishCount = 1;
		PixelFillingColor pixel = Open();
		PropFunction.pIsUseRangeBomb = true;
		// The bomb paints each cell its own colour, so (10, 5) turns green.
		Tap(pixel, 9, 5, m_red);
		Assert.Equal(0, PlayerData.Instance.pRangeBombFinishCount);
		Assert.Equal(m_green, pixel.pTexPixel.GetPixel(10, 5));
		Assert.Equal(m_red, pixel.pTexPixel.GetPixel(9, 5));
		// 19 steps through the nearest cells reach no further than 4 cells away
		Assert.Equal(35, CountDone(pixel));
		Assert.All(pixel.pDicColorItem.Values, item => Assert.True(Math.Abs(item.x - 9) + Math.Abs(item.y - 5) <= 4 || pixel.pTexPixel.GetPixel(item.x, item.y) != item.finishColor));
	}

	[Fact]
	public void AnArmedPowerUpWithNoChargeLeftFillsNothing()
	{
		PlayerData.Instance.pRangeChangeFinishCount = 0;
		PlayerData.Instance.pRangeBombFinishCount = 0;
		PixelFillingColor pixel = Open();
		PropFunction.pIsUseRangeChange = true;
		// With no charge left, even taps in the right colour stay undone and the charges stay at
		// 0.
		Tap(pixel, 0, 0, m_red);
		PropFunction.pIsUseRangeBomb = true;
		Tap(pixel, 0, 1, m_red);
		Assert.Equal(0, CountDone(pixel));
		Assert.Equal(0, PlayerData.Instance.pRangeChangeFinishCount + PlayerData.Instance.pRangeBombFinishCount);
	}

	private static string[] RunHost(string _args, string _input)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location + " " + _args);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		using (Process process = Process.Start(info)) {
			process.StandardInput.Write(_input);
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			// Print leaves a blank line after each state, so this gives one state per command, the
			// opening one first.
			return output.Split("\n\n", StringSplitOptions.RemoveEmptyEntries);
		}
	}

	[Fact]
	public void TheHostKeepsProgressAndChargesBetweenRuns()
	{
		PlayerData.Instance.pRangeChangeFinishCount = 3;
		// The host process gets PlayerData only from its file, so the charges are saved first.
		PlayerData.Instance.Save();
		// tap 18 −342 is cell (10, 0): the armed fill finishes green and leaves 2 fill charges.
		string[] first = RunHost("200 reset", "tap -342 -342\nselect 2\ntap -342 -306\nfill\ntap 18 -342\nquit\n");
		string[] second = RunHost("200", "");
		Assert.EndsWith("done colours [2] fill 2 bomb 0", first[^1].Trim());
		// With no reset, the second run's opening state must match the first run's last one.
		Assert.Equal(first[^1], second[0]);
	}
}
