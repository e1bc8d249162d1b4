using System;
using System.IO;
using FNEActivationDlg;

internal static partial class Module1
{
	/// <summary>
	/// Where the user's details are cached between activation attempts: one line each for the
	/// name, the organization, the e-mail and the activation code.
	/// </summary>
	internal static string CachedLicensePath = Path.Combine(
		Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GalleVan", "license-cache.txt");

	internal static unsafe void SaveCachedLicense(UserInfo* info, long flags)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(CachedLicensePath));
		File.WriteAllLines(CachedLicensePath, new[] {
			UserInfo.Read(info->Name), UserInfo.Read(info->Organization),
			UserInfo.Read(info->Email), UserInfo.Read(info->ActivationCode) });
	}

	/// <summary>
	/// Fills info from the cache; without a cache it is left as it is.
	/// </summary>
	internal static unsafe void LoadCachedLicense(UserInfo* info)
	{
		if (!File.Exists(CachedLicensePath))
		{
			return;
		}
		string[] lines = File.ReadAllLines(CachedLicensePath);
		Array.Resize(ref lines, 4);
		UserInfo.Write(info->Name, lines[0] ?? "");
		UserInfo.Write(info->Organization, lines[1] ?? "");
		UserInfo.Write(info->Email, lines[2] ?? "");
		UserInfo.Write(info->ActivationCode, lines[3] ?? "");
	}

	/// <summary>
	/// Asks the host to open a page, in the user's browser when external is true.
	/// </summary>
	internal static void ShowWebPage(string url, bool external)
	{
		HostApplication.WebPagesShown.Add(url);
	}
}
