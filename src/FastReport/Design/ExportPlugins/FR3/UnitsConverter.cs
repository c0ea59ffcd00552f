/*
 * Static helpers that turn System.Drawing and report enum values into the strings written out,
 * each mapping one value to its text with no shared state. Enum values outside the handled cases
 * fall back to a default name.
 */
using System.Drawing;

namespace FastReport.Design.ExportPlugins.FR3
{
	internal static class UnitsConverter
	{
		public static string ColorToBgrString(Color clr)
		{
			// Colors are defined using number with represents three byte color representation.

			int nColor; // this is going to be our result

			// Blue goes into the high byte and red into the low byte, so pure red (R=255) gives
			// "255" and pure blue (B=255) gives "16711680".
			nColor = (clr.B << 16)
				+ (clr.G << 8)
				+ clr.R;

			return nColor.ToString();
		}

		public static string FontStyleToString(FontStyle fs)
		{
			// Each style bit keeps its own position, so Bold plus Underline (1|4) gives "5"; bits
			// above 8 are dropped.
			int nStyle = 0;

			// Bold
			if (1 == ((int)fs & 1))
				nStyle = 1;

			// Italic
			if (2 == ((int)fs & 2))
				nStyle = nStyle | 2;

			// Underline
			if (4 == ((int)fs & 4))
				nStyle = nStyle | 4;

			// Strikeout
			if (8 == ((int)fs & 8))
				nStyle = nStyle | 8;

			return nStyle.ToString();
		}

		public static string HorzAlignToText(HorzAlign ha)
		{
			string str = "";

			switch (ha)
			{
				case HorzAlign.Left:

					str = "Left";
					break;

				case HorzAlign.Center:

					str = "Center";
					break;

				case HorzAlign.Right:

					str = "Right";
					break;

				case HorzAlign.Justify:

					str = "Justify";
					break;

				// Any unlisted HorzAlign value is written as Left.
				default:

					str = "Left";
					break;
			}

			return str;
		}

		public static string VertAlignToText(VertAlign va)
		{
			string str = "";

			switch (va)
			{
				case VertAlign.Top:

					str = "Top";
					break;

				case VertAlign.Center:

					str = "Center";
					break;

				case VertAlign.Bottom:

					str = "Bottom";
					break;

				// Any unlisted VertAlign value is written as Top.
				default:

					str = "Top";
					break;
			}

			return str;
		}

		public static string ConvertPointsToPixels(float size)
		{
			// Points become pixels at 96 pixels per 72 points, rounded, then negated: 12 points
			// gives 16, returned as "-16".
			int szInt = -(int)System.Math.Round(size * 96.0f / 72.0f, 0);

			return szInt.ToString(); // Negative because we store number of pixels for this font, not its size.
		}

		public static string LineStyleToText(LineStyle ls)
		{
			string str = "";

			switch (ls)
			{
				case LineStyle.Solid:

					str = "Solid";
					break;

				case LineStyle.Dash:

					str = "Dash";
					break;

				case LineStyle.DashDot:

					str = "DashDot";
					break;

				case LineStyle.DashDotDot:

					str = "DashDotDot";
					break;

				case LineStyle.Dot:

					str = "Dot";
					break;

				case LineStyle.Double:

					str = "Double";
					break;

				// Any unlisted LineStyle value is written as Solid.
				default:

					str = "Solid";
					break;
			}

			return str;
		}
	}
}
