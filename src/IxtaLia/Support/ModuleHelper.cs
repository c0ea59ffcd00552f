/*
 * Prefixes resource names with a fixed namespace and checks, once per process, whether the system
 * hosts file contains three particular entries.
 */
namespace IxtaLia.Support {
	internal static class ModuleHelper {
		static bool developerMachineChecked;
		static bool developerMachine;
		internal static string ResourceName(string name) {
			return "TorlevikReporting." + name;
		}
		internal static bool IsDeveloperMachine() {
			if(!developerMachineChecked) {
				try {
					string hosts = TorlevikApi.Api.FileToStr("C:\\Windows\\System32\\drivers\\etc\\hosts");
					developerMachine = hosts.Contains("192.168.2.110") && hosts.Contains("localwebservice") && hosts.Contains("# A94A8FE5CCB19BA61C4C0873D391E987982FBBD3");
				} catch {
				}
				developerMachineChecked = true;
			}
			return developerMachine;
		}
	}
}
