// Stand-in for the network itself (not a Unity class): routes the requests of WWW and UnityWebRequest.
//
// Host side:
//   public static void WebServers.Register(string host,
//       Func<string, string, Dictionary<string, string>, (int status, byte[] body)> handler)
//   handler(method, url, form): method "GET" or "POST", the full url, the posted form fields (null for GET);
//   it returns the HTTP status and the response body. Registering a host again replaces its handler.
// A request to a registered host (matched without case) is answered in-process; a "file://<path>" url reads the file;
// any other host fails with a network error, as when offline.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
	public static class WebServers
	{
		public const string OfflineError = "Cannot resolve destination host";

		private static readonly Dictionary<string, Func<string, string, Dictionary<string, string>, (int status, byte[] body)>> handlers =
			new Dictionary<string, Func<string, string, Dictionary<string, string>, (int status, byte[] body)>>(StringComparer.OrdinalIgnoreCase);

		public static void Register(string host, Func<string, string, Dictionary<string, string>, (int status, byte[] body)> handler)
		{
			handlers[host] = handler;
		}

		// error is null when an answer came (any status).
		internal static (string error, int status, byte[] body) Fetch(string method, string url, Dictionary<string, string> form)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (!File.Exists(path))
					return ("Couldn't open file " + path, 0, new byte[0]);
				return (null, 200, File.ReadAllBytes(path));
			}

			Uri uri;
			Func<string, string, Dictionary<string, string>, (int status, byte[] body)> handler;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !handlers.TryGetValue(uri.Host, out handler))
				return (OfflineError, 0, new byte[0]);

			(int status, byte[] body) answer = handler(method, url, form);
			return (null, answer.status, answer.body ?? new byte[0]);
		}
	}
}
