// Stand-in for the Windows Script Host's COM type library (IWshRuntimeLibrary), which exists only on Windows.
// It holds just the members that SetupHelper calls. Save() writes the shortcut's values as plain text,
// one "Name=value" line each, not the binary .lnk format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace IWshRuntimeLibrary
{
	[Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
	public class WshShell
	{
		// Mono's Type.GetTypeFromCLSID looks the CLSID up in RuntimeType.clsid_types before it makes a COM type;
		// putting WshShell there lets Activator.CreateInstance create it without COM.
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			FieldInfo field = Type.GetType("System.RuntimeType").GetField("clsid_types", BindingFlags.NonPublic | BindingFlags.Static);
			if (field.GetValue(null) == null)
			{
				field.SetValue(null, new Dictionary<Guid, Type>());
			}
			((Dictionary<Guid, Type>)field.GetValue(null))[typeof(WshShell).GUID] = typeof(WshShell);
		}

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
