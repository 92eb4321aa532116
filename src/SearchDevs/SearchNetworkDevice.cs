/*
 * Finds which models answer a network printer search and matches them against a caller's list of
 * names. EnumrateNetworkDevice calls the native SearchNetworkPrinter export, which writes its
 * findings to a result file in the temp folder, then reads that file line by line and keeps the
 * model-name field of each line. GetNetworkConnectedDeviceName builds on that list and returns the
 * first wanted name that one of the models equals. The native call is made only after
 * VerifyCheck.VerifyTrustCheck accepts the DLL file in the BIN folder beside the executing
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using ElviVo.CommonLibrary;

namespace SearchDevs
{
    public class SearchNetworkDevice
    {
        #region DevConnectSNMP.dll のデータ
		/// <summary>
		/// File names and numeric codes shared by the native import and the result parser;
		/// agentoid.dat is looked up in BIN under the assembly's directory, and the trust check
		/// uses the DLL path in that same folder.
		/// </summary>
		private static class DevConnectSNMPData
		{
			public const string FOLDER_BIN = "BIN";
			public const string DEVCONNECTSNMP_CONFIGFILE = "agentoid.dat";
			public const string DEVCONNECTSNMP_DLL = "DevConnectSNMP.dll";
			public const string SEARCHRESULT_FILE = "searchResultDl.dat";
			/// <summary>
			/// Value SearchNetworkPrinter returns on success; any other value makes
			/// EnumrateNetworkDevice skip reading the result file and return null.
			/// </summary>
			public const int ERROR_SUCCESS = 0;

			/// <summary>
			/// Zero-based field positions within one result line; of these, only FORMAT_MODELNAME
			/// is read here.
			/// </summary>
			public const int FORMAT_NUMBER = 0;
			public const int FORMAT_IPADDRESS = 1;
			public const int FORMAT_MACADDRESS = 2;
			public const int FORMAT_NODENAME = 4;
			public const int FORMAT_MODELNAME = 5;
			public const int FORMAT_SERIALNUMBER = 6;
			public const int FORMAT_ISWLAN = 11;
		}
        /// <summary>
        /// Runs the search, writing results to outputfilepath and reading settings from
        /// datfilepath; the int it returns is compared with ERROR_SUCCESS.
        /// </summary>
        [DllImport(DevConnectSNMPData.FOLDER_BIN + @"\" + DevConnectSNMPData.DEVCONNECTSNMP_DLL,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.Cdecl,
            SetLastError = true)]
        public static extern int SearchNetworkPrinter(
            string outputfilepath,
            string datfilepath
            );
        #endregion

        /// <summary>
        /// ネットワークに接続されているデバイスのモデル名がリストのいずれかに該当するかを判定する。
        /// </summary>
        public static string GetNetworkConnectedDeviceName(List<string> targetDeviceNameSet)
        {
            string ret = null;

            var deviceNameSet = SearchNetworkDevice.EnumrateNetworkDevice();
            // EnumrateNetworkDevice returns null rather than an empty list when nothing was read;
            // a null target list throws only once at least one model was found.
            if (deviceNameSet != null && deviceNameSet.Count != 0)
            {
                // The outer loop runs over discovered models, so the model on the earliest result
                // line decides the match, and the target's own spelling is returned, e.g. model
                // ABC-1 and target abc-1 yield abc-1.
                foreach (var deviceName in deviceNameSet)
                {
                    foreach (var compareDeviceName in targetDeviceNameSet)
                    {
                        if (string.Equals(deviceName, compareDeviceName, StringComparison.OrdinalIgnoreCase))
                        {
                            ret = compareDeviceName;
                            break;
                        }
                    }

                    // Stops the outer loop as soon as the inner loop has recorded a match; null is
                    // returned when no model matches.
                    if (!string.IsNullOrEmpty(ret))
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        public static List<string> EnumrateNetworkDevice()
        {
            List<string> ret = null;

            // The result file uses a fixed name in the user's temp folder and is not deleted here
            // after reading.
            string searchResultFilePath = Path.Combine(Path.GetTempPath(), DevConnectSNMPData.SEARCHRESULT_FILE);
            string datFilePath = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                DevConnectSNMPData.FOLDER_BIN,
                DevConnectSNMPData.DEVCONNECTSNMP_CONFIGFILE);

			// The && short-circuits: when the trust check fails, the native DLL is never called
			// and the method returns null.
			if (VerifyCheck.VerifyTrustCheck(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), 
                    DevConnectSNMPData.FOLDER_BIN,
					DevConnectSNMPData.DEVCONNECTSNMP_DLL))
                && SearchNetworkPrinter(searchResultFilePath, datFilePath) == DevConnectSNMPData.ERROR_SUCCESS)
            {
                // Even after a successful call, a missing result file leaves the result null.
                if (File.Exists(searchResultFilePath))
                {
                    using (StreamReader sr = new StreamReader(searchResultFilePath, Encoding.UTF8))
                    {
                        while (sr.Peek() >= 0)
                        {
                            string targetStrLine = sr.ReadLine();
                            if (!string.IsNullOrEmpty(targetStrLine))
                            {
                                // Each line looks like "a","b",...; e.g. the model name is the
                                // sixth field, index 5. Splitting on "," between the quoted fields
                                // keeps commas inside a field from shifting the index.
                                targetStrLine = targetStrLine.TrimEnd(';');
                                var targetStrLineSplittedArray = targetStrLine.Split(new[] { "\",\"" }, StringSplitOptions.None);
                                // Lines with fewer than six fields throw IndexOutOfRangeException,
                                // which is caught so that line is skipped and reading continues.
                                try
                                {
                                    // Example: the line "a","b","c","d","e","M1"; loses its
                                    // semicolon and splits into six parts, the last being M1
                                    // followed by a quote, which RemoveDoubleQuote turns into M1.
                                    string modelName = RemoveDoubleQuote(targetStrLineSplittedArray[DevConnectSNMPData.FORMAT_MODELNAME]);
                                    // The list is created on the first model read, so callers get
                                    // null, not an empty list, when no line has six fields.
                                    if (ret == null)
                                    {
                                        ret = new List<string>();
                                    }
                                    ret.Add(modelName);
                                }
                                catch (IndexOutOfRangeException) { }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// TrimStart and TrimEnd remove every quote at either end, not just one, while quotes
        /// inside the value stay.
        /// </summary>
        private static string RemoveDoubleQuote(string target)
        {
            target = target.TrimStart('"');
            target = target.TrimEnd('"');
            return target;
        }
    }
}
