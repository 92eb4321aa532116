/*
 * Holds the file path for a WinTrust file-information structure passed to native code; the
 * constructor copies the path into COM task memory, and Dispose frees it and zeroes the pointer so
 * a second call frees nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Security.WinTrust
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal class WinTrustFileInfo : IDisposable
	{
		uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
		IntPtr pszFilePath;
		IntPtr hFile = IntPtr.Zero;
		IntPtr pgKnownSubject = IntPtr.Zero;

		public WinTrustFileInfo(String _filePath)
		{
			pszFilePath = Marshal.StringToCoTaskMemAuto(_filePath);
		}

		public void Dispose()
		{
			if (pszFilePath != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(pszFilePath);
				pszFilePath = IntPtr.Zero;
			}
		}
	}

}
