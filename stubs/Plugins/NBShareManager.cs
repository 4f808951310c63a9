// Stand-in for the NB share-sheet plugin: each share is written as share-<time>.png and .txt under
// <persistentDataPath>/shared/.
using System;
using System.IO;
using UnityEngine;

public static class NBShareManager
{
	public static void Share(string text, Texture2D image)
	{
		string dir = Path.Combine(Application.persistentDataPath, "shared");
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, "share-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
		File.WriteAllText(path + ".txt", text ?? "");
		if (image != null) File.WriteAllBytes(path + ".png", image.EncodeToPNG());
		Debug.Log("Shared: " + path);
	}
}
