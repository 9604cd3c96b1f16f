// Stands in for Apple's SystemConfiguration framework (NetworkReachability) on this host.
// As on a Mac, an address of this machine (localhost, a loopback address, its host name or one
// of its interfaces' addresses) is reachable, directly; no other network is reachable from here,
// and no change is ever notified.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace SystemConfiguration
{
	[Flags]
	public enum NetworkReachabilityFlags : uint
	{
		TransientConnection = 1 << 0,
		Reachable = 1 << 1,
		ConnectionRequired = 1 << 2,
		ConnectionOnTraffic = 1 << 3,
		InterventionRequired = 1 << 4,
		ConnectionOnDemand = 1 << 5,
		IsLocalAddress = 1 << 16,
		IsDirect = 1 << 17,
		ConnectionAutomatic = ConnectionOnTraffic,
	}

	public enum StatusCode
	{
		OK = 0,
		Failed = 1001,
	}

	public class NetworkReachability : IDisposable
	{
		public delegate void Notification (NetworkReachabilityFlags flags);

		Notification notification;

		public NetworkReachability (string address)
		{
			Address = address;
		}

		public string Address { get; }

		public StatusCode TryGetFlags (out NetworkReachabilityFlags flags)
		{
			flags = IsThisMachine (Address) ? NetworkReachabilityFlags.Reachable | NetworkReachabilityFlags.IsLocalAddress | NetworkReachabilityFlags.IsDirect : default;
			return StatusCode.OK;
		}

		static bool IsThisMachine (string address)
		{
			if (string.Equals (address, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals (address, Dns.GetHostName (), StringComparison.OrdinalIgnoreCase))
				return true;
			if (!IPAddress.TryParse (address, out var ip))
				return false;
			return IPAddress.IsLoopback (ip) || NetworkInterface.GetAllNetworkInterfaces ().SelectMany (n => n.GetIPProperties ().UnicastAddresses).Any (a => a.Address.Equals (ip));
		}

		public StatusCode SetNotification (Notification callback)
		{
			notification = callback;
			return StatusCode.OK;
		}

		public bool Schedule () => notification != null;

		public bool Unschedule () => true;

		public void Dispose ()
		{
		}
	}
}
