/*
 * Declares an internal type with an empty static method and constructor, doing no work.
 */
namespace IxtaLia.Markers {
	internal class ModuleMarker {
		internal static void Touch() {
		}
		public ModuleMarker() {
		}
	}
}
