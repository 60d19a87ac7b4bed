using System.Net;
using System.Net.Sockets;

namespace Dalmedex.NX
{
	/// <summary>
	/// IPv4/IPv6 兼容: gives the address to connect to and its family for a host. An IPv4
	/// address is preferred; a host with only IPv6 addresses gives InterNetworkV6. A host that
	/// cannot be resolved is returned as it is, with InterNetwork.
	/// </summary>
	public class IPv6SupportMidleware
	{
		public static void getIPType(string serverIp, string serverPorts, out string newServerIp, out AddressFamily mIPType)
		{
			newServerIp = serverIp;
			mIPType = AddressFamily.InterNetwork;
			IPAddress[] addresses;
			try
			{
				addresses = Dns.GetHostAddresses(serverIp);
			}
			catch (System.Exception)
			{
				return;
			}
			IPAddress found = null;
			foreach (IPAddress address in addresses)
			{
				if (address.AddressFamily == AddressFamily.InterNetwork)
				{
					found = address;
					break;
				}
				if (found == null && address.AddressFamily == AddressFamily.InterNetworkV6)
				{
					found = address;
				}
			}
			if (found != null)
			{
				newServerIp = found.ToString();
				mIPType = found.AddressFamily;
			}
		}
	}
}
