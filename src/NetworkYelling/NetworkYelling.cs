/*
 * Announces a serial number over UDP and collects announcements of the same serial from other
 * machines. The NetworkYelling constructor starts Receive, which binds the port and runs a
 * background thread that passes each datagram to Parse. It then sends one announcement and starts
 * a timer whose interval doubles after each send, up to a cap. Announcements are ASCII text made
 * of semicolon-separated key=value fields after a fixed prefix. Parse keeps those whose serial
 * matches and whose machine name and ID differ from this machine's, and they are added to the
 * shared m_hits list under its lock. Most state is static, so a second instance replaces the first
 * one's sockets and timer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetworkYelling
{
	/// <summary>
	/// One announcement from another machine; When holds the boxed DateTime.Now of its arrival, as
	/// Parse sets it.
	/// </summary>
	internal class Hit
	{
		public string MachineName;
		public string MachineIDString;
		public ValueType When;

		public Hit(string machineName, string machineIDString, ValueType when)
		{
			MachineName = machineName;
			MachineIDString = machineIDString;
			When = when;
		}
	}

	internal class Receive
	{
		public static UdpClient m_udpClient;
		public static Thread m_thread;
		public static uint m_mySerialNumber;
		/// <summary>
		/// Filled by the listener thread, so any reader must lock the list as Listen does.
		/// </summary>
		public static List<Hit> m_hits = new List<Hit>();

		public Receive()
		{
		}

		/// <summary>
		/// Listens on the yelling port, joining the group when the address is a multicast one,
		/// and records a hit for each announcement of serialNumber from another machine.
		/// </summary>
		public static void Start(uint serialNumber, IPAddress address, int port)
		{
			m_mySerialNumber = serialNumber;
			m_udpClient = new UdpClient();
			// Set before Bind so other sockets on this machine can bind the same port and also
			// receive.
			m_udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			m_udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, port));
			byte first = address.GetAddressBytes()[0];
			if (address.AddressFamily == AddressFamily.InterNetwork && first >= 224 && first <= 239)
			{
				m_udpClient.JoinMulticastGroup(address);
			}
			m_thread = new Thread(Listen);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		private static void Listen()
		{
			IPEndPoint sender = null;
			try
			{
				while (true)
				{
					// Receive blocks until a datagram arrives; sender is filled in but not used.
					Hit hit = Parse(Encoding.ASCII.GetString(m_udpClient.Receive(ref sender)));
					if (hit != null)
					{
						lock (m_hits)
						{
							m_hits.Add(hit);
						}
					}
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				// The socket was closed.
			}
		}

		/// <summary>
		/// Reads an announcement as NetworkYelling.Send writes it. Returns a hit when it carries
		/// this machine's serial and comes from another machine, else null.
		/// </summary>
		public static Hit Parse(string message)
		{
			const string prefix = "NetworkYelling:";
			if (!message.StartsWith(prefix))
			{
				return null;
			}
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string field in message.Substring(prefix.Length).Split(';'))
			{
				// equals > 0 skips pieces with no key, such as the empty piece after the final
				// semicolon.
				int equals = field.IndexOf('=');
				if (equals > 0)
				{
					// Keys are trimmed because Send puts a space after each semicolon, while
					// values are kept as written. A repeated key keeps its last value.
					fields[field.Substring(0, equals).Trim()] = field.Substring(equals + 1);
				}
			}
			string serial, machineName, machineID;
			// Own announcements arrive too, since this machine listens on the group it sends to; a
			// matching name and ID drops them.
			if (!fields.TryGetValue("serial", out serial) || serial != m_mySerialNumber.ToString()
				|| !fields.TryGetValue("machineName", out machineName) || !fields.TryGetValue("machineID", out machineID)
				|| (machineName == NetworkYelling.GetMyMachineName() && machineID == GetMyMachineID().ToString()))
			{
				return null;
			}
			return new Hit(machineName, machineID, DateTime.Now);
		}

		public static int GetMyMachineID()
		{
			int machineID = 0;
			NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface adapter in adapters)
			{
				if (adapter.OperationalStatus == OperationalStatus.Up)
				{
					byte[] addressBytes = adapter.GetPhysicalAddress().GetAddressBytes();
					for (int i = 0; i < addressBytes.Length; i++)
					{
						// Byte i weighs 256^(i % 4), so a six-byte address 01-02-03-04-05-06 gives
						// 1 + 2·256 + 3·65536 + 4·16777216 + 5 + 6·256 = 67307526. Only the first
						// adapter that is up counts, and with none the result is 0.
						machineID = machineID + addressBytes[i] * (int)Math.Pow(256.0, i % 4);
					}
					break;
				}
			}
			return machineID;
		}
	}

	public class NetworkYelling
	{
		public static UdpClient m_udpclient;
		public int m_port;
		public static IPEndPoint m_endpoint;
		public static IPAddress m_ipaddress;
		public static uint m_serialnumber;
		public bool Failed;
		public static System.Timers.Timer m_timerYell;

		public static string m_ipAddressString = "230.0.0.0";
		public static int m_portBase = 8887;
		public static int m_appCode = 1;
		public static int m_yellInterval = 1000000;
		public static int m_maxYellInterval = 86400000;

		public NetworkYelling()
		{
		}

		/// <summary>
		/// Starts yelling serialnumber: listens for other machines, announces this one at once
		/// and then on the timer. Failed is set when the sockets can't be opened.
		/// </summary>
		public NetworkYelling(uint serialnumber)
		{
			m_serialnumber = serialnumber;
			// 8887 + 1 gives port 8888 for both listening and sending.
			m_port = m_portBase + m_appCode;
			try
			{
				m_ipaddress = IPAddress.Parse(m_ipAddressString);
				m_endpoint = new IPEndPoint(m_ipaddress, m_port);
				Receive.Start(serialnumber, m_ipaddress, m_port);
				m_udpclient = new UdpClient(m_ipaddress.AddressFamily);
				Send();
				m_timerYell = new System.Timers.Timer(m_yellInterval);
				m_timerYell.Elapsed += YellEvent;
				m_timerYell.Start();
			}
			catch (SocketException)
			{
				Failed = true;
			}
		}

		public static void YellEvent(object obj, System.Timers.ElapsedEventArgs e)
		{
			// Doubles 1000000 ms to 2000000, 4000000 and so on; the seventh doubling, 128000000,
			// is capped to 86400000 ms, one day.
			m_yellInterval = m_yellInterval * 2;
			if (m_yellInterval > m_maxYellInterval)
			{
				m_yellInterval = m_maxYellInterval;
			}
			// Setting Interval restarts the countdown, so the next yell comes a full new interval
			// later.
			m_timerYell.Interval = m_yellInterval;
			Send();
		}

		public static string GetMyMachineName()
		{
			return Environment.MachineName;
		}

		public static string GetMyName()
		{
			return Environment.UserName;
		}

		public static void Send()
		{
			string machineName = Environment.MachineName;
			int machineID = Receive.GetMyMachineID();
			string userName = Environment.UserName;
			// Parse needs the serial, machineName and machineID keys, so values must not contain
			// semicolons.
			string message = "NetworkYelling:serial=" + m_serialnumber
				+ "; machineName=" + machineName
				+ "; machineID=" + machineID
				+ "; fullSerial=" + m_serialnumber
				+ "; userName=" + userName + ";";
			// ASCII encoding turns non-ASCII characters in names into '?'.
			byte[] data = Encoding.ASCII.GetBytes(message);
			m_udpclient.Send(data, data.Length, m_endpoint);
		}
	}
}
