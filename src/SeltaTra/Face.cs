using System.Collections;
using Facebook;

namespace SeltaTra
{
	/// <summary>
	/// The player's Facebook session: Idle until the SDK's init answers.
	/// </summary>
	public class Face : SingletonMonoBehaviour<Face>
	{
		public enum ApiState
		{
			Idle,
			LoggedOut,
			LoggingIn,
			LoggedIn,
		}

		readonly FacebookCaller caller = new FacebookCaller();

		public ApiState State { get; private set; }
		public string UserId { get; private set; }
		public string Name { get; set; }

		protected override void Start()
		{
			RunCoroutine(Init());
		}

		IEnumerator Init()
		{
			yield return caller.CallFacebook(FB.Init);
			State = FB.IsLoggedIn ? ApiState.LoggedIn : ApiState.LoggedOut;
		}

		/// <summary>
		/// Logs in, then reads the player's id and name; ends LoggedOut when either fails.
		/// </summary>
		public IEnumerator Login()
		{
			State = ApiState.LoggingIn;
			yield return caller.CallFacebook(FB.Login, "public_profile");
			if (!caller.Error)
				yield return caller.CallFacebook(FB.API, "/me?fields=id,name", HttpMethod.GET);
			if (caller.Error || caller.LastDictResult == null)
			{
				State = ApiState.LoggedOut;
				yield break;
			}
			UserId = (string)caller.LastDictResult["id"];
			Name = (string)caller.LastDictResult["name"];
			State = ApiState.LoggedIn;
		}
	}
}
