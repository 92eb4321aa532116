using System;
using Security.WinTrust;

namespace ElviVo.CommonLibrary
{
	public static class VerifyCheck
	{
		/// <summary>
		/// WINTRUST_ACTION_GENERIC_VERIFY_V2: verifies a file's Authenticode signature.
		/// </summary>
		private static Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

		/// <summary>
		/// True only when WinVerifyTrust trusts the file.
		/// </summary>
		public static bool VerifyTrustCheck(string filePath)
		{
			bool ret = false;

			using (WinTrustFileInfo fileInfo = new WinTrustFileInfo(filePath))
			using (WinTrustData data = new WinTrustData(fileInfo))
			{
				ret = WinTrust.WinVerifyTrust(IntPtr.Zero, ref WINTRUST_ACTION_GENERIC_VERIFY_V2, data) == 0;
			}

			return ret;
		}
	}
}
