// Stand-in for the Bluetooth laser measuring device: there is none here, so it never connects.
namespace Services
{
	public class LaserMeter
	{
		public bool Connect()
		{
			return false;
		}

		public void Disconnect()
		{
		}
	}
}
