// Stand-in for the licensing client library and its licence server. No licence server can be
// had here, so every activation, deactivation and trial request is refused; no licence is ever
// activated. The client logs each request it is given and reports this machine's host ID.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

internal static class LicensingClient
{
	internal const string Refusal = "The licence server refused the request.";

	internal static readonly List<string> Log = new List<string>();

	internal static int ActivatedLicenseCount
	{
		get { return 0; }
	}

	internal static int ActivatedFeatureCount
	{
		get { return 0; }
	}

	/// <summary>
	/// The hardware address of the first adapter that is up and has one, as hex digits.
	/// </summary>
	internal static string HostId
	{
		get
		{
			return NetworkInterface.GetAllNetworkInterfaces()
				.Where(a => a.OperationalStatus == OperationalStatus.Up)
				.Select(a => a.GetPhysicalAddress().ToString())
				.FirstOrDefault(id => id.Trim('0').Length > 0) ?? "";
		}
	}

	/// <summary>
	/// Sends a request to the licence server. Returns null when the server grants it, or the
	/// server's reason for refusing it.
	/// </summary>
	internal static string Request(string request, string serial, string activationCode)
	{
		Log.Add(DateTime.Now.ToString("s") + " " + request + " serial=" + serial + " code=" + activationCode + ": " + Refusal);
		return Refusal;
	}
}
