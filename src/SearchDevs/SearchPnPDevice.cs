/*
 * Looks for a present USB device whose instance ID contains one of the caller's product IDs.
 * EnumrateDeviceInstanceHandle asks SetupAPI, through SetupDiCommon, for all present devices under
 * the given enumerator and collects their device instance handles; GetUsbConnectedDeviceProductId
 * turns each handle into an instance ID string and tests it against the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SearchDevs
{
    public class SearchPnPDevice
    {
        /// <summary>
        /// USBに接続されているデバイスのProductIdがリストのいずれかに該当するかを判定する。
        /// </summary>
        public static string GetUsbConnectedDeviceProductId(List<string> targetProductIdSet)
        {
            string ret = null;

            // Devices are tried in enumeration order and targets in list order; the first target
            // found inside an instance ID is returned, or null if none matches or no device is
            // listed.
            var listDeviceInstanceHandle = SearchPnPDevice.EnumrateDeviceInstanceHandle("USB");
            if (listDeviceInstanceHandle != null && listDeviceInstanceHandle.Count != 0)
            {
                foreach (uint deviceInstanceHandle in listDeviceInstanceHandle)
                {
                    string deviceInstanceId = SetupDiCommon.GetDeviceInstanceId(deviceInstanceHandle);
                    if (!string.IsNullOrEmpty(deviceInstanceId))
                    {
                        foreach (var targetProductId in targetProductIdSet)
                        {
                            // Case-insensitive substring test, e.g. target PID_BBBB matches
                            // USB\VID_AAAA&PID_BBBB\1, and a shorter target such as PID_BB matches
                            // it too.
                            if (deviceInstanceId.IndexOf(targetProductId, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                ret = targetProductId;
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(ret))
                        {
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null, not an empty list, when the set cannot be opened or holds no device.
        /// </summary>
        public static List<uint> EnumrateDeviceInstanceHandle(string enumrator = "USB")
        {
            // SetupDiGetClassDevsのGUIDに指定する引数。
            Guid usbGuid = new Guid();

            List<uint> ret = null;

            // With DIGCF_ALLCLASSES the empty GUID does not filter by class, so the enumerator
            // name and DIGCF_PRESENT alone narrow the set to devices of that enumerator that are
            // present now.
            IntPtr handleDeviceInfoSetUsb = SetupDiCommon.SetupDiGetClassDevs(ref usbGuid,
                                                  enumrator,
                                                  IntPtr.Zero,  // ウィンドウ親ハンドル、不使用
                                                  (uint)SetupDiCommon.DIGCF.DIGCF_PRESENT | (uint)SetupDiCommon.DIGCF.DIGCF_ALLCLASSES);
            if (handleDeviceInfoSetUsb != SetupDiCommon.INVALID_HANDLE_VALUE)
            {
                SetupDiCommon.SP_DEVINFO_DATA deviceInfoData = new SetupDiCommon.SP_DEVINFO_DATA();
                // SetupDiEnumDeviceInfo requires cbSize to match the structure before the first
                // call.
                deviceInfoData.cbSize = (uint)Marshal.SizeOf(deviceInfoData);
				// Indexes from 0 until SetupDiEnumDeviceInfo returns false, which marks the end of
				// the set.
				for (uint i = 0; SetupDiCommon.SetupDiEnumDeviceInfo(handleDeviceInfoSetUsb, i, ref deviceInfoData); i++)
				{
                    if (ret == null)
                    {
						ret = new List<uint>();
                    }
                    ret.Add(deviceInfoData.DevInst);
                }
                // Frees the set once every entry has been read; only the DevInst numbers are kept.
                SetupDiCommon.SetupDiDestroyDeviceInfoList(handleDeviceInfoSetUsb);
            }


            return ret;
        }
    }
}
