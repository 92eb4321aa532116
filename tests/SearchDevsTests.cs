/*
 * Tests for the USB and network device searches, driven entirely through environment variables
 * that point at temp files. Each helper rewrites those files before the search runs. The
 * assertions check which caller-supplied name comes back, and that null is returned on no match,
 * on an untrusted DLL or on malformed lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using SearchDevs;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The device searches through the stand-ins' device files. One class, so the tests that share
	/// the environment variables and the temp result file run one after another.
	/// </summary>
	public class SearchDevsTests
	{
		/// <summary>
		/// The file is named after the variable, so every test that sets the same variable
		/// overwrites the same temp file.
		/// </summary>
		private static string WriteTemp(string variable, params string[] lines)
		{
			string path = Path.Combine(Path.GetTempPath(), variable + ".txt");
			File.WriteAllLines(path, lines);
			Environment.SetEnvironmentVariable(variable, path);
			return path;
		}

		/// <summary>
		/// Sets the devices on the network, each given as node name and model name, and whether the DLL is trusted.
		/// </summary>
		private static void SetNetworkDevices(bool trusted, params string[] nodeAndModelNames)
		{
			string dllPath = Path.Combine(Path.GetDirectoryName(typeof(SearchNetworkDevice).Assembly.Location), "BIN", "DevConnectSNMP.dll");
			// Lowercase hex SHA-256 of the real DLL, written as "hash, two spaces, path" so the
			// trust list can match it; when untrusted, a different 64-character value is written.
			string hash = BitConverter.ToString(SHA256.Create().ComputeHash(File.ReadAllBytes(dllPath))).Replace("-", "").ToLowerInvariant();
			WriteTemp("WINTRUST_TRUSTED", (trusted ? hash : new string('0', 64)) + "  " + dllPath);
			// Each device line has eleven tab-separated fields, and the node and model names fill
			// the fifth and sixth, e.g. "Office\tMX-100" gives node Office and model MX-100.
			WriteTemp("DEVCONNECTSNMP_DEVICES", Array.ConvertAll(nodeAndModelNames, names => "1\t192.0.2.10\t00:11:22:33:44:55\t\t" + names + "\tSN1\t\t\t\t\t0"));
		}

		[Fact]
		public void NetworkMatchReturnsTheListsSpelling()
		{
			SetNetworkDevices(true, "Office\tMX-100", "Lab\tMX-200");

			// Matching ignores case but returns the caller's spelling, so "mx-200" comes back
			// although the device reports "MX-200".
			Assert.Equal("mx-200", SearchNetworkDevice.GetNetworkConnectedDeviceName(new List<string> { "Other", "mx-200" }));
			Assert.Null(SearchNetworkDevice.GetNetworkConnectedDeviceName(new List<string> { "MX-300" }));
		}

		[Fact]
		public void NetworkUntrustedDllGivesNullAndNoSearch()
		{
			SetNetworkDevices(false, "Office\tMX-100");
			string resultFilePath = Path.Combine(Path.GetTempPath(), "searchResultDl.dat");
			File.Delete(resultFilePath);

			Assert.Null(SearchNetworkDevice.GetNetworkConnectedDeviceName(new List<string> { "MX-100" }));
			// The result file must not exist after an untrusted DLL, so the search never ran.
			Assert.False(File.Exists(resultFilePath));
		}

		[Fact]
		public void NetworkNodeNameWithCommaIsFoundByModel()
		{
			SetNetworkDevices(true, "Office, 2F\tMX-100");

			Assert.Equal("MX-100", SearchNetworkDevice.GetNetworkConnectedDeviceName(new List<string> { "MX-100" }));
		}

		[Fact]
		public void NetworkLinesWithoutModelFieldGiveNull()
		{
			SetNetworkDevices(true);
			// Overwrites the device file after the helper with a line of only five fields, so no
			// model name is present.
			WriteTemp("DEVCONNECTSNMP_DEVICES", "1\t192.0.2.10\t00:11:22:33:44:55\t\tOffice");

			Assert.Null(SearchNetworkDevice.EnumrateNetworkDevice());
		}

		[Fact]
		public void UsbMatchReturnsProductIdOfUsbDevicesOnly()
		{
			WriteTemp("SETUPAPI_DEVICES", @"HID\VID_1234&PID_0099\B2", @"USB\VID_1234&PID_0042\A1B2C3");

			// The HID entry with PID_0099 is skipped, because only IDs under USB\ count.
			Assert.Equal("PID_0042", SearchPnPDevice.GetUsbConnectedDeviceProductId(new List<string> { "PID_0099", "PID_0042" }));
			Assert.Null(SearchPnPDevice.GetUsbConnectedDeviceProductId(new List<string> { "PID_0077" }));
		}
	}
}
