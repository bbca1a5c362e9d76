// Stand-in for Unity's UnityEngine.WWW (a yield instruction: text, bytes, texture, error, isDone, Dispose) and WWWForm (AddField).
// The request goes through UnityEngine.Networking.WebServers when constructed and is answered at once.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url)
		{
			(string error, int status, byte[] body) answer = WebServers.Fetch("GET", url, null);
			isDone = true;
			bytes = answer.body;
			error = answer.error;
			if (error == null && answer.status >= 400)
				error = answer.status.ToString();
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public Texture2D texture
		{
			get
			{
				// This stays 2×2 here, because LoadImage decodes nothing; Unity resizes it to the
				// image.
				Texture2D result = new Texture2D(2, 2);
				result.LoadImage(bytes);
				return result;
			}
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public void Dispose()
		{
			bytes = null;
		}
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}

		public void AddField(string fieldName, int i)
		{
			fields[fieldName] = i.ToString();
		}
	}
}
