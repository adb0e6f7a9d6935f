/*
 * Keeps one lazily loaded set of player settings, power-up charges, saved picture colours and used
 * and finished picture names, stored with XmlSerializer in PlayerData.xml under the persistent
 * data path. The first read of Instance builds the defaults and, if the file exists, replaces them
 * with its contents. Setters and SetSaveImageData only change memory; the file is rewritten by
 * Save, which SetUseImageName and SaveFinishName call themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

//The player's progress, settings and charges, kept in one file
public class PlayerData
{
	private static PlayerData m_instance;
	/// <summary>
	/// Defaults, used when no file exists: highlighting and both vibrations on, and three charges
	/// of each power-up.
	/// </summary>
	private int m_iHighlight = 1;
	private int m_iFillingVibrate = 1;
	private int m_iErrorVibrate = 1;
	private int m_iRangeChangeFinishCount = 3;
	private int m_iRangeBombFinishCount = 3;
	public List<SaveImageData> m_lstSaveImageData = new List<SaveImageData>();
	public List<string> m_lstUseImageName = new List<string>();
	public List<string> m_lstFinishName = new List<string>();

	public static PlayerData Instance {
		get {
			if (m_instance == null) {
				m_instance = new PlayerData();
				if (File.Exists(pPath)) {
					using (FileStream stream = File.OpenRead(pPath)) {
						m_instance = (PlayerData)new XmlSerializer(typeof(PlayerData)).Deserialize(stream);
					}
				}
			}
			return m_instance;
		}
	}

	private static string pPath {
		get { return Path.Combine(Application.persistentDataPath, "PlayerData.xml"); }
	}

	//1 for on
	public int pHighlight {
		get { return m_iHighlight; }
		set { m_iHighlight = value; }
	}

	public int pFillingVibrate {
		get { return m_iFillingVibrate; }
		set { m_iFillingVibrate = value; }
	}

	public int pErrorVibrate {
		get { return m_iErrorVibrate; }
		set { m_iErrorVibrate = value; }
	}

	public int pRangeChangeFinishCount {
		get { return m_iRangeChangeFinishCount; }
		set { m_iRangeChangeFinishCount = value; }
	}

	public int pRangeBombFinishCount {
		get { return m_iRangeBombFinishCount; }
		set { m_iRangeBombFinishCount = value; }
	}

	public SaveImageData GetSaveImageData(string _name)
	{
		// Null when no entry has that name.
		return m_lstSaveImageData.Find(data => data.name == _name);
	}

	public void SetSaveImageData(SaveImageData _data)
	{
		// Removing first keeps at most one entry for each name; the new one goes last.
		m_lstSaveImageData.RemoveAll(data => data.name == _data.name);
		m_lstSaveImageData.Add(_data);
	}

	//The pictures the player has worked on
	public void SetUseImageName(string _name)
	{
		AddName(m_lstUseImageName, _name);
	}

	//The finished pictures
	public void SaveFinishName(string _name)
	{
		AddName(m_lstFinishName, _name);
	}

	private void AddName(List<string> _lstName, string _name)
	{
		// No duplicates are added, but the file is saved even when the name was already there.
		if (!_lstName.Contains(_name)) {
			_lstName.Add(_name);
		}
		Save();
	}

	public void Save()
	{
		using (FileStream stream = File.Create(pPath)) {
			new XmlSerializer(typeof(PlayerData)).Serialize(stream, this);
		}
	}
}
