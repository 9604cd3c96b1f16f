// Stands in for Apple's SystemConfiguration framework (NetworkReachability) on this host.
// No network is reachable from here: the flags say so, and no change is ever notified.
using System;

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
			flags = default;
			return StatusCode.OK;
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
