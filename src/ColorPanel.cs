using UnityEngine;
using System.Collections.Generic;

//The palette panel
public class ColorPanel : MonoBehaviour
{
	//The colours that are done
	private List<int> m_lstFinishNum = new List<int>();

	public List<int> pLstFinishNum {
		get { return m_lstFinishNum; }
	}

	//Shows or hides the finish panel
	public void ActiveFinishPanel(bool _b)
	{
		transform.Find("FinishPanel").gameObject.SetActive(_b);
	}

	//Marks a colour as done, once
	public void SetColorItemFinish(int _num)
	{
		if (!m_lstFinishNum.Contains(_num)) {
			m_lstFinishNum.Add(_num);
		}
	}
}
