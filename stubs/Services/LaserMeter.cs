// Stand-in for the Bluetooth laser measuring device: there is none here, so it never connects.
namespace Services
{
	public class LaserMeter
	{
		public bool isConnected { get; private set; }

		public bool Connect()
		{
			isConnected = false;
			return isConnected;
		}

		public void Disconnect()
		{
			isConnected = false;
		}
	}
}
