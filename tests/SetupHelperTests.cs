/*
 * Runs SetupHelper against fresh temp folders and the machine's uninstall registry key, then reads
 * back what it wrote. Each test uses GUID-based folder and key names so runs don't collide, and
 * removes them in finally.
 */
using Microsoft.Win32;
using System;
using System.IO;
using Xunit;

namespace ShortcutSetup.Tests
{
	public class SetupHelperTests
	{
		private const string UninstallPath = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

		private static string NewFolder()
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		}

		[Fact]
		public void CreateDesktopShortcut_WritesShortcutIntoNewFolder()
		{
			string desktop = NewFolder();
			string target = Path.Combine(NewFolder(), "App.exe");
			try
			{
				// The blank icon location is expected to fall back to the target path, while the
				// icon path in the next call is kept verbatim.
				SetupHelper.CreateDesktopShortcut(desktop, "App", target, "My app", " ");
				SetupHelper.CreateDesktopShortcut(desktop, "Icon", target, null, "/icons/app.ico");

				Assert.Equal(new[]
				{
					"TargetPath=" + target,
					"WorkingDirectory=" + Path.GetDirectoryName(target),
					"WindowStyle=1",
					"Description=My app",
					"IconLocation=" + target
				}, File.ReadAllLines(Path.Combine(desktop, "App.lnk")));
				Assert.Contains("IconLocation=/icons/app.ico", File.ReadAllLines(Path.Combine(desktop, "Icon.lnk")));
			}
			finally
			{
				// The test never creates this folder, so the assertions above hold only if
				// CreateDesktopShortcut creates it.
				Directory.Delete(desktop, true);
			}
		}

		[Fact]
		public void WriteUninstallEntry_WritesValuesAndEstimatedSize()
		{
			string pf = NewFolder();
			string name = "App" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(pf);
			File.WriteAllBytes(Path.Combine(pf, name + ".exe"), new byte[5115]);
			RegistryKey uninstall = Registry.LocalMachine.CreateSubKey(UninstallPath);
			try
			{
				// "C:\\Apps" differs from pf, which shows that InstallLocation comes from the
				// second argument and the uninstall and icon paths come from the third.
				SetupHelper.WriteUninstallEntry(name, "C:\\Apps", pf);
				SetupHelper.WriteUninstallEntry(name + "Missing", "C:\\Apps", pf);

				RegistryKey key = uninstall.OpenSubKey(name);
				Assert.Equal(name, key.GetValue("DisplayName"));
				Assert.Equal(pf + "\\uninstall.exe", key.GetValue("UninstallString"));
				Assert.Equal(pf + "\\" + name + ".exe", key.GetValue("DisplayIcon"));
				Assert.Equal("2.1.28", key.GetValue("DisplayVersion"));
				Assert.Equal("C:\\Apps", key.GetValue("InstallLocation"));
				Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("EstimatedSize"));
				// Integer division: 5115 / 1024 = 4, stored as a DWord.
				Assert.Equal(5115 / 1024, key.GetValue("EstimatedSize"));
				// No exe was written for this name, so the expected size is 0.
				Assert.Equal(0, uninstall.OpenSubKey(name + "Missing").GetValue("EstimatedSize"));
			}
			finally
			{
				uninstall.DeleteSubKeyTree(name);
				uninstall.DeleteSubKeyTree(name + "Missing");
				Directory.Delete(pf, true);
			}
		}
	}
}
