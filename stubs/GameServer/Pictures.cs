// The Facebook picture host's stand-in, beside the game server's on its listener: <Pictures><user id>.png, the profile picture the Facebook plug-in's stand-in
// (stubs/Plugins/Prime31Facebook.cs) gives as a stand-in user's picture address: a blank placeholder (a 1 x 1 white PNG) for each of the Kakao bridge's users.
using System;
using System.Linq;

namespace GameServer
{
	public partial class LocalGameServer
	{
		public const string Pictures = "http://localhost:3775/picture/";

		static readonly byte[] s_blankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

		// The picture a URL names, null for any other URL.
		private static byte[] Picture(Uri url)
		{
			string file = url.AbsoluteUri.StartsWith(Pictures) ? url.AbsoluteUri.Substring(Pictures.Length) : string.Empty;
			long id;
			if (!file.EndsWith(".png") || !long.TryParse(file.Substring(0, file.Length - 4), out id) || !AndroidMessageLayer.KakaoUsers.Any(u => u.userId == id))
				return null;
			return s_blankPicture;
		}
	}
}
