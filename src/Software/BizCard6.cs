/*
 * Runs an installer file, waits for it to finish, then deletes it. SetupSoftware returns true once
 * the started process has exited, without reading its exit code, and false when the file is
 * missing.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Software
{
    public class BizCard6 
    {
        public static bool SetupSoftware(string filePath, string commandLine)
        {
			bool ret = false;

			if (File.Exists(filePath))
			{
				Process p = null;
				try
				{
					if (string.IsNullOrEmpty(commandLine))
					{
						p = Process.Start(filePath);
					}
					else
					{
						p = Process.Start(filePath, commandLine);
					}
					p.WaitForExit();
					if (p.HasExited)
					{
						ret = true;
					}
				}
				finally
				{
					if (p != null)
					{
						p.Close();
					}
				}
				// Pauses five seconds after exit before deleting; if Process.Start throws, the
				// exception leaves the method and the file stays.
				Thread.Sleep(5000);
				SetupCommonLib.FileAccess.DeleteFile(filePath);
			}
            
			return ret;
        }

    }
}
