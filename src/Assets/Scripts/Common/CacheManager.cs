/*
 * Loads textures by URL through a disk cache. Each URL maps to a file named by its MD5 hex digest
 * under the persistent data folder. If that file exists it is loaded through a file URL; otherwise
 * the URL is downloaded and its bytes are written there first. Callers run LoadTexture2D as a
 * coroutine and get the texture through the callback, which is skipped on any load error.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class CacheManager : MonoBehaviour
{
	private static CacheManager instance;

	/// <summary>
	/// Created on first access on a new GameObject that is kept across scene loads, so coroutines
	/// started on it survive scene changes.
	/// </summary>
	public static CacheManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("CacheManager");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<CacheManager> ();
			}
			return instance;
		}
	}

	public IEnumerator LoadTexture2D(string url, Action<Texture2D> callback)
	{
		string path = Path.Combine (GetFolderPath (), Hash (url));
		if (File.Exists (path)) {
			yield return Download ("file://" + path, callback);
		} else {
			yield return DownloadAndSave (url, path, callback);
		} 
	}

	IEnumerator Download(string url, Action<Texture2D> callback) {

		WWW www = new WWW (url);
		yield return www;

		if (!string.IsNullOrEmpty (www.error)) {
			www.Dispose ();
			yield break;
		}

		if (callback != null) {
			callback (www.texture);
		}
		www.Dispose ();
	}

	IEnumerator DownloadAndSave(string url, string path, Action<Texture2D> callback) {

		WWW www = new WWW (url);
		yield return www;

		if (!string.IsNullOrEmpty (www.error)) {
			www.Dispose ();
			yield break;
		}

		File.WriteAllBytes (path, www.bytes);

		if (callback != null) {
			callback (www.texture);
		}
		www.Dispose ();
	}

	private string GetFolderPath()
	{
		string path = Path.Combine (Application.persistentDataPath, "cache");
		if (!Directory.Exists (path)) {
			Directory.CreateDirectory (path);
		}
		return path;
	}

	private string Hash(string s)
	{
		MD5 md5 = MD5.Create ();
		byte[] bytes = md5.ComputeHash (Encoding.Default.GetBytes (s));
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < bytes.Length; i++) {
			// Two lowercase hex characters per byte turn the 16-byte digest into a 32-character
			// file name.
			sb.Append (bytes [i].ToString ("x2"));
		}
		return sb.ToString();
	}
}
