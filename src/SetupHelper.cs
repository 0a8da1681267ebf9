/*
 * Sets up an installed Windows application: it creates .lnk shortcuts through the Windows Script
 * Host COM object, writes or deletes an entry under the 32-bit view of the machine-wide Uninstall
 * registry key, and adds allow rules to the access lists of installed files and folders. The
 * methods share no state and can be called in any order. Writing to HKLM needs administrator
 * rights. The access-rule and removal methods ignore every exception, while the shortcut and
 * registry-writing methods let failures propagate.
 */
using IWshRuntimeLibrary;
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.AccessControl;

namespace ShortcutSetup
{
	internal class SetupHelper
	{
		public static void CreateDesktopShortcut(object directory, object shortcutName, object targetPath, string description = null, string iconLocation = null)
		{
			// The shortcut is named after shortcutName with .lnk appended, so "C:\Apps" and "Tool"
			// give "C:\Apps\Tool.lnk". The folder is created first so Save has somewhere to write.
			string shortcutPath = Path.Combine((string)directory, shortcutName + ".lnk");
			if (!Directory.Exists((string)directory))
			{
				Directory.CreateDirectory((string)directory);
			}
			WshShell wshShell = new WshShell();
			IWshShortcut wshShortcut = (IWshShortcut)wshShell.CreateShortcut(shortcutPath);
			wshShortcut.TargetPath = (string)targetPath;
			// Relative paths used by the target resolve against the target's own folder.
			wshShortcut.WorkingDirectory = Path.GetDirectoryName((string)targetPath);
			wshShortcut.WindowStyle = 1;
			wshShortcut.Description = description;
			// With no icon given, the shortcut shows the target's own icon.
			wshShortcut.IconLocation = (string)(string.IsNullOrWhiteSpace(iconLocation) ? targetPath : iconLocation);
			wshShortcut.Save();
		}

		/// <summary>
		/// Returns the UninstallString of the named entry, or "" when the key, the entry or the
		/// value is missing. Such a miss shows up as a null dereference, which the catch turns into
		/// "". The key is opened writable, so missing write access also yields "".
		/// </summary>
		private string ReadWowRegistryValue(string name)
		{
			string result;
			try
			{
				RegistryKey hklm = Registry.LocalMachine;
				RegistryKey uninstall = hklm.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true);
				object value = uninstall.OpenSubKey(name).GetValue("UninstallString");
				result = value.ToString();
			}
			catch
			{
				result = "";
			}
			return result;
		}

		public static void WriteUninstallEntry(object name, object installLocation, object pf)
		{
			RegistryKey local = Registry.LocalMachine;
			// CreateSubKey opens the entry if it already exists, so calling this again overwrites
			// its values rather than adding a second entry.
			RegistryKey key = local.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true).CreateSubKey((string)name);
			key.SetValue("DisplayName", name);
			// pf is treated as the program folder, which is expected to hold uninstall.exe and an
			// executable named after name.
			key.SetValue("UninstallString", pf + "\\uninstall.exe");
			key.SetValue("DisplayIcon", pf + "\\" + name + ".exe");
			key.SetValue("DisplayVersion", "2.1.28");
			key.SetValue("URLInfoAbout", "https://www.vendor.example");
			key.SetValue("Publisher", "https://www.vendor.example");
			key.SetValue("InstallLocation", installLocation);
			string value = "0";
			try
			{
				FileInfo f = new FileInfo(pf + "\\" + name + ".exe");
				// EstimatedSize is in kilobytes, so a 3,145,728-byte executable gives "3072". If
				// the file cannot be read, "0" is kept.
				value = (f.Length / 1024L).ToString();
			}
			catch
			{
			}
			key.SetValue("EstimatedSize", value, RegistryValueKind.DWord);
			key.Close();
		}

		public static void GrantFileAccess(object filePath)
		{
			try
			{
				FileInfo fi = new FileInfo((string)filePath);
				FileSecurity fileSecurity = fi.GetAccessControl();
				// Adds two read-and-execute rules and two full-control rules to the file's
				// existing list. If any step throws, the exception is ignored.
				fileSecurity.AddAccessRule(new FileSystemAccessRule("Authenticated Users", FileSystemRights.ReadAndExecute, AccessControlType.Allow));
				fileSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.ReadAndExecute, AccessControlType.Allow));
				string userName = Environment.UserName;
				fileSecurity.AddAccessRule(new FileSystemAccessRule(userName, FileSystemRights.FullControl, AccessControlType.Allow));
				fileSecurity.AddAccessRule(new FileSystemAccessRule("SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow));
				fi.SetAccessControl(fileSecurity);
			}
			catch
			{
			}
		}

		public static void GrantDirectoryAccess(object dirPath)
		{
			try
			{
				string userName = Environment.UserName;
				DirectoryInfo directoryInfo = new DirectoryInfo((string)dirPath);
				DirectorySecurity directorySecurity = directoryInfo.GetAccessControl(AccessControlSections.All);
				// These flags extend each rule to files and subfolders inside the directory. With
				// PropagationFlags.None the rules also apply to the directory itself.
				InheritanceFlags inheritanceFlags = InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit;
				FileSystemAccessRule userRule = new FileSystemAccessRule(userName, FileSystemRights.FullControl, inheritanceFlags, PropagationFlags.None, AccessControlType.Allow);
				FileSystemAccessRule systemRule = new FileSystemAccessRule("SYSTEM", FileSystemRights.FullControl, inheritanceFlags, PropagationFlags.None, AccessControlType.Allow);
				FileSystemAccessRule everyoneRule = new FileSystemAccessRule("Everyone", FileSystemRights.ReadAndExecute, inheritanceFlags, PropagationFlags.None, AccessControlType.Allow);
				FileSystemAccessRule authenticatedUsersRule = new FileSystemAccessRule("Authenticated Users", FileSystemRights.ReadAndExecute, inheritanceFlags, PropagationFlags.None, AccessControlType.Allow);
				bool modified;
				// Add merges each rule with any matching existing rule. The modified result is not
				// checked.
				directorySecurity.ModifyAccessRule(AccessControlModification.Add, authenticatedUsersRule, out modified);
				directorySecurity.ModifyAccessRule(AccessControlModification.Add, everyoneRule, out modified);
				directorySecurity.ModifyAccessRule(AccessControlModification.Add, userRule, out modified);
				directorySecurity.ModifyAccessRule(AccessControlModification.Add, systemRule, out modified);
				directoryInfo.SetAccessControl(directorySecurity);
			}
			catch
			{
			}
		}

		private void removesoftwartre(string name)
		{
			try
			{
				RegistryKey local = Registry.LocalMachine;
				RegistryKey registryKey = local.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true);
				// Removes the entry and all its subkeys. A missing entry or missing rights throws,
				// and that exception is ignored.
				registryKey.DeleteSubKeyTree(name);
			}
			catch
			{
			}
		}
	}
}
