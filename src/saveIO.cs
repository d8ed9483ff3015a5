/*
 * Stores login state in AccountInfo.xml under Application.persistentDataPath as InfoList, then
 * LoginInfo holding IsLogin and, when logged in, Account and an encrypted Password. Each write
 * rebuilds and overwrites the whole file, and the readers return empty or false when the file does
 * not exist.
 */
using System.IO;
using System.Xml;
using UnityEngine;

public sealed class saveIO
{
	#region Read
	public static string getAccount()
	{
		if(!File.Exists(Application.persistentDataPath + "/AccountInfo.xml"))
			return string.Empty;

		XmlDocument doc = new XmlDocument();
		// With no resolver, Load fetches no external DTDs or entities.
		doc.XmlResolver = null;
		doc.Load(Application.persistentDataPath + "/AccountInfo.xml");
		XmlElement root = doc["InfoList"];
		string accountName = string.Empty;

		// Requires the logged-in form: a logged-out file has no Account element, so check IsLogin
		// first.
		accountName = root.FirstChild["Account"].InnerText;

		return accountName;
	}

	public static string getPassword()
	{
		if(!File.Exists(Application.persistentDataPath + "/AccountInfo.xml"))
			return string.Empty;

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(Application.persistentDataPath + "/AccountInfo.xml");
		XmlElement root = doc["InfoList"];
		string password = string.Empty;
		
		// Same precondition as getAccount.
		password = root.FirstChild["Password"].InnerText;
		// The password is kept encrypted; a file of an earlier version holds it as typed.
		try { password = PBKDF2._Instance.decrypt(password); }
		catch (System.Exception) { }

		return password;
	}

	public static bool IsLogin()
	{
		if(!File.Exists(Application.persistentDataPath + "/AccountInfo.xml"))
			return false;
		
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(Application.persistentDataPath + "/AccountInfo.xml");
		XmlElement root = doc["InfoList"];
		// Counts elements instead of reading IsLogin: the logged-in form has three children and
		// the logged-out form one.
		if(root.FirstChild.ChildNodes.Count > 2)
			return true;
		else 
			return false;
	}
	#endregion

	#region Write
	/// <summary>
	/// With _isLogin false, the id and password are dropped and only IsLogin false is stored.
	/// </summary>
	public static void WriteValue(bool _isLogin, string _id, string _password)
	{
		XmlDocument doc = new XmlDocument();
		
		
		XmlElement root = doc.CreateElement("InfoList");
		doc.AppendChild(root);

		if(_isLogin)
		{
			XmlElement _loginInfo = doc.CreateElement("LoginInfo");
			 
			XmlElement _isLog = doc.CreateElement("IsLogin");
			_loginInfo.AppendChild(_isLog);
			_isLog.InnerText = "true";
			 
			XmlElement _account = doc.CreateElement("Account");
			_loginInfo.AppendChild(_account);
			_account.InnerText = _id;
			 
			XmlElement _password_ = doc.CreateElement("Password");
			_loginInfo.AppendChild(_password_);
			// Stored through PBKDF2._Instance.encrypt, which getPassword reverses with decrypt.
			_password_.InnerText = PBKDF2._Instance.encrypt(_password);
			
			root.AppendChild(_loginInfo);
		}
		else
		{
			XmlElement _loginInfo = doc.CreateElement("LoginInfo");
			
			XmlElement _isLog = doc.CreateElement("IsLogin");
			_loginInfo.AppendChild(_isLog);
			_isLog.InnerText = "false";

			root.AppendChild(_loginInfo);
		}
		
		// Save creates the file or replaces any existing one.
		doc.Save(Application.persistentDataPath + "/AccountInfo.xml");
	}

	/// <summary>
	/// Builds the same file as WriteValue for the same arguments.
	/// </summary>
	public static void Write(bool _isLogin, string _id, string _password)
	{
		XmlDocument doc = new XmlDocument();
		
		
		XmlElement root = doc.CreateElement("InfoList");
		doc.AppendChild(root);
		
		if(_isLogin)
		{
			XmlElement _loginInfo = doc.CreateElement("LoginInfo");
			
			XmlElement _isLog = doc.CreateElement("IsLogin");
			_loginInfo.AppendChild(_isLog);
			_isLog.InnerText = "true";
			
			XmlElement _account = doc.CreateElement("Account");
			_loginInfo.AppendChild(_account);
			_account.InnerText = _id;
			
			XmlElement _password_ = doc.CreateElement("Password");
			_loginInfo.AppendChild(_password_);
			_password_.InnerText = PBKDF2._Instance.encrypt(_password);
			
			root.AppendChild(_loginInfo);
		}
		else
		{
			XmlElement _loginInfo = doc.CreateElement("LoginInfo");
			
			XmlElement _isLog = doc.CreateElement("IsLogin");
			_loginInfo.AppendChild(_isLog);
			_isLog.InnerText = "false";
			
			root.AppendChild(_loginInfo);
		}
		
		doc.Save(Application.persistentDataPath + "/AccountInfo.xml");
	}
	#endregion
}
