// Stand-in for the VK sign-in plugin com.playGenesis.VkUnityPlugin (VkApi, VKToken, VKRequest, Error).
// Host side: VkApi.StandInUserId (default 1) is the VK user that Login signs in; the token is "vk-token-<uid>",
// which the stand-in game server (Server.GameServer) maps back to that VK user.
using System;

namespace com.playGenesis.VkUnityPlugin
{
	public class VkApi
	{
		internal const string TokenPrefix = "vk-token-";

		public static int StandInUserId = 1;

		public static VKToken CurrentToken = new VKToken();

		public static VkApi VkApiInstance = new VkApi();

		public event Action LoggedIn;
		public event EventHandler<Error> AccessDenied;

		public void ClearEvents()
		{
			LoggedIn = null;
			AccessDenied = null;
		}

		public void Login()
		{
			CurrentToken = new VKToken() { access_token = TokenPrefix + StandInUserId };

			if (LoggedIn != null)
				LoggedIn();
		}

		public void Logout()
		{
			CurrentToken = new VKToken();
		}

		// The only method the game calls is apps.sendRequest, which VK answers without error.
		public void Call(VKRequest request)
		{
			if (request.CallBackFunction != null)
				request.CallBackFunction(request);
		}
	}

	public class VKToken
	{
		public string access_token;
	}

	public class VKRequest
	{
		public string url;
		public Action<VKRequest> CallBackFunction;
		public Error error;
	}

	public class Error : EventArgs
	{
		public string error_msg;
	}
}
