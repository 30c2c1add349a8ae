// Does the setup program's part: loads the custom action, hands it its parameters and calls it.
using System;
using System.Collections;
using System.Configuration.Install;
using CustomAction;

namespace Setup
{
	/// <summary>
	/// セットアッププログラムの代わり
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Setup.exe install [AllUsers] / Setup.exe uninstall
		/// </summary>
		public static int Main(string[] args)
		{
			InstallerCustomActionClass installer = new InstallerCustomActionClass();
			installer.Context = new InstallContext();
			installer.Context.Parameters["assemblypath"] = typeof(InstallerCustomActionClass).Assembly.Location;
			if (args[0] == "uninstall")
			{
				installer.Uninstall(null);
				Console.WriteLine("uninstall done");
				return 0;
			}
			installer.Context.Parameters["AllUsers"] = args.Length > 1 ? args[1] : "";
			IDictionary state = new Hashtable();
			try
			{
				installer.Install(state);
				installer.Commit(state);
			}
			catch (InstallException ex)
			{
				Console.WriteLine(ex.Message);
				installer.Rollback(state);
				return 1;
			}
			Console.WriteLine("install done");
			return 0;
		}
	}
}
