/*
 * Tests the install custom action by setting its context parameters the way the setup program
 * does, then running Install, Commit, Rollback or Uninstall and checking which switch the
 * registration program appended to its log. Create deletes the log first, so an empty Recorded
 * result means nothing was run.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CustomAction;
using Xunit;

namespace Tests
{
	/// <summary>
	/// InstallerCustomActionClassのテスト
	/// </summary>
	public class InstallerCustomActionTests
	{
		const string sLog = "GarronixDecryption.log";

		static InstallerCustomActionClass Create(string sAlluser, string sAssemblypath = null)
		{
			InstallerCustomActionClass installer = new InstallerCustomActionClass();
			installer.Context = new InstallContext();
			installer.Context.Parameters["assemblypath"] = sAssemblypath ?? typeof(InstallerCustomActionClass).Assembly.Location;
			installer.Context.Parameters["AllUsers"] = sAlluser;
			// Deleting here keeps Recorded from reading switches left by an earlier test.
			File.Delete(sLog);
			return installer;
		}

		static string Recorded()
		{
			// Trim drops the newline the registration program appends after each switch.
			return File.Exists(sLog) ? File.ReadAllText(sLog).Trim() : "";
		}

		[Theory]
		[InlineData("1", "-SetupR")]
		[InlineData("", "-Setup")]
		public void InstallRegisters(string sAlluser, string sSwitch)
		{
			InstallerCustomActionClass installer = Create(sAlluser);
			Hashtable state = new Hashtable();
			installer.Install(state);
			installer.Commit(state);
			Assert.Equal(sSwitch, Recorded());
		}

		[Fact]
		public void InstallFailsWithoutProgram()
		{
			InstallerCustomActionClass installer = Create("1", Path.GetTempPath() + "x.dll");
			InstallException ex = Assert.Throws<InstallException>(() => installer.Install(new Hashtable()));
			Assert.Equal("インストールでエラーが発生しました！", ex.Message);
		}

		[Fact]
		public void UninstallClearsAndIgnoresFailure()
		{
			Create("").Uninstall(null);
			Assert.Equal("-Regclear", Recorded());
			// Passes only if Uninstall throws nothing when assemblypath names a file in the temp
			// folder.
			Create("", Path.GetTempPath() + "x.dll").Uninstall(null);
		}

		[Theory, Trait("Category", "SystemAccount")]
		[InlineData("No")]
		[InlineData("Yes")]
		public void SystemPerUserAsks(string sButton)
		{
			InstallerCustomActionClass installer = Create("");
			Hashtable state = new Hashtable();
			// A Windows Forms timer ticks on the message loop that the modal dialog keeps pumping,
			// so it can click a button while Install waits.
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (o, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "注意");
				if (box != null)
				{
					timer.Stop();
					box.Controls.OfType<Button>().First(b => b.Text == sButton).PerformClick();
				}
			};
			timer.Start();
			if (sButton == "No")
			{
				InstallException ex = Assert.Throws<InstallException>(() => installer.Install(state));
				Assert.Equal("インストールを中断します！", ex.Message);
				installer.Rollback(state);
			}
			else
			{
				installer.Install(state);
			}
			// With either button, no switch is expected in the log.
			Assert.Equal("", Recorded());
		}

		[Fact, Trait("Category", "SystemAccount")]
		public void SystemAllUsersAsksNothing()
		{
			Create("1").Install(new Hashtable());
			Assert.Equal("-SetupR", Recorded());
		}
	}
}
