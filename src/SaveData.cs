/*
 * Stores best score, totals and the sound flag as XML in a file. The file is written either as
 * plain XML through a FileStream or as text passed through Encrypt and written whole. A null or
 * empty path falls back to save.xml under Application.persistentDataPath. Save and Load need the
 * same flag, since the encrypted form is only Encrypt's output of SaveToText, read back through
 * LoadFromText.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("SaveData")]
public class SaveData
{
	[XmlAttribute("ver")]
	public string Version = "1.0";
	public int bestScore;
	public int totalPeed;
	public int totalPinched;

	public bool soundEnabled = true;

	public void Save(string path, bool encrypt)
	{
		if (path == null || path.Equals(String.Empty))
		{
			path = Path.Combine(Application.persistentDataPath, "save.xml");
		}
		if (encrypt == false)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
			// FileMode.Create overwrites any existing file.
			using (FileStream stream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(stream, this);
			}
		}
		else
		{
			String s = this.SaveToText();
			String e = Encrypt.encryptData(s);
			Debug.Log("=========== plain ============\n" + s + "\n==========encrypted==========\n" + e + "=========");
			File.WriteAllText(path, e);
		}
	}

	public static SaveData Load(String path, bool encrypted)
	{
		if (path == null || path.Equals(String.Empty))
		{
			path = Path.Combine(Application.persistentDataPath, "save.xml");
		}
		if (encrypted == false)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
			// FileMode.Open throws when the file is missing, unlike the encrypted branch, which
			// logs and returns null.
			using (FileStream stream = new FileStream(path, FileMode.Open))
			{
				return serializer.Deserialize(stream) as SaveData;
			}
		}
		else
		{
			if (File.Exists(path) == true)
			{
				String e = File.ReadAllText(path);
				String d = Encrypt.decryptData(e);
				Debug.Log("=========== encrypted ============\n" + e + "\n==========plain==========\n" + d + "=========");
				return SaveData.LoadFromText(d);
			}
			else
			{
				Debug.Log("File does not exist in " + path);
			}
		}
		// Reached only when the encrypted file does not exist.
		return null;
	}

	public static SaveData LoadFromText(String text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
		return serializer.Deserialize(new StringReader(text)) as SaveData;
	}

	public String SaveToText()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
		StringWriter stringWriter = new StringWriter();
		serializer.Serialize(stringWriter, this);
		return stringWriter.ToString();
	}
}
