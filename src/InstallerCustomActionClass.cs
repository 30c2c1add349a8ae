/*
 * Runs the helper GarronixDecryption.exe, found beside the installed assembly, during install and
 * uninstall. Install passes -SetupR when the AllUsers parameter is "1" and -Setup otherwise, while
 * Uninstall passes -Regclear with the RunAs verb. Each launch waits for the helper to exit. Commit
 * and Rollback only call the base installer.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace CustomAction
{
	/// <summary>
	/// InstallerCustomActionのインストーラ
	/// </summary>
	[System.ComponentModel.RunInstaller(true)]
	public class InstallerCustomActionClass : System.Configuration.Install.Installer
	{
		/// <summary>
		/// インストール処理
		/// </summary>
		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);

			string sAssemblypath = Context.Parameters["assemblypath"];
			// GetDirectoryName drops the file name from assemblypath, so the helper must sit in
			// the same folder as the installed assembly.
			sAssemblypath = Path.GetDirectoryName(sAssemblypath) + "\\GarronixDecryption.exe";

			string sCurrentUser = Environment.UserName;
			string sAlluser = Context.Parameters["AllUsers"];


			// Running as SYSTEM without AllUsers "1" asks Yes/No: No throws and aborts the
			// install, Yes returns without starting the helper.
			if (sCurrentUser == "SYSTEM" && sAlluser != "1")
			{
				string sMsg = "管理者権限でセットアッププログラムが実行されていません。";
				sMsg += "\n" + "このままインストールすると一部の機能に制約が発生します。";
				sMsg += "\n" + "このままインストールを続けますか？";
				DialogResult result;
				// The temporary TopMost form owns the dialog so it shows above the installer
				// windows, and it is disposed once the dialog closes.
				using (Form form = new Form())
				{
					form.TopMost = true;
					result = MessageBox.Show(form, sMsg, "注意", MessageBoxButtons.YesNo);
				}
				if (result == DialogResult.No)
				{
					throw new InstallException("インストールを中断します！");
				}
				return;
			}

			// レジストリ登録プログラムの呼出

			try
			{
				Process p = new Process();
				p.StartInfo.FileName = sAssemblypath;
				if (sAlluser == "1")
                {
					p.StartInfo.Arguments = "\"-SetupR\"";
				}
                else
                {
					p.StartInfo.Arguments = "\"-Setup\"";
				}
				p.StartInfo.UseShellExecute = true;
				p.Start();
				// Blocks until the helper ends; its exit code is not read.
				p.WaitForExit();
				p.Close();
			}
			catch (Exception)
			{
				// Any launch failure becomes an InstallException, which fails the install.
				throw new InstallException("インストールでエラーが発生しました！");
			}

		}
        /// <summary>
        /// コミット処理
        /// </summary>
        public override void Commit(IDictionary savedState)
		{
			base.Commit(savedState);
		}

		/// <summary>
		/// ロールバック処理
		/// </summary>
		public override void Rollback(IDictionary savedState)
		{
			base.Rollback(savedState);
		}

		/// <summary>
		/// アンインストール処理
		/// </summary>
		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);

			// レジストリの削除
			// 実行ファイル名
			string sAssemblypath = Context.Parameters["assemblypath"];
			sAssemblypath = Path.GetDirectoryName(sAssemblypath) + "\\GarronixDecryption.exe";

			// Launch errors are caught and ignored, so uninstall goes on even if the helper can't
			// run.
			try
			{
				Process p;
				p = new Process();
				p.StartInfo.FileName = sAssemblypath;
				p.StartInfo.Arguments = "\"-Regclear\"";
				p.StartInfo.Verb = "RunAs";
				p.StartInfo.UseShellExecute = true;
				p.Start();
				p.WaitForExit();
				p.Close();
			}
			catch (Exception)
			{
			}
		}

	}
}
