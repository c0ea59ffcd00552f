using BIFF8;
namespace App.Export.Excel {
	/// <summary>
	/// In-memory byte buffer; the header keeps the root storage's content in one.
	/// </summary>
	internal class CompoundStream : StreamHelper {
		/// <summary>
		/// Default constructor.  Creates an empty stream.
		/// </summary>
		public CompoundStream() : base() {
		}
	}
}
