/*
 * Tests for the BizCard6 and PageManager9 setups. Each test uses its own temp folder and a freshly
 * compiled setup.exe that records its arguments, so asserts can check the command line passed on.
 * The asserts also check which files and folders remain afterwards.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using Software;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Setups from a file and from a zip, with a setup program that records its command line.
	/// </summary>
	public class SoftwareTests : IDisposable
	{
		/// <summary>
		/// Each test instance gets its own random folder, and Dispose deletes it recursively.
		/// </summary>
		private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

		private string RecordPath => Path.Combine(folder, "record.txt");
		private string ZipPath => Path.Combine(folder, "package.zip");
		private string ExtractFolderPath => Path.Combine(folder, "package");

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private string CompileSetup(string path)
		{
			// Compiles a tiny executable whose only effect is writing its space-joined arguments
			// to RecordPath.
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
				new CompilerParameters { GenerateExecutable = true, OutputAssembly = path },
				"class Setup { static void Main(string[] args) { System.IO.File.WriteAllText(@\"" + RecordPath + "\", string.Join(\" \", args)); } }");
			Assert.Empty(results.Errors);
			return path;
		}

		private void MakeZip(bool withSetup, string password = null)
		{
			string contentPath = Directory.CreateDirectory(Path.Combine(folder, "content")).FullName;
			if (withSetup)
			{
				CompileSetup(Path.Combine(contentPath, "setup.exe"));
			}
			File.WriteAllText(Path.Combine(contentPath, "readme.txt"), "readme");
			// Without an explicit password, the package password is read through reflection from
			// the non-public nested InConstans type, so the zip opens as a real package would.
			password = password ?? (string)typeof(CommonType1).GetNestedType("InConstans", BindingFlags.NonPublic).GetField("ZIP_PASSWORD").GetValue(null);
			// Recurse is false, so only the top-level files of the content folder go into the zip.
			new FastZip { Password = password }.CreateZip(ZipPath, contentPath, false, null);
		}

		[Fact]
		public void BizCard6RunsTheSetupAndDeletesIt()
		{
			string setupPath = CompileSetup(Path.Combine(folder, "setup.exe"));

			Assert.True(BizCard6.SetupSoftware(setupPath, "/s /v"));
			Assert.Equal("/s /v", File.ReadAllText(RecordPath));
			Assert.False(File.Exists(setupPath));
			// The first run deleted the setup file, so a second run on the same path fails.
			Assert.False(BizCard6.SetupSoftware(setupPath, null));
		}

		[Fact]
		public void PageManager9RunsTheSetupFromTheZipAndCleansUp()
		{
			MakeZip(true);

			Assert.True(PageManager9.SetupSoftware(ZipPath, "-q", "setup.exe"));
			Assert.Equal("-q", File.ReadAllText(RecordPath));
			Assert.False(File.Exists(ZipPath));
			Assert.False(Directory.Exists(ExtractFolderPath));
		}

		[Fact]
		public void PageManager9ZipWithoutTheSetupDeletesZipAndLeavesFolder()
		{
			MakeZip(false);

			Assert.False(PageManager9.SetupSoftware(ZipPath, "-q", "setup.exe"));
			Assert.False(File.Exists(ZipPath));
			// ExtractFolderPath is the zip path without its extension, the folder ShowForm_OpenZip
			// extracts into; it stays when the setup is missing.
			Assert.True(Directory.Exists(ExtractFolderPath));
		}

		[Fact]
		public void PageManager9OtherPasswordKeepsZipAndLeavesNoFolder()
		{
			MakeZip(true, "other");

			Assert.False(PageManager9.SetupSoftware(ZipPath, "-q", "setup.exe"));
			Assert.True(File.Exists(ZipPath));
			// With the wrong password the zip is kept and no extraction folder remains.
			Assert.False(Directory.Exists(ExtractFolderPath));
		}
	}
}
