/*
 * Converts lists of character records (name, key, url) and version records (version, count) to and
 * from XML files. Character records come in two layouts: CharWrite and CharRead keep the fields as
 * attributes of each CharInfo element, while CharWriteValue and CharReadValue keep them in Name,
 * Key and Url child elements, so a file has to be read by the matching pair. Version records are
 * stored as attributes of Version elements under a versionInfoList root. All methods are static
 * and keep no state: each read loads the whole file, and each write replaces it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public sealed class CharSaveIO
{
	/// <summary>
	/// Reads the child-element layout (Name, Key, Url) that CharWriteValue writes.
	/// </summary>
	public static List<CharInfo> CharReadValue(string filePath)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(filePath);
		List<CharInfo> _characterInfoList = new List<CharInfo>();
		// Indexing the document by name returns its root only if the root is named
		// CharacterInfoList; any other root gives null and the foreach below throws
		// NullReferenceException.
		XmlElement node = doc["CharacterInfoList"];
        // Each child node is cast to XmlElement, so a comment or text node directly under the root
        // throws InvalidCastException.
        foreach (XmlElement xe in node.ChildNodes)
		{
			CharInfo cInfo = new CharInfo();
			// A record missing the Name, Key or Url child element makes the indexer return null
			// and throws here.
			cInfo.name = xe["Name"].InnerText;
			cInfo.key = xe["Key"].InnerText;
			cInfo.url = xe["Url"].InnerText;
            
			_characterInfoList.Add(cInfo);
		}	
		return _characterInfoList;
	}	
	public static List<CharInfo> CharRead(string filePath)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(filePath);
		List<CharInfo> _characterInfoList = new List<CharInfo>();
		XmlElement node = doc["CharacterInfoList"];
        foreach (XmlElement xe in node.ChildNodes)
		{
			CharInfo cInfo = new CharInfo();
			
			// GetAttribute returns an empty string for a missing attribute, so in this layout an
			// absent field reads as "" instead of failing.
			cInfo.name = xe.GetAttribute("Name");
			cInfo.key = xe.GetAttribute("Key");
			cInfo.url = xe.GetAttribute("Url");
			
			_characterInfoList.Add(cInfo);
		}	
		return _characterInfoList;
	}	
	/// <summary>
	/// Writes the child-element layout that CharReadValue reads.
	/// </summary>
	public static void CharWriteValue(List<CharInfo> characterInfoList,string filePath)
	{
		XmlDocument doc = new XmlDocument();
		
		// The root name must be CharacterInfoList for both readers to find it; an empty list saves
		// just this empty root.
		XmlElement root = doc.CreateElement("CharacterInfoList");
		doc.AppendChild(root);
		
		foreach(CharInfo _info in characterInfoList)
		{
			XmlElement charElement = doc.CreateElement("CharInfo");
			
			XmlElement nameElement = doc.CreateElement("Name");
			nameElement.InnerText = _info.name;
			charElement.AppendChild(nameElement);
			
			XmlElement keyElement = doc.CreateElement("Key");
			keyElement.InnerText = _info.key;
			charElement.AppendChild(keyElement);
			
			XmlElement urlElement = doc.CreateElement("Url");
			urlElement.InnerText = _info.url;
			charElement.AppendChild(urlElement);
			
			root.AppendChild(charElement);
			
		}
		doc.Save(filePath);
	}
	public static void CharWrite(List<CharInfo> characterInfoList,string filePath)
	{
		XmlDocument doc = new XmlDocument();
		
		XmlElement root = doc.CreateElement("CharacterInfoList");
		doc.AppendChild(root);
		
		foreach(CharInfo _info in characterInfoList)
		{
			// Attribute layout, read back by CharRead; elements are written in list order, so
			// readers see them in that order.
			XmlElement charElement = doc.CreateElement("CharInfo");
			
			charElement.SetAttribute("Name",_info.name);
			charElement.SetAttribute("Key",_info.key);
			charElement.SetAttribute("Url",_info.url);

			root.AppendChild(charElement);
		}
			
		doc.Save(filePath);
	}
	
	public static List<VersionInfo> VersionRead(string filePath)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(filePath);
		List<VersionInfo> _versionInfoList = new List<VersionInfo>();
		// Only the root name is checked, so the child element name Version written by VersionWrite
		// is never compared.
		XmlElement node = doc["versionInfoList"];
        foreach (XmlElement xe in node.ChildNodes)
		{
			VersionInfo vInfo = new VersionInfo();
			
			// vCount stays a string here; FailServer parses it with int.Parse.
			vInfo.version = xe.GetAttribute("version");
			vInfo.vCount = xe.GetAttribute("vCount");
			
			_versionInfoList.Add(vInfo);
		}	
		return _versionInfoList;
	}	
	public static void VersionWrite(List<VersionInfo> versionInfoList,string filePath)
	{
		XmlDocument doc = new XmlDocument();
		
		XmlElement root = doc.CreateElement("versionInfoList");
		doc.AppendChild(root);
		
		foreach(VersionInfo _info in versionInfoList)
		{
			XmlElement versionElement = doc.CreateElement("Version");
			
			versionElement.SetAttribute("version",_info.version);
			versionElement.SetAttribute("vCount",_info.vCount);

			root.AppendChild(versionElement);
		}
			
		doc.Save(filePath);
	}
}
