using UnityEngine;

//Loads the game's resources
public class ResourcesManage
{
	private static ResourcesManage m_instance;

	public static ResourcesManage Instance {
		get {
			if (m_instance == null) {
				m_instance = new ResourcesManage();
			}
			return m_instance;
		}
	}

	//The texture path + name, e.g. ("2D/Textures/", "101")
	public Texture2D LoadTexture(string _path, string _name)
	{
		return Resources.Load(_path + _name) as Texture2D;
	}
}
