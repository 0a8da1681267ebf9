// Stand-in for the Windows Script Host's COM type library (IWshRuntimeLibrary), which exists only on Windows.
// It holds just the members that SetupHelper calls. Save() writes the shortcut's values as plain text,
// one "Name=value" line each, not the binary .lnk format.
using System.IO;

namespace IWshRuntimeLibrary
{
	public class WshShell
	{
		public object CreateShortcut(string pathLink)
		{
			return new IWshShortcut(pathLink);
		}
	}

	public class IWshShortcut
	{
		private readonly string fullName;

		internal IWshShortcut(string fullName)
		{
			this.fullName = fullName;
		}

		public string TargetPath { get; set; }
		public string WorkingDirectory { get; set; }
		public int WindowStyle { get; set; }
		public string Description { get; set; }
		public string IconLocation { get; set; }

		public void Save()
		{
			File.WriteAllLines(fullName, new[]
			{
				"TargetPath=" + TargetPath,
				"WorkingDirectory=" + WorkingDirectory,
				"WindowStyle=" + WindowStyle,
				"Description=" + Description,
				"IconLocation=" + IconLocation
			});
		}
	}
}
