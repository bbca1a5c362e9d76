// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and DownloadHandler: Get, Post(url, WWWForm), Send(),
// isDone, isError, error, downloadHandler.text, Abort. Send() asks WebServers (routing) and is answered at once;
// as in Unity, only a network failure is isError (an HTTP error status is not).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		private readonly string url;
		private readonly string method;
		private readonly Dictionary<string, string> form;

		public bool isDone { get; private set; }
		public bool isError { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; private set; }

		private UnityWebRequest(string url, string method, Dictionary<string, string> form)
		{
			this.url = url;
			this.method = method;
			this.form = form;
			downloadHandler = new DownloadHandler();
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", null);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, "POST", new Dictionary<string, string>(formData.fields));
		}

		public AsyncOperation Send()
		{
			if (!isDone)
			{
				(string error, int status, byte[] body) answer = WebServers.Fetch(method, url, form);
				isDone = true;
				isError = answer.error != null;
				error = answer.error;
				downloadHandler.data = answer.body;
			}

			return new Operation(this);
		}

		public void Abort()
		{
			if (isDone)
				return;

			isDone = true;
			isError = true;
			error = "Request aborted";
		}

		private class Operation : AsyncOperation
		{
			private readonly UnityWebRequest request;

			public Operation(UnityWebRequest request)
			{
				this.request = request;
			}

			public override bool isDone
			{
				get { return request.isDone; }
			}
		}
	}

	public class DownloadHandler
	{
		internal byte[] data;

		public string text
		{
			get { return data == null ? null : Encoding.UTF8.GetString(data); }
		}
	}
}
