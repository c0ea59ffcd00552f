/*
 * Holds two mutable strings together, set by the constructor.
 */
namespace IxtaLia.Support {
	class StringPair {
		internal string First;
		internal string Second;
		public StringPair(string first, string second) {
			First = first;
			Second = second;
		}
	}
}
