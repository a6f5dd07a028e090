using System;
using System.Net.NetworkInformation;

namespace AANetLib
{
	/// <summary>
	/// Pings a host and gives the round-trip time in ms, or a negative code when no time can be
	/// had.
	/// </summary>
	public class Ping
	{
		public const int TCPError = -1;
		public const int HostNotResponding = -2;
		public const int TimeOut = -3;

		/// <summary>
		/// TCPError when the host can't be resolved or the ping throws, TimeOut when no reply
		/// comes within timeout ms, and HostNotResponding for any other failed reply.
		/// </summary>
		public int PingHost(string host, int timeout)
		{
			System.Net.NetworkInformation.Ping Pinger = new System.Net.NetworkInformation.Ping();
			try
			{
				PingReply Reply = Pinger.Send(host, timeout);
				if (Reply.Status == IPStatus.Success)
				{
					return (int)Reply.RoundtripTime;
				}
				if (Reply.Status == IPStatus.TimedOut)
				{
					return TimeOut;
				}
				return HostNotResponding;
			}
			catch(Exception)
			{
				return TCPError;
			}
			finally
			{
				Pinger.Dispose();
			}
		}
	}
}
