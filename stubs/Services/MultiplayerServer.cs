// Stand-in for the multiplayer server: there is none here, so a connection is never made.
namespace Services
{
	public static class MultiplayerServer
	{
		public static bool Connect()
		{
			return false;
		}
	}
}
