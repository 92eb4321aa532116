using System.IO;

namespace SetupCommonLib
{
	public static class FileAccess
	{
		/// <summary>
		/// Deletes the file if it exists.
		/// </summary>
		public static void DeleteFile(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// Deletes the folder with all its contents if it exists.
		/// </summary>
		public static void DeleteDirectory(string path)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
		}
	}
}
