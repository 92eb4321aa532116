using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace ElviVo
{
	/// <summary>
	/// A small modal dialog that asks the user to wait while work runs on a background thread.
	/// </summary>
	public class WaitProcessForm : Form
	{
		public WaitProcessForm()
		{
			Text = "Setup";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(300, 80);
			Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
		}

		/// <summary>
		/// Unpacks the archive with the password into the folder named after it (its path without
		/// the extension) while the form shows. When the archive is missing or the password doesn't
		/// fit, the folder is removed again and nothing is thrown.
		/// </summary>
		public static void ShowForm_OpenZip(string filePath, string password)
		{
			string extractFolderPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));

			using (WaitProcessForm form = new WaitProcessForm())
			{
				form.Shown += (sender, e) => new Thread(() =>
				{
					try
					{
						new FastZip { Password = password }.ExtractZip(filePath, extractFolderPath, null);
					}
					catch (Exception)
					{
						SetupCommonLib.FileAccess.DeleteDirectory(extractFolderPath);
					}
					form.BeginInvoke(new MethodInvoker(form.Close));
				}).Start();
				form.ShowDialog();
			}
		}
	}
}
