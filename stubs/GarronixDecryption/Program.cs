// Stand-in for the registration program GarronixDecryption.exe, which is not here: it prints
// the switch it was given and appends it as a line to GarronixDecryption.log.
using System;
using System.IO;

namespace GarronixDecryption
{
	/// <summary>
	/// 登録プログラムの代わり
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// 渡されたスイッチを記録する
		/// </summary>
		public static void Main(string[] args)
		{
			string sSwitch = string.Join(" ", args);
			Console.WriteLine(sSwitch);
			File.AppendAllText("GarronixDecryption.log", sSwitch + Environment.NewLine);
		}
	}
}
