/*
 * Runs one pixel-art colouring picture. Init picks a goal texture, a starting texture and a number
 * overlay by m_iCreateNum, restores saved progress, and stacks five 720x720 RawImages under one
 * parent: base, tint, select, number and fill-complete. Cells are keyed as "x-y"; m_dicFinishColor
 * holds each cell's goal colour and m_dicInitColor its current colour, and every distinct goal
 * colour gets a number from 1 for the palette and highlighting. SetPixel turns taps into paints or
 * flood props, zoom and pan clamp the parent and fade layers, and Recycle or OnDestroy save
 * progress. SetCreateNum and IsReset go before Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PixelFillingColor : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned for every layer; PixelImage loads it from Resources on first use when it was
	/// not assigned.
	/// </summary>
	public Object m_pixelObj;
	//创建父类
	private GameObject m_createParent;
	//存储所有颜色
	private List<Color> m_lstColor;
	//存储完成的颜色
	private Dictionary<string, Color> m_dicFinishColor;
	//存储当前的颜色
	private Dictionary<string, Color> m_dicInitColor;
	//存储颜色相近整数数字
	private Dictionary<Color, int> m_dicColorSetNum;
	//存储颜色对应的x y坐标
	private Dictionary<int, List<string>> m_dicHighlightColor;
	//存储上次选中的颜色
	private Dictionary<string, Color> m_dicHighlightFormerColor;
	//存储颜色单元
	private Dictionary<string, PixelColorItem> m_dicColorItem;
	//偏移值
	private float m_fBound;
	//记录遍历颜色的数量
	private int m_iCheckId;
	//记录移除的颜色
	private int m_iRemoveId;
	//记录开始遍历
	private int m_iStartId;
	/// <summary>
	/// Cells visited by RangeBombFinishItem in the current use; checked against its _count cap and
	/// zeroed by ResetRangeItemData.
	/// </summary>
	private int m_iBombRunCount;
	//图片名字
	private string m_strImageName;
	//存储保存图片的数据
	SaveImageData m_saveImageData;
	//是否重置
	bool m_bIsReset;
	//创建的图片
	private Texture2D m_texPixel;
	//创建的蒙版图片
	private Texture2D m_texTintPixel;
	//创建的选择图片
	private Texture2D m_texSelectPixel;
	//创建的填色完成图片
	private Texture2D m_texFillCompletePixed;
	//创建的图片对象
	private RawImage m_imagePixed;
	//创建的数字图片
	private RawImage m_imageNum;
	//数字图片纹理 为了设置透明度
	private Texture2D m_texImageNum;
	//创建的蒙版对象
	private RawImage m_imageTint;
	//创建的选择对象
	private RawImage m_imageSelect;
	//创建完成图片对象
	private RawImage m_imageFillComplete;
	//存储已完成颜色数量
	private int m_iFinishCurCount = 0;
	//存储全部完成颜色数量
	private int m_iFinishCount = 0;
	//完成后是否缩小图片
	private bool m_bIsFinishScaleParent;
	//当前选择的颜色
	private int m_iCurSelectNum;
	private float clampNum;
	/// <summary>
	/// Base of the texture file names: +1 is the goal picture and save name, +2 the starting
	/// picture, +3 the number overlay, so the default 100 loads files 101, 102 and 103.
	/// </summary>
	private int m_iCreateNum = 100;
	/// <summary>
	/// Current zoom of the parent, held between 1 and m_fMaxScaleFactor by ScaleCreateParent.
	/// </summary>
	private float m_fScaleFactor = 1;
	/// <summary>
	/// Zoom ceiling; Init replaces it with a tenth of the picture width, so a 40-pixel picture
	/// allows 4x.
	/// </summary>
	private float m_fMaxScaleFactor = 4;
	private int m_iLastSelectNum = -1;
	//存储已经检查过的颜色
	private List<PixelColorItem> m_lstCheckColorItem = new List<PixelColorItem>();
	/// <summary>
	/// Queue for the range props: keys 1..m_iCheckId in enqueue order, read from m_iStartId;
	/// m_lstCheckColorItem marks cells already visited.
	/// </summary>
	private Dictionary<int, PixelColorItem> m_dicCheckColorItem = new Dictionary<int, PixelColorItem>();
	//存储当前的选择图片key
	string m_strCurSelectKey = string.Empty;
	//存储已经完成的数量
	private Dictionary<int, int> m_dicFinishAssignCurCount = new Dictionary<int, int>();
	//存储总共数量
	private Dictionary<int, int> m_dicFinishAssignAllCount = new Dictionary<int, int>();
	//提取属性
	public int pCreateNum {
		get { return m_iCreateNum; }
	}

	public List<Color> pLstColor {
		get { return m_lstColor; }
	}

	public Dictionary<string, PixelColorItem> pDicColorItem {
		get { return m_dicColorItem; }
	}

	public Texture2D pTexPixel {
		get { return m_texPixel; }
	}



	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// After a finish, ShowFinishPanel sets the flag and the parent shrinks by 0.1 per fixed step
	/// until it reaches 1; from 4x that takes 30 steps.
	/// </summary>
	void FixedUpdate()
	{
		if (m_bIsFinishScaleParent) {
			ScaleCreateParent(-0.1f);
			if (m_fScaleFactor <= 1) {
				m_bIsFinishScaleParent = false;
			}
		}
	}
	//设置create num
	public void SetCreateNum(int _id)
	{
		m_iCreateNum = _id;
	}

	public void IsReset(bool _b)
	{
		m_bIsReset = _b;
	}

	//初始化
	public void Init()
	{
		//粒子系统
		clickEffest = GameObject.Find("clickEffest");
		// This is the shared material, so recolouring it in OnClickEffest affects every renderer
		// that uses it.
		m_particle = GameObject.Find("clickEffest/particle").GetComponent<MeshRenderer>().sharedMaterial;


		// The base layer is created first and the other four follow under the same parent in this
		// order, so later ones draw over it.
		GameObject pixelImageObj = PixelImage();
		//蒙版对象
		m_imageTint = PixelImage("Tint").AddComponent<RawImage>();
		//选择对象
		m_imageSelect = PixelImage("Select").AddComponent<RawImage>();
		//数字对象
		m_imageNum = PixelImage("Num").AddComponent<RawImage>();
		m_imageFillComplete = PixelImage("FillComplete").AddComponent<RawImage>();





		// The overlay pixels are copied into a new texture, and the layer starts fully transparent
		// so numbers only appear as AlphaPixelItemText raises alpha with zoom.
		string fileName = (m_iCreateNum + 3).ToString();
		//读取数字纹理
		Texture2D texImageNum = ResourcesManage.Instance.LoadTexture("2D/Textures2/", fileName);
		//创建纹理赋予图片
		m_texImageNum = new Texture2D(texImageNum.width, texImageNum.height);
		//设置纹理 赋予图片
		m_texImageNum.SetPixels(texImageNum.GetPixels());
		//应用颜色
		m_texImageNum.Apply();
		m_imageNum.texture = m_texImageNum;
		m_imageNum.color = new Color(0, 0, 0, 0);

		//获取父类
		Transform parent = UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent");
		m_createParent = parent.gameObject;
		//实例化
		m_lstColor = new List<Color>();
		m_dicFinishColor = new Dictionary<string, Color>();
		m_dicInitColor = new Dictionary<string, Color>();
		m_dicColorItem = new Dictionary<string, PixelColorItem>();
		m_dicColorSetNum = new Dictionary<Color, int>();
		m_dicHighlightColor = new Dictionary<int, List<string>>();
		m_dicHighlightFormerColor = new Dictionary<string, Color>();
		// The goal file number doubles as the save key and, minus one, as the finished-picture
		// name.
		m_strImageName = (m_iCreateNum + 1).ToString();
		Texture2D tex = ResourcesManage.Instance.LoadTexture("2D/Textures/", m_strImageName);
		float width = tex.width;
		float height = tex.height;
		int iColorNum = 0;
		// Scans column by column, x outer and y inner, so colour numbers follow first appearance
		// in that order; transparent pixels get no key and are never playable.
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				Color color = tex.GetPixel(i, j);
				//判断像素点是否透明
				if (color.a == 0) {
					continue;
				}
				if (!m_lstColor.Contains(color)) {
					m_lstColor.Add(color);
					iColorNum++;
					// Colour keys compare exactly, so shades that differ in any channel get
					// separate numbers.
					m_dicColorSetNum.Add(color, iColorNum);
				}
				string key = i + "-" + j;
				m_dicFinishColor.Add(key, color);
				if (m_dicColorSetNum.ContainsKey(color)) {
					int num = m_dicColorSetNum[color];
					if (!m_dicHighlightColor.ContainsKey(num)) {
						m_dicHighlightColor.Add(num, new List<string>());
					}
					m_dicHighlightColor[num].Add(key);
					//添加一个相同颜色下 已经完成数量的统计
					if (!m_dicFinishAssignCurCount.ContainsKey(num)) {
						m_dicFinishAssignCurCount.Add(num, 0);
					}
					//添加一个相同颜色下所有数量的统计
					if (!m_dicFinishAssignAllCount.ContainsKey(num)) {
						m_dicFinishAssignAllCount.Add(num, 0);
					}
					// Per-number total of goal cells; when m_dicFinishAssignCurCount reaches it
					// exactly, the palette entry is marked finished.
					m_dicFinishAssignAllCount[num]++;
				}
			}
		}

		fileName = (m_iCreateNum + 2).ToString();
		//读取初始化纹理
		Texture2D texInit = ResourcesManage.Instance.LoadTexture("2D/Textures/", fileName);
		Color[] initColor = texInit.GetPixels();


		//设置碰撞
		BoxCollider collider = pixelImageObj.AddComponent<BoxCollider>();
		collider.isTrigger = true;
		// Trigger box sized to the 720x720 image that PixelImage sets up.
		collider.size = new Vector3(720, 720, 0);

		//创建一个RawImage 显示当前的内容
		RawImage rawImg = pixelImageObj.AddComponent<RawImage>();

		//读取存储的数据
		m_saveImageData = PlayerData.Instance.GetSaveImageData(m_strImageName);
		Texture2D finishTex = new Texture2D(texInit.width, texInit.height);
		//如果没有存储相应的数字 或者设置重置
		if (m_saveImageData == null || m_bIsReset) {
			finishTex.SetPixels(initColor);
		}
		//如果有 读取数据设置到image上
		else {
			List<Color> lstSaveColor = m_saveImageData.GetLstColor();
			finishTex.SetPixels(lstSaveColor.ToArray());
		}
		
		// Point filtering keeps each texel a sharp square when zoomed.
		finishTex.filterMode = FilterMode.Point;
		finishTex.Apply();
		rawImg.texture = finishTex;

		//准备存储蒙版对象的颜色
		Texture2D tintTex = new Texture2D(texInit.width, texInit.height);
		Texture2D selectTex = new Texture2D(texInit.width, texInit.height);
		Texture2D fillCompleteTex = new Texture2D(texInit.width, texInit.height);
		// Tint, select and fill-complete start as transparent white everywhere; only cells opaque
		// in both the goal and the current picture become playable items.
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				Color colorTrans = Color.white;
				colorTrans.a = 0;
				selectTex.SetPixel(i, j, colorTrans);
				tintTex.SetPixel(i, j, colorTrans);
				fillCompleteTex.SetPixel(i, j, colorTrans);
				Color color = finishTex.GetPixel(i, j);
				//判断像素点是否透明
				if (color.a == 0) {
					continue;
				}
				string key = i + "-" + j;
				//因为可能会有()相同颜色的 希望不列入统计 所以做了这样的判断
				if (m_dicFinishColor.ContainsKey(key)) {
					m_dicInitColor.Add(key, color);
					// Three cases: already correct (counted and shown on fill-complete and tint),
					// painted with something other than the starting colour (tint shows it as is),
					// or still at its starting colour.
					if (m_dicFinishColor[key] == color) {
						m_iFinishCurCount++;
						//初始化添加相同颜色下已完成的数量
						InitAddFinishAssignColor(color);
						//设置已完成纹理图片
						fillCompleteTex.SetPixel(i, j, color);
						tintTex.SetPixel(i, j, color);
					}
					else if (m_dicInitColor[key] != texInit.GetPixel(i, j)) {
						tintTex.SetPixel(i, j, color);
					}
					//根据颜色 添加差值
					else {
						// Raising each channel by 1 saturates an unpainted cell to white in the
						// 8-bit texture while keeping its alpha.
						Color col = color;
						col.r += 1;
						col.g += 1;
						col.b += 1;
						tintTex.SetPixel(i, j, col);
					}
					// Counts every playable cell, finished or not; ShowFinishPanel compares
					// m_iFinishCurCount against it.
					m_iFinishCount++;
					PixelColorItem item = new PixelColorItem();
					item.pPixelFillingColor = this;
					item.initColor = color;
					item.finishColor = m_dicFinishColor[key];
					item.x = i;
					item.y = j;
					m_dicColorItem.Add(key, item);
				}
			}
		}
		//统一添加周围的颜色
		foreach (PixelColorItem item in m_dicColorItem.Values) {
			// Done after the loop so the whole item map is filled before any item gathers
			// neighbours.
			item.SetNearItem();
		}
		m_imagePixed = rawImg;
		m_texPixel = finishTex;
		m_fMaxScaleFactor = m_texPixel.width * 0.1f;

		tintTex.filterMode = FilterMode.Point;
		tintTex.Apply();
		m_imageTint.texture = tintTex;
		m_texTintPixel = tintTex;
		// The tint starts invisible like the numbers; SetAlphaText fades both in together.
		Color colorTint = m_imageTint.color;
		colorTint.a = 0;
		m_imageTint.color = colorTint;

		selectTex.filterMode = FilterMode.Point;
		selectTex.Apply();
		m_imageSelect.texture = selectTex;
		// Select starts at 0.7 grey and AlphaPixelItemText brightens it toward white with zoom.
		m_imageSelect.color = new Color(0.7f, 0.7f, 0.7f);
		m_texSelectPixel = selectTex;

		fillCompleteTex.filterMode = FilterMode.Point;
		fillCompleteTex.Apply();
		m_texFillCompletePixed = fillCompleteTex;
		m_imageFillComplete.texture = m_texFillCompletePixed;



		// Covers a picture that loads already complete.
		ShowFinishPanel();
		
		//设置第一个选中的画笔
		SelectPixelColorItem(1);
	}

	//实例化图片物体
	private GameObject PixelImage(string _nameTag = "")
	{
		// Loaded once and reused for all five layers.
		if (m_pixelObj == null) {
			m_pixelObj = Resources.Load("2D/PixelImage");
		}
		GameObject obj = Instantiate(m_pixelObj) as GameObject;
		obj.name = "PixelImage" + _nameTag;
		obj.SetActive(true);
		//添加渲染对象的父类
		obj.transform.SetParent(UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent"));
		//设置Image的位置和大小
		RectTransform rect = obj.GetComponent<RectTransform>();
		rect.anchoredPosition3D = Vector3.zero;
		// Every layer shares this 720x720 size, which SetPixel, the collider and the pan bounds
		// assume.
		rect.sizeDelta = new Vector2(720, 720);
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	//设置数字的透明度
	void SetAlphaText(float _alpha)
	{

		Color col = m_imageNum.color;
		col.a = _alpha;
		m_imageNum.color = col;
		col = m_imageTint.color;
		col.a = _alpha;
		m_imageTint.color = col;
	}
	//设置渐变透明度
	private void AlphaPixelItemText()
	{
		// Maps zoom to a fade: with a ceiling of 4 and scale 2, (2-1)/(4-1)*2.8 is about 0.93;
		// from about 2.07x on the value clamps to 1.
		float value = (m_fScaleFactor - 1) / (m_fMaxScaleFactor - 1);
		//使其数字能够在scale为原始的5被时淡化到看不见
		value *= 2.8f;
		//限制
		if (value <= 0) {
			value = 0;
		}
		if (value >= 1) {
			value = 1;
		}
		SetAlphaText(value);

		Color col = m_imageSelect.color;
		// Grey goes from 0.7 at scale 1 to white once value reaches 0.3.
		float v = value * 1f + 0.7f;
		if (v >= 1) {
			v = 1;
		}
		col.r = v;
		col.g = v;
		col.b = v;
		m_imageSelect.color = col;

	}

	//缩放图片
	public void ScaleCreateParent(float _value)
	{
		//限制
		m_fScaleFactor += _value;
		// Clamped before use so the parent scale, fade and pan bound all see the same value.
		if (m_fScaleFactor <= 1) {
			m_fScaleFactor = 1;
		}
		if (m_fScaleFactor >= m_fMaxScaleFactor) {
			m_fScaleFactor = m_fMaxScaleFactor;
		}
		//根据缩放修改父类的大小
		m_createParent.transform.localScale = new Vector3(m_fScaleFactor, m_fScaleFactor, 1);

		// Fade is updated on every zoom change, including the shrink after a finish.
		AlphaPixelItemText();

		//修改偏差值
		m_fBound = 360 * (m_fScaleFactor - 1);
		//修改坐标的位置
		ScaleSetPos();
	}

	//移动图片
	public void MoveCreateParent(Vector3 _pos)
	{
		// Moves in world space, then ScaleSetPos clamps the resulting local position.
		this.m_createParent.transform.position += _pos;
		//修改偏差值
		m_fBound = 360 * (m_fScaleFactor - 1);
		//修改坐标的位置
		ScaleSetPos();
	}
	//设置位置
	private void ScaleSetPos()
	{
		// The 720-wide image at scale s overhangs its frame by 360*(s-1) per side, which is the
		// pan bound; at 2x it is 360, at 1x the picture is pinned at the centre. pos is one
		// snapshot, so each clamp also writes back the axes clamped before it.
		Vector3 pos = m_createParent.transform.localPosition;
		//控制放大物体的范围
		if (m_createParent.transform.localPosition.x > m_fBound) {
			pos.x = m_fBound;
			m_createParent.transform.localPosition = pos;
		}
		if (m_createParent.transform.localPosition.x < -m_fBound) {
			pos.x = -m_fBound;
			m_createParent.transform.localPosition = pos;
		}
		if (m_createParent.transform.localPosition.y > m_fBound) {
			pos.y = m_fBound;
			m_createParent.transform.localPosition = pos;
		}
		if (m_createParent.transform.localPosition.y < -m_fBound) {
			pos.y = -m_fBound;
			m_createParent.transform.localPosition = pos;
		}
	}

	//选择颜色走这个方法
	public void SelectPixelColorItem(int _num)
	{
		//设置当前选择颜色
		m_iCurSelectNum = _num;
		//如果没有设置选中相同颜色的情况
		if (PlayerData.Instance.pHighlight == 0) {
			// m_iCurSelectNum is set even with highlighting off, since the no-argument
			// AddFinishAssignColor relies on it.
			return;
		}
		//显示相近的颜色和选中的颜色
		//先让当前临时字典存储的状态恢复成默认状态
		foreach (string key in m_dicHighlightFormerColor.Keys) {
			// Only keys are read here; every cell highlighted by the previous selection is
			// returned to transparent.
			string[] strPos = key.Split(new char[] { '-' });
			//x 对应 ArrayPixel 的x y 对应Array的y
			Color colorInit = Color.white;
			colorInit.a = 0;
			m_texSelectPixel.SetPixel(int.Parse(strPos[0]), int.Parse(strPos[1]), colorInit);

		}
		//清空临时存储的对应颜色关系
		m_dicHighlightFormerColor.Clear();
		// For number _num, unfinished cells turn 0.75 grey; cells whose texture colour differs
		// from the stored current colour get that colour darkened by 0.2, written second so it
		// wins.
		for (int i = 0; i < m_dicHighlightColor[_num].Count; i++) {
			string key = m_dicHighlightColor[_num][i];
			string[] strPos = key.Split(new char[] { '-' });
			Color colorClear = Color.white;
			colorClear.r = 0.75f;
			colorClear.g = 0.75f;
			colorClear.b = 0.75f;
			colorClear.a = 1;
			Color curColor = m_texPixel.GetPixel(int.Parse(strPos[0]), int.Parse(strPos[1]));
			//当前完成状态
			if (m_dicFinishColor[key] != curColor) {
				m_texSelectPixel.SetPixel(int.Parse(strPos[0]), int.Parse(strPos[1]), colorClear);
				//存储需要更改选择状态的缓存
				if (!m_dicHighlightFormerColor.ContainsKey(key)) {
					m_dicHighlightFormerColor.Add(key, Color.black);
				}
				m_dicHighlightFormerColor[key] = m_dicInitColor[key];
			}
			if (m_dicInitColor[key] != curColor) {
				colorClear = m_dicInitColor[key];
				colorClear.r -= 0.2f;
				colorClear.g -= 0.2f;
				colorClear.b -= 0.2f;
				m_texSelectPixel.SetPixel(int.Parse(strPos[0]), int.Parse(strPos[1]), colorClear);
				//存储需要更改选择状态的缓存
				if (!m_dicHighlightFormerColor.ContainsKey(key)) {
					m_dicHighlightFormerColor.Add(key, Color.black);
				}
				m_dicHighlightFormerColor[key] = m_dicInitColor[key];
			}
		}
		// One Apply after all writes uploads the select layer once.
		m_texSelectPixel.Apply();
	}

	//不建议写太多的flag 使用RangeChangeFinishItem
	public void CallRangeChangeFinishItem(int _x, int _y)
	{
		// Each use costs one stored charge, saved before the fill runs; with none left nothing is
		// painted, yet SetPixel has already cleared the prop flag and returns true.
		if (PlayerData.Instance.pRangeChangeFinishCount <= 0) {
			return;
		}
		PlayerData.Instance.pRangeChangeFinishCount -= 1;
		PlayerData.Instance.Save();
		//重新设置
		ResetRangeItemData();
		RangeChangeFinishItem(_x, _y);
	}

	//范围炸弹
	public void CallRangeBombFinishItem(int _x, int _y)
	{
		// Same charge handling as the change prop, with a 19-visit bomb.
		if (PlayerData.Instance.pRangeBombFinishCount <= 0) {
			return;
		}
		PlayerData.Instance.pRangeBombFinishCount -= 1;
		PlayerData.Instance.Save();
		//重新设置
		ResetRangeItemData();
		RangeBombFinishItem(_x, _y, 19);
	}
	//点击当前的颜色则周围的颜色也会填充单元颜色，并填充单个相同颜色
	private void RangeChangeFinishItem(int _x, int _y)
	{
		// Breadth-first fill over neighbours sharing the tapped cell's goal colour. A neighbour
		// already correct is marked visited but not queued, so the fill does not pass through
		// finished cells; only newly painted cells spread it.
		while (true) {
			string key = _x + "-" + _y;
			PixelColorItem curItem = m_dicColorItem[key];
			//判断是否被检查
			if (!m_lstCheckColorItem.Contains(curItem)) {
				//判断当前如果为填色状态
				if (m_dicInitColor[key] != curItem.finishColor) {
					m_texPixel.SetPixel(_x, _y, curItem.finishColor);
					m_texTintPixel.SetPixel(_x, _y, curItem.finishColor);
					m_texFillCompletePixed.SetPixel(_x, _y, curItem.finishColor);
					//设置选择为透明
					Color color = Color.white;
					color.a = 0;
					m_texSelectPixel.SetPixel(_x, _y, color);
					m_iFinishCurCount++;
					//添加相同颜色下已完成的数量
					AddFinishAssignColor(curItem.finishColor);
					m_dicInitColor[key] = curItem.finishColor;
				}
				//放入检查过的集合
				m_lstCheckColorItem.Add(curItem);
			}
			// Each newly painted neighbour takes the next m_iCheckId, so queue order is paint
			// order.
			for (int i = 0; i < curItem.pLstNearItem.Count; i++) {
				//判断是否被检查
				if (!m_lstCheckColorItem.Contains(curItem.pLstNearItem[i])) {
					Color col = curItem.pLstNearItem[i].finishColor;
					//判断颜色一致的情况下
					if (curItem.finishColor == col) {
						int x = curItem.pLstNearItem[i].x;
						int y = curItem.pLstNearItem[i].y;
						key = x + "-" + y;
						//判断当前如果为填色状态
						if (m_dicInitColor[key] != col) {
							m_texPixel.SetPixel(x, y, col);
							m_texTintPixel.SetPixel(x, y, col);
							m_texFillCompletePixed.SetPixel(x, y, col);
							//设置选择为透明
							Color color = Color.white;
							color.a = 0;
							m_texSelectPixel.SetPixel(x, y, color);
							m_iCheckId++;
							m_dicCheckColorItem.Add(m_iCheckId, curItem.pLstNearItem[i]);
							m_iFinishCurCount++;
							//添加相同颜色下已完成的数量
							AddFinishAssignColor(col);
							m_dicInitColor[key] = col;
						}
						//判断一致放入集合中
						m_lstCheckColorItem.Add(curItem.pLstNearItem[i]);
					}
				}
			}
			//再次检查
			m_iStartId++;
			// The queue is walked by this loop, one cell a pass. Textures are applied and progress saved
			// only once, when the queue is empty.
			if (m_iStartId <= m_iCheckId) {
				// Next queued cell becomes the centre of the following pass.
				PixelColorItem item = m_dicCheckColorItem[m_iStartId];
				_x = item.x;
				_y = item.y;
			}
			else {
				m_texSelectPixel.Apply();
				m_texTintPixel.Apply();
				m_texPixel.Apply();
				m_texFillCompletePixed.Apply();
				//使用道具 成功 保存 重置数据
				//每次更改状态需要保存
				PlayerData.Instance.SetUseImageName(m_strImageName);
				ShowFinishPanel();
				return;
			}
		}
	}

	//范围炸弹的实现
	private void RangeBombFinishItem(int _x, int _y, int _count = 19)
	{
		//限制找到次数
		if (m_iBombRunCount >= _count) {
			m_texSelectPixel.Apply();
			m_texTintPixel.Apply();
			m_texPixel.Apply();
			m_texFillCompletePixed.Apply();
			//使用道具 成功 保存 重置数据
			//每次更改状态需要保存
			PlayerData.Instance.SetUseImageName(m_strImageName);
			ShowFinishPanel();
			return;
		}
		// Like the change prop but paints neighbours of any goal colour and recurses. With _count
		// 19 it visits the start cell plus up to 18 queued cells, each painting its unvisited
		// neighbours, then applies and saves on the next call.
		m_iBombRunCount++;
		string key = _x + "-" + _y;
		PixelColorItem curItem = m_dicColorItem[key];
		//判断是否被检查
		if (!m_lstCheckColorItem.Contains(curItem)) {
			//判断当前如果为填色状态
			if (m_dicInitColor[key] != curItem.finishColor) {
				m_texPixel.SetPixel(_x, _y, curItem.finishColor);
				m_texTintPixel.SetPixel(_x, _y, curItem.finishColor);
				m_texFillCompletePixed.SetPixel(_x, _y, curItem.finishColor);
				//设置选择为透明
				Color color = Color.white;
				color.a = 0;
				m_texSelectPixel.SetPixel(_x, _y, color);
				m_iFinishCurCount++;
				//添加相同颜色下已完成的数量
				AddFinishAssignColor(curItem.finishColor);
				m_dicInitColor[key] = curItem.finishColor;
			}
			//放入检查过的集合
			m_lstCheckColorItem.Add(curItem);
		}
		// No colour test here, so every unvisited neighbour is painted with its own goal colour.
		for (int i = 0; i < curItem.pLstNearItem.Count; i++) {
			//判断是否被检查
			if (!m_lstCheckColorItem.Contains(curItem.pLstNearItem[i])) {
				Color col = curItem.pLstNearItem[i].finishColor;
				int x = curItem.pLstNearItem[i].x;
				int y = curItem.pLstNearItem[i].y;
				key = x + "-" + y;
				//判断当前如果为填色状态
				if (m_dicInitColor[key] != col) {
					m_texPixel.SetPixel(x, y, col);
					m_texTintPixel.SetPixel(x, y, col);
					m_texFillCompletePixed.SetPixel(x, y, col);
					//设置选择为透明
					Color color = Color.white;
					color.a = 0;
					m_texSelectPixel.SetPixel(x, y, color);
					m_iCheckId++;
					m_dicCheckColorItem.Add(m_iCheckId, curItem.pLstNearItem[i]);
					m_iFinishCurCount++;
					//添加相同颜色下已完成的数量
					AddFinishAssignColor(col);
					m_dicInitColor[key] = col;
				}
				//判断一致放入集合中
				m_lstCheckColorItem.Add(curItem.pLstNearItem[i]);
			}
		}
		//再次检查
		m_iStartId++;
		// Recursion depth is bounded by _count, since each call increments m_iBombRunCount first.
		if (m_iStartId <= m_iCheckId) {
			PixelColorItem item = m_dicCheckColorItem[m_iStartId];
			RangeBombFinishItem(item.x, item.y, _count);
		}
		else {
			m_texSelectPixel.Apply();
			m_texTintPixel.Apply();
			m_texPixel.Apply();
			m_texFillCompletePixed.Apply();
			//每次更改状态需要保存
			PlayerData.Instance.SetUseImageName(m_strImageName);
			ShowFinishPanel();
		}
	}

	//重置算法所需的数据
	private void ResetRangeItemData()
	{
		// Zeroes the queue and counters so each prop use starts empty.
		m_iRemoveId = 0;
		m_iCheckId = 0;
		m_iStartId = 0;
		m_lstCheckColorItem.Clear();
		m_dicCheckColorItem.Clear();
		m_iBombRunCount = 0;
	}
	//获取图片的宽度
	public float GetTexPixelWidth()
	{
		return m_texPixel.width;
	}
	//回收算法
	public void Recycle()
	{
		//保存当前数据
		SaveData();
		
		//重置父类
		m_createParent.transform.localPosition = Vector3.zero;
		// Returns the parent to unzoomed and centred for the next picture.
		m_createParent.transform.localScale = Vector3.one;
		//释放绑定的资源
		if (m_imagePixed != null) {
			Destroy(m_imagePixed.gameObject);
		}
		//释放数字对象
		if (m_imageNum != null) {
			Destroy(m_imageNum.gameObject);
		}
		//释放蒙版对象
		if (m_imageTint != null) {
			Destroy(m_imageTint.gameObject);
		}
		//释放选择对象
		if (m_imageSelect != null) {
			Destroy(m_imageSelect.gameObject);
		}
		//释放完成对象
		if (m_imageFillComplete != null) {
			Destroy(m_imageFillComplete.gameObject);
		}
		// Destroying this object runs OnDestroy, which calls SaveData a second time.
		Destroy(this.gameObject);
	}
	//点击扫描位置是否在图上 判断是否填色
	public bool SetPixel(Vector3 _anchoredPos , Color _fillColor , Vector3 _lPos)
	{
		// Converts an anchored position with its origin at the image centre into distance from the
		// left edge and from the top edge.
		float newX = _anchoredPos.x + 360;
		float newY = _anchoredPos.y - 360;
		newY = Mathf.Abs(newY);
		int xColorNum = 0;
		int yColorNum = 0;
		// Cell size in image units: 18 for a 40-wide picture. A tap at (-351, 351) gives newX 9
		// and newY 9, both first under 18, so column 1 and row 1; after the flip below that is
		// cell 0-39, the top-left texel.
		float value = 720.0f / m_texPixel.width;
		for (int i = 1;i <= m_texPixel.width;i++) {
			float orderX = i * value;
			if (newX < orderX) {
				xColorNum = i;
				break;
			}
		}
		for (int i = 1; i <= m_texPixel.height; i++) {
			float orderY = i * value;
			if (newY < orderY) {
				yColorNum = i;
				break;
			}
		}
		//因为Texture的坐标和Vector3的坐标相反
		xColorNum -= 1;
		// Texture rows count from the bottom, so row 1 from the top becomes height - 1.
		yColorNum = m_texPixel.height - yColorNum;
		//如果是相同的位置 就不在进行后续的处理
		string key = xColorNum + "-" + yColorNum;
		// The key is recorded before the playable checks, so a repeat on the same cell is ignored
		// even if the first tap was rejected.
		if (m_strCurSelectKey == key) {
			return false;
		}
		else {
			m_strCurSelectKey = key;
		}
		Color finishColor;
		Color initColor;
		//如果点击的位置不在图片的有色区域 则不更改状态
		if (!m_dicFinishColor.ContainsKey(key)) {
			// Keys outside the goal's opaque pixels are not playable.
			return false;
		}
		finishColor = m_dicFinishColor[key];
		initColor = m_dicInitColor[key];
		//当前是已完成区域 不更改状态
		if (finishColor == initColor) {
			return false;
		}
		//如果有范围更改的情况 ，直接使用该函数
		if (PropFunction.pIsUseRangeChange) {
			// Props take priority over colour matching, and the flag is cleared whether or not a
			// charge remains.
			PropFunction.pIsUseRangeChange = false;
			CallRangeChangeFinishItem(xColorNum, yColorNum);
			return true;
		}
		
		//如果有范围炸弹的情况，直接使用该函数
		if (PropFunction.pIsUseRangeBomb) {
			PropFunction.pIsUseRangeBomb = false;
			CallRangeBombFinishItem(xColorNum , yColorNum);
			return true;
		}
		//判断相同填色
		if (finishColor == _fillColor) {
			//显示完成特效
			this.OnClickEffest(_lPos, finishColor);
			//背景显示当前颜色
			m_texFillCompletePixed.SetPixel(xColorNum, yColorNum, finishColor);
			// Fill-complete is applied at once; the other layers are updated below through
			// SetTexPixelColor.
			m_texFillCompletePixed.Apply();
			//修改填充黑色的步骤
			m_dicInitColor[key] = finishColor;
			//增加已完成数量
			m_iFinishCurCount++;
			//只填色的状态走这边
			AddFinishAssignColor();
			//判断是否完成 显示完成界面
			ShowFinishPanel();
			//完成震动
			if (PlayerData.Instance.pFillingVibrate == 1) {
				//设置震动
				Handheld.Vibrate();
			}
		}
		//不相同或者不相近判断为填错色
		else {
			//设置当前颜色为0.3透明度
			_fillColor.a = 0.3f;
			//没有完成震动
			if (PlayerData.Instance.pErrorVibrate == 1) {
				// The wrong colour is stored at 0.3 alpha, so it never equals the goal and the
				// cell stays unfinished.
				Handheld.Vibrate();
			}
		}
		//显示画笔的颜色
		m_dicInitColor[key] = _fillColor;
		//在TexPixel显示颜色
		this.SetTexPixelColor(xColorNum, yColorNum, _fillColor);
		//每次更改状态需要保存
		PlayerData.Instance.SetUseImageName(m_strImageName);
		// Plain fills return false whether right or wrong; only the prop paths return true.
		return false;
	}
	//判断是否显示完成页面
	private void ShowFinishPanel()
	{
		// Uses >= against the playable total; the current count is zeroed afterwards.
		if (m_iFinishCurCount >= m_iFinishCount) {
			ColorPanel colorPanel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
            colorPanel.ActiveFinishPanel(true);
			//需要赋值成0
			m_iFinishCurCount = 0;
			//存储完成的名字
			int fileName = int.Parse(m_strImageName) - 1;
			// m_strImageName minus one equals m_iCreateNum.
			PlayerData.Instance.SaveFinishName(fileName.ToString());

			//图片缩小吧
			m_bIsFinishScaleParent = true;

		}
	}
    //初始化 增加相同颜色下已完成的数量
	private void InitAddFinishAssignColor(Color _color)
	{
		// The Init variant defers the palette update by one frame through the coroutine; the
		// others call the panel at once.
		int num = m_dicColorSetNum[_color];
		m_dicFinishAssignCurCount[num]++;
		//判断等于 控制颜色面板 显示完成通道色
		if (m_dicFinishAssignCurCount[num] == m_dicFinishAssignAllCount[num]) {
			StartCoroutine(DelaySetColorItemFinish(num));
		}
	}

	IEnumerator DelaySetColorItemFinish(int _id)
	{
		// Yielding 0 waits one frame before the panel is reached.
		yield return 0;
		ColorPanel colorPanel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
		colorPanel.SetColorItemFinish(_id);
	}

	//增加相同颜色下已完成的数量 使用当前的画笔
	private void AddFinishAssignColor()
	{
		// Counts against the selected palette number, not the painted colour, so the selection
		// must match the colour being filled.
		m_dicFinishAssignCurCount[m_iCurSelectNum]++;
		//判断等于 控制颜色面板 显示完成通道色
		if (m_dicFinishAssignCurCount[m_iCurSelectNum] == m_dicFinishAssignAllCount[m_iCurSelectNum]) {
			ColorPanel panel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
			panel.SetColorItemFinish(m_iCurSelectNum);	
		}
	}
	//增加相同颜色下已完成的数量 找到对应的_color
	private void AddFinishAssignColor(Color _color)
	{
		// Looks up the number from the colour, for prop fills where cells may have any goal
		// colour.
		int num = m_dicColorSetNum[_color];
		m_dicFinishAssignCurCount[num]++;
		//判断等于 控制颜色面板 显示完成通道色
		if (m_dicFinishAssignCurCount[num] == m_dicFinishAssignAllCount[num]) {
			ColorPanel panel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
			panel.SetColorItemFinish(num);
		}
	}

	//增加完成颜色的粒子效果
	GameObject clickEffest;
	Material m_particle;
	private void OnClickEffest(Vector3 pos, Color _color) {
		// Toggling off then on restarts the effect at the new position.
		clickEffest.SetActive(false);
		clickEffest.SetActive(true);
		clickEffest.transform.localPosition = pos;

		// Changes the shared material, so the effect colour stays until the next correct fill.
		m_particle.color = _color;
	}
	//设置TexPixel上的点的颜色
	private void SetTexPixelColor(int _x , int _y , Color _color)
	{
		// Select gets the colour at alpha 0, clearing its highlight; every call uploads three
		// whole textures.
		m_texTintPixel.SetPixel(_x, _y, _color);
		m_texTintPixel.Apply();
		m_texPixel.SetPixel(_x, _y, _color);
		m_texPixel.Apply();
		_color.a = 0;
		m_texSelectPixel.SetPixel(_x, _y, _color);
		m_texSelectPixel.Apply();
	}
	//储存相应的数据
	private void SaveData()
	{
		//获取对象
		SaveImageData data = new SaveImageData();
		data.name = m_strImageName;
		Texture2D tex = m_texPixel;
		//转成LIST存储
		List<Color> lstColor = new List<Color>(tex.GetPixels());
		data.width = tex.width;
		data.height = tex.height;
		data.SetLstColor(lstColor);
		//设置数据
		PlayerData.Instance.SetSaveImageData(data);
		// Written to storage on every save, so both Recycle and OnDestroy persist progress.
		PlayerData.Instance.Save();
	}
	//卸载时调用
	void OnDestroy()
	{
		//保存当前数据
		SaveData();
	}
}
