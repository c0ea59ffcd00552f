namespace IxtaLia.Markers {
	internal class ModuleMarker {
		private static bool initialized;
		internal static void Touch() {
		}
		public ModuleMarker() {
		}
	}
}
