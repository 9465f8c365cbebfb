// Stand-in for the sign-in service behind the program's login: there is no server here, so nobody
// is signed in, unless a test's own call to SignIn starts a session.
namespace Services
{
	public class SignInService
	{
		static int signedInUser = -1;

		public bool isActiveSession
		{
			get { return signedInUser >= 0; }
		}

		public int userId
		{
			get { return signedInUser; }
		}

		/// <summary>
		/// Asks the server to sign the user in: there is no server, so it never does.
		/// </summary>
		public bool RequestSignIn()
		{
			return false;
		}

		public void SignOut()
		{
			signedInUser = -1;
		}

		/// <summary>
		/// Stand-in only, for tests: a session for the user, or none for -1.
		/// </summary>
		public static void SignIn(int userId)
		{
			signedInUser = userId;
		}
	}
}
