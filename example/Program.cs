using System;
using System.Linq;
using SearchDevs;
using Software;

namespace Example
{
	/// <summary>
	/// Plays the setup program's part: the first argument picks the job, the rest are its arguments,
	/// and what the job returns is printed.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			object ret;
			switch (args.Length > 0 ? args[0] : null)
			{
				case "usb":
					ret = SearchPnPDevice.GetUsbConnectedDeviceProductId(args.Skip(1).ToList());
					break;
				case "network":
					ret = SearchNetworkDevice.GetNetworkConnectedDeviceName(args.Skip(1).ToList());
					break;
				case "bizcard6" when args.Length > 1:
					ret = BizCard6.SetupSoftware(args[1], args.ElementAtOrDefault(2));
					break;
				case "pagemanager9" when args.Length > 2:
					ret = PageManager9.SetupSoftware(args[1], args.ElementAtOrDefault(3), args[2]);
					break;
				case "paperport14" when args.Length > 2:
					ret = PaperPort14.SetupSoftware(args[1], args.ElementAtOrDefault(3), args[2]);
					break;
				default:
					Console.Error.WriteLine("usage: Example usb ID... | network MODEL... | bizcard6 FILE [COMMANDLINE] | pagemanager9 ZIP EXE [COMMANDLINE] | paperport14 ZIP EXE [COMMANDLINE]");
					return 1;
			}
			Console.WriteLine(ret ?? "null");
			return 0;
		}
	}
}
