// Stand-in for the VR headset: there is none here.
namespace Services
{
	public static class Headset
	{
		public static bool IsPresent()
		{
			return false;
		}
	}
}
