/*
 * Builds text for PDF content streams as strings: rectangles for solid and glass fills, outlined
 * or filled triangles, diamonds and ellipses, and straight lines with optional arrow caps. Each
 * method makes its own StringBuilder, adds the colour set-up, the pen width and style, the path
 * coordinates and a closing operator string, then returns the text for the caller to write into
 * the page. The shape methods treat myY as the top edge and subtract heights, so shapes extend
 * downward from it. Apart from read-only members such as PixelScale and the curve factors, no
 * state is shared between these methods.
 */
#region Using.
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using FastReport;
using FastReport.Utils;
using System.Drawing.Drawing2D;
using FastReport.Table;
using FastReport.Forms;

#endregion

namespace FastReport.Export.Pdf
{
    partial class PDFExport : ExportBase
    {
        #region Private Methods.

        /// <summary>
        /// Returns an empty string unless the fill is a non-transparent SolidFill or a GlassFill.
        /// Each rectangle is written as left x, bottom y, width and height. For example, myY = 100
        /// and myHeight = 40 give a bottom of 60.
        /// </summary>
        private string BuildFillCommands(float myX, float myY, float myWidth, float myHeight, FillBase fill)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(128);
            // A transparent solid fill emits nothing, so the area is left unpainted.
            if (fill is SolidFill && (fill as SolidFill).Color != Color.Transparent)
            {
                result.Append(Color2RGB((fill as SolidFill).Color));
                result.Append(F(myX));
                result.Append(" ");
                result.Append(F(myY - myHeight));
                result.Append(" ");
                result.Append(F(myWidth));
                result.Append(" ");
                result.Append(F(myHeight));
                result.AppendLine(ResourceStrings.StringLookup.Get(152820));
                result.AppendLine(ResourceStrings.StringLookup.Get(6140));
            }
            // A glass fill is two stacked half-height rectangles. With myY = 100 and myHeight =
            // 40, the first spans 60 to 80 in the base colour, and the second spans 80 to 100 in
            // the lightened colour.
            if (fill is GlassFill)
            {
                result.Append(Color2RGB((fill as GlassFill).Color));
                result.Append(F(myX));
                result.Append(" ");
                result.Append(F(myY - myHeight));
                result.Append(" ");
                result.Append(F(myWidth));
                result.Append(" ");
                result.Append(F(myHeight / 2));
                result.AppendLine(ResourceStrings.StringLookup.Get(152820));
                result.AppendLine(ResourceStrings.StringLookup.Get(6140));
                Color col = (fill as GlassFill).Color;
                // Each channel moves toward 255 by the Blend fraction, and alpha is forced to 255.
                // For example, R = 100 with Blend = 0.2 gives 100 + 155 * 0.2 = 131. Blend 0 keeps
                // the colour and Blend 1 gives white.
                col = Color.FromArgb(255, (int)Math.Round(col.R + (255 - col.R) * (fill as GlassFill).Blend),
                    (int)Math.Round(col.G + (255 - col.G) * (fill as GlassFill).Blend),
                    (int)Math.Round(col.B + (255 - col.B) * (fill as GlassFill).Blend));
                result.Append(Color2RGB(col));
                result.Append(F(myX));
                result.Append(" ");
                // The upper rectangle starts at the midpoint, so it is drawn over the top half
                // only.
                result.Append(F(myY - myHeight / 2));
                result.Append(" ");
                result.Append(F(myWidth));
                result.Append(" ");
                result.Append(F(myHeight / 2));
                result.AppendLine(ResourceStrings.StringLookup.Get(152820));
                result.AppendLine(ResourceStrings.StringLookup.Get(6140));
            }
            return result.ToString();
        }

