using UnityEngine;

//Holds the UI
public class UIManage : MonoBehaviour
{
	public static UIManage Instance;
	//The 2D camera; its first child is the canvas
	public GameObject m_camera2D;

	public GameObject pCamera2D {
		get { return m_camera2D; }
	}

	void Awake()
	{
		Instance = this;
	}

	//The panel of that name under the canvas
	public MonoBehaviour GetPanel(string _name)
	{
		return m_camera2D.transform.GetChild(0).Find(_name).gameObject.GetComponent<MonoBehaviour>();
	}
}
