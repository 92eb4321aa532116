/*
 * Opens a password-protected archive through WaitProcessForm, runs one executable from the folder
 * named after the archive, then removes the archive and that folder. SetupSoftware returns true
 * only after that executable has started and exited.
 */
using System.IO;
using System.Diagnostics;
using System.Threading;
using ElviVo;

namespace Software
{
    public class CommonType1
    {
		private static class InConstans
		{
			public const string ZIP_PASSWORD = "ZIP_PASSWORD_PLACEHOLDER";
		}

		public static bool SetupSoftware(string filePath, string commandLine, string executableFileName)
        {
			bool ret = false;

			WaitProcessForm.ShowForm_OpenZip(filePath, InConstans.ZIP_PASSWORD);

			// The folder is expected beside the archive and named after it, e.g. C:\dl\Tool.zip
			// gives C:\dl\Tool; if it does not exist the archive is kept and false is returned.
			string extractFolderPath = Path.Combine(Path.GetDirectoryName(filePath),
					Path.GetFileNameWithoutExtension(filePath));
			
			if (Directory.Exists(extractFolderPath))
			{
				// The archive is deleted before the executable runs; if the executable is missing,
				// the extracted folder is left in place.
				SetupCommonLib.FileAccess.DeleteFile(filePath);

				string executableFilePath = Path.Combine(extractFolderPath, executableFileName);
				if (File.Exists(executableFilePath))
				{
					Process p = null;
					try
					{
						if (string.IsNullOrEmpty(commandLine))
						{
							p = Process.Start(executableFilePath);
						}
						else
						{
							p = Process.Start(executableFilePath, commandLine);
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
					// After a five-second pause the whole extracted folder is deleted.
					Thread.Sleep(5000);
					SetupCommonLib.FileAccess.DeleteDirectory(extractFolderPath);
				}
			}
			
			return ret;
        }

    }
}