        /// <summary>
        /// Draws an isosceles triangle with its apex at the top centre and its base on the bottom
        /// edge. For example, x = 0, y = 100, w = 20 and h = 10 give the points (10,100), (20,90),
        /// (0,90) and then (10,100) again.
        /// </summary>
        private string BuildTriangle(float myX, float myY, float myWidth, float myHeight, Color fill, Color outline, float penWidth, LineStyle lineStyle)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(128);
            // Fill and outline colours are each emitted only when not transparent.
            if (fill != Color.Transparent)
                result.Append(Color2RGB(fill));
            if (outline != Color.Transparent)
                result.Append(GetColorOperators(outline));
            // The pen width is multiplied by PixelScale here and in the other shape methods.
            result.Append(F(penWidth * PixelScale));
            result.AppendLine(ResourceStrings.StringLookup.Get(154601));
            result.AppendLine(ResourceStrings.StringLookup.Get(154613));
            result.AppendLine(GetLineStyle(lineStyle, penWidth));
            result.Append(F(myX + myWidth / 2));
            result.Append(" ");
            result.Append(F(myY));
            result.Append(ResourceStrings.StringLookup.Get(154620));
            result.Append(F(myX + myWidth));
            result.Append(" ");
            result.Append(F(myY - myHeight));
            result.Append(ResourceStrings.StringLookup.Get(154627));
            result.Append(F(myX));
            result.Append(" ");
            result.Append(F(myY - myHeight));
            result.Append(ResourceStrings.StringLookup.Get(154627));
            result.Append(F(myX + myWidth / 2));
            result.Append(" ");
            result.Append(F(myY));
            // The path returns to the apex with an explicit lineto (" l") rather than relying on a
            // close operator.
            result.AppendLine(" l");
            // The closing string depends only on the fill. The lookup used for a transparent fill
            // is the same one that ends the plain line in BuildLineWithCaps.
            if (fill == Color.Transparent)
                result.AppendLine(ResourceStrings.StringLookup.Get(5720));
            else
                result.AppendLine(ResourceStrings.StringLookup.Get(5363));
            return result.ToString();
        }

        /// <summary>
        /// Draws a diamond whose corners are the midpoints of the bounding box edges, clockwise
        /// from the top centre. For example, x = 0, y = 100, w = 20 and h = 10 give (10,100),
        /// (20,95), (10,90), (0,95) and then (10,100).
        /// </summary>
        private string BuildDiamond(float myX, float myY, float myWidth, float myHeight, Color fill, Color outline, float penWidth, LineStyle lineStyle)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(128);
            if (fill != Color.Transparent)
                result.Append(Color2RGB(fill));
            if (outline != Color.Transparent)
                result.Append(GetColorOperators(outline));
            result.Append(F(penWidth * PixelScale));
            result.AppendLine(ResourceStrings.StringLookup.Get(154601));
            result.AppendLine(ResourceStrings.StringLookup.Get(154613));
            result.AppendLine(GetLineStyle(lineStyle, penWidth));
            result.Append(F(myX + myWidth / 2));
            result.Append(" ");
            result.Append(F(myY));
            result.Append(ResourceStrings.StringLookup.Get(154620));
            result.Append(F(myX + myWidth));
            result.Append(" ");
            result.Append(F(myY - myHeight / 2));
            result.Append(ResourceStrings.StringLookup.Get(154627));
            result.Append(F(myX + myWidth / 2));
            result.Append(" ");
            result.Append(F(myY - myHeight));
            result.Append(ResourceStrings.StringLookup.Get(154627));
            result.Append(F(myX));
            result.Append(" ");
            result.Append(F(myY - myHeight / 2));
            result.Append(ResourceStrings.StringLookup.Get(154627));
            result.Append(F(myX + myWidth / 2));
            result.Append(" ");
            result.Append(F(myY));
            result.AppendLine(" l");
            if (fill == Color.Transparent)
                result.AppendLine(ResourceStrings.StringLookup.Get(5720));
            else
                result.AppendLine(ResourceStrings.StringLookup.Get(5363));
            return result.ToString();
        }

        /// <summary>
        /// Approximates an ellipse with four cubic Bézier segments (" c"). It starts at the
        /// right-edge midpoint and passes through the bottom centre, the left midpoint and the top
        /// centre before returning. Each control-point coordinate is the box's left or top edge
        /// offset by a half size times CurveControlFactorLong or CurveControlFactorShort.
        /// </summary>
        private string BuildEllipse(float myX, float myY, float myWidth, float myHeight, Color fill, Color outline, float penWidth, LineStyle lineStyle)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(128);
            if (fill != Color.Transparent)
                result.Append(Color2RGB(fill));
            if (outline != Color.Transparent)
                result.Append(GetColorOperators(outline));
            result.Append(F(penWidth * PixelScale));
            result.AppendLine(ResourceStrings.StringLookup.Get(154601));
            // Unlike the triangle and diamond, no second lookup string follows the pen width
            // before the line style.
            result.AppendLine(GetLineStyle(lineStyle, penWidth));
            // The half sizes are reused for the end points and for every control point.
            float halfWidth = myWidth / 2;
            float halfHeight = myHeight / 2;
            result.Append(F(myX + myWidth));
            result.Append(" ");
            result.Append(F(myY - halfHeight));
            // The moveto (" m") fixes the start at (x + w, y - h/2), and the last curve ends at
            // the same point to close the outline.
            result.AppendLine(" m");
            result.Append(F(myX + myWidth));
            result.Append(" ");
            result.Append(F(myY - halfHeight * CurveControlFactorLong));
            result.Append(" ");
            result.Append(F(myX + halfWidth * CurveControlFactorLong));
            result.Append(" ");
            result.Append(F(myY - myHeight));
            result.Append(" ");
            result.Append(F(myX + halfWidth));
            result.Append(" ");
            result.Append(F(myY - myHeight));
            // The first segment ends at the bottom centre, (x + w/2, y - h).
            result.AppendLine(" c");
            result.Append(F(myX + halfWidth * CurveControlFactorShort));
            result.Append(" ");
            result.Append(F(myY - myHeight));
            result.Append(" ");
            result.Append(F(myX));
            result.Append(" ");
            result.Append(F(myY - halfHeight * CurveControlFactorLong));
            result.Append(" ");
            result.Append(F(myX));
            result.Append(" ");
            result.Append(F(myY - halfHeight));
            // The second segment ends at the left midpoint.
            result.AppendLine(" c");
            result.Append(F(myX));
            result.Append(" ");
            result.Append(F(myY - halfHeight * CurveControlFactorShort));
            result.Append(" ");
            result.Append(F(myX + halfWidth * CurveControlFactorShort));
            result.Append(" ");
            result.Append(F(myY));
            result.Append(" ");
            result.Append(F(myX + halfWidth));
            result.Append(" ");
            result.Append(F(myY));
            // The third segment ends at the top centre, (x + w/2, y).
            result.AppendLine(" c");
            result.Append(F(myX + halfWidth * CurveControlFactorLong));
            result.Append(" ");
            result.Append(F(myY));
            result.Append(" ");
            result.Append(F(myX + myWidth));
            result.Append(" ");
            result.Append(F(myY - halfHeight * CurveControlFactorShort));
            result.Append(" ");
            result.Append(F(myX + myWidth));
            result.Append(" ");
            result.Append(F(myY - halfHeight));
            result.AppendLine(" c");
            if (fill == Color.Transparent)
                result.AppendLine(ResourceStrings.StringLookup.Get(5720));
            else
                result.AppendLine(ResourceStrings.StringLookup.Get(5363));
            return result.ToString();
        }

        /// <summary>
        /// Strokes a straight line from (x1,y1) to (x2,y2), using the coordinates as given with no
        /// height subtraction, then appends arrowheads for caps whose style is Arrow.
        /// </summary>
        private string BuildLineWithCaps(float x1, float y1, float x2, float y2, System.Drawing.Color brushColor, float penWidth,
            LineStyle penStyle, CapSettings startCap, CapSettings endCap)
        {
            // A zero-width dashed or dotted line yields an empty string and draws nothing, while a
            // zero-width solid line is still emitted.
            if (penWidth == 0.0f && (penStyle == LineStyle.Dash || penStyle == LineStyle.Dot))
                return "";

            System.Text.StringBuilder result = new System.Text.StringBuilder(64);
            result.Append(GetColorOperators(brushColor));
            // The width is written as given, without the PixelScale factor the shape methods
            // apply.
            result.Append(F(penWidth));
            result.AppendLine(ResourceStrings.StringLookup.Get(154601));
            result.AppendLine(ResourceStrings.StringLookup.Get(154606));
            result.AppendLine(GetLineStyle(penStyle, penWidth));
            result.Append(F(x1));
            result.Append(" ");
            result.Append(F(y1));
            result.AppendLine(" m");
            result.Append(F(x2));
            result.Append(" ");
            result.Append(F(y2));
            result.AppendLine(" l");
            result.AppendLine(ResourceStrings.StringLookup.Get(5720));
            // Null caps and styles other than Arrow add nothing. The start cap passes the two
            // points swapped, so BuildArrowHead receives (x2,y2) first and (x1,y1) second.
            if (startCap != null)
                if (startCap.Style == CapStyle.Arrow)
                    result.Append(BuildArrowHead(startCap, penWidth, x2, y2, x1, y1));

            // The end cap passes the points in their own order, with (x2,y2) last.
            if (endCap != null)
                if (endCap.Style == CapStyle.Arrow)
                    result.Append(BuildArrowHead(endCap, penWidth, x1, y1, x2, y2));

            return result.ToString();
        }

        #endregion Private Methods.
    }
}
