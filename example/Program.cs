using Microsoft.Win32;
using System;
using System.IO;

namespace ShortcutSetup.Example
{
	// What a setup program does once it has copied the application into its folder.
	// Arguments: the desktop folder, the application's name, the install folder that holds <name>.exe.
	internal class Program
	{
		private static void Main(string[] args)
		{
			string desktop = args[0];
			string name = args[1];
			string installFolder = args[2];
			string exe = Path.Combine(installFolder, name + ".exe");
			// The host's part: every Windows has this key.
			RegistryKey uninstall = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
			SetupHelper.GrantDirectoryAccess(installFolder);
			SetupHelper.GrantFileAccess(exe);
			SetupHelper.CreateDesktopShortcut(desktop, name, exe);
			SetupHelper.WriteUninstallEntry(name, installFolder, installFolder);
			string shortcut = Path.Combine(desktop, name + ".lnk");
			Console.WriteLine(shortcut + ":");
			Console.Write(File.ReadAllText(shortcut));
			RegistryKey key = uninstall.OpenSubKey(name);
			Console.WriteLine(key.Name + ":");
			foreach (string valueName in key.GetValueNames())
			{
				Console.WriteLine(valueName + "=" + key.GetValue(valueName));
			}
		}
	}
}
