using System;
using System.Runtime.InteropServices;

namespace Security.WinTrust
{
	internal static class WinTrust
	{
		/// <summary>
		/// Returns 0 when the subject is trusted for the action.
		/// </summary>
		[DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern int WinVerifyTrust(IntPtr hwnd, ref Guid pgActionID, WinTrustData pWVTData);
	}

	/// <summary>
	/// Field order and sequential layout must match the native WINTRUST_DATA structure; asks for
	/// the file given, without UI or revocation checks.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class WinTrustData : IDisposable
	{
		uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
		IntPtr PolicyCallbackData = IntPtr.Zero;
		IntPtr SIPClientData = IntPtr.Zero;
		uint UIChoice = 2;          // WTD_UI_NONE
		uint RevocationChecks = 0;  // WTD_REVOKE_NONE
		uint UnionChoice = 1;       // WTD_CHOICE_FILE
		IntPtr FileInfoPtr;
		uint StateAction = 0;       // WTD_STATEACTION_IGNORE
		IntPtr StateData = IntPtr.Zero;
		IntPtr URLReference = IntPtr.Zero;
		uint ProvFlags = 0;
		uint UIContext = 0;

		public WinTrustData(WinTrustFileInfo _fileInfo)
		{
			FileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
			Marshal.StructureToPtr(_fileInfo, FileInfoPtr, false);
		}

		/// <summary>
		/// Frees the unmanaged copy of the file info; zeroing it makes repeated calls harmless.
		/// </summary>
		public void Dispose()
		{
			if (FileInfoPtr != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(FileInfoPtr);
				FileInfoPtr = IntPtr.Zero;
			}
		}
	}
}
