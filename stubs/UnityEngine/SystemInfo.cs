// Stand-in for the Unity engine: SystemInfo and Caching, answered from the host.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class SystemInfo {
		static string id;
		// A data dir is one install: the id of this machine, user and the data dir the program first reads it with.
		public static string deviceUniqueIdentifier {
			get {
				if (id == null) {
					string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
					id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(machine + "/" + Environment.UserName + "/" + Path.GetFullPath(PlayerPrefs.DataDir())))).ToLowerInvariant();
				}
				return id;
			}
		}
		public static string deviceModel {
			get {
				const string dmi = "/sys/devices/virtual/dmi/id/product_name";
				string m = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "";
				return m.Length > 0 ? m : RuntimeInformation.OSArchitecture + " " + Environment.MachineName;
			}
		}
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public static class Caching {
		public static bool ready { get { return true; } }
	}
}
