/*
 * Thin P/Invoke wrappers over SetupAPI and the Configuration Manager for walking a device
 * information set. SetupDiGetClassDevs returns the set handle, with INVALID_HANDLE_VALUE on
 * failure. SetupDiEnumDeviceInfo then fills one SP_DEVINFO_DATA per index until it returns false.
 * SetupDiDestroyDeviceInfoList must free the set afterwards. GetDeviceInstanceId turns a record's
 * DevInst into its instance ID string.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SearchDevs
{
	internal static class SetupDiCommon
	{
		public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		private const int MAX_DEVICE_ID_LEN = 200;
		private const int CR_SUCCESS = 0;

		[Flags]
		public enum DIGCF : uint
		{
			DIGCF_PRESENT = 0x00000002,
			DIGCF_ALLCLASSES = 0x00000004,
		}

		/// <summary>
		/// The sequential layout mirrors the native structure, and callers must set cbSize to
		/// Marshal.SizeOf of this struct before enumerating.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SP_DEVINFO_DATA
		{
			public uint cbSize;
			public Guid ClassGuid;
			public uint DevInst;
			public IntPtr Reserved;
		}

		[DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, string Enumerator, IntPtr hwndParent, uint Flags);

		[DllImport("setupapi.dll", SetLastError = true)]
		public static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

		[DllImport("setupapi.dll", SetLastError = true)]
		public static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

		[DllImport("setupapi.dll", CharSet = CharSet.Auto)]
		private static extern int CM_Get_Device_ID(uint dnDevInst, StringBuilder Buffer, int BufferLen, int ulFlags);

		/// <summary>
		/// Returns the device instance ID of the devnode, or null when it can't be read.
		/// </summary>
		public static string GetDeviceInstanceId(uint devInst)
		{
			string ret = null;

			// The capacity of 201 leaves room for a 200-character ID plus its terminating null,
			// and Capacity is passed as the buffer length.
			StringBuilder buffer = new StringBuilder(MAX_DEVICE_ID_LEN + 1);
			if (CM_Get_Device_ID(devInst, buffer, buffer.Capacity, 0) == CR_SUCCESS)
			{
				ret = buffer.ToString();
			}

			return ret;
		}
	}
}
