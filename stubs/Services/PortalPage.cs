// Stand-in for the web page of the portal that can host the program: there is none here, so the
// program never runs in the portal and no portal user arrives.
namespace Services
{
	public static class PortalPage
	{
		public static bool isHosting
		{
			get { return false; }
		}

		public static bool hasSentUser
		{
			get { return false; }
		}

		/// <summary>
		/// Hands a file to the hosting page; with no page, it goes nowhere.
		/// </summary>
		public static bool SendFile(string kind, byte[] data)
		{
			return isHosting;
		}
	}
}
