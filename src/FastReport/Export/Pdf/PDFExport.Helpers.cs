/*
 * Helpers for PDF output: they write object numbers, references and zero-padded offsets, build
 * color and alpha operators, and hold the data for outline nodes, images and annotations. The
 * alpha helpers keep each distinct alpha string in a shared list, and its position in that list
 * becomes the N in a "/gstN gs" operator. AddObjectOffset has to be called while the stream is at
 * the start of the object it numbers.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using FastReport.Utils;
using FastReport.Export;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using FastReport.TorlevikMod;


namespace FastReport.Export.Pdf
{
#pragma warning disable 1591
    public partial class PDFExport : ExportBase
    {
        /// <summary>
        /// Stores the current stream position and returns the list's new count as the object
        /// number, so the first call returns 1 and numbers match their offset's position plus one.
        /// </summary>
        private long AddObjectOffset()
        {
            ObjectOffsets.Add(OutputStream.Position);
            return ObjectOffsets.Count;
        }
       

        /// <summary>
        /// One bookmark in a tree linked through parent, child and sibling references; Top starts
        /// at -1 and ObjectNumber at 0 until they are set.
        /// </summary>
        private class PDFOutlineNode
        {
            public String Title;
            public int PageNumber;
            public float Top;
            public long ObjectNumber;
            public int ChildCount;
            public int Level;

            public PDFOutlineNode PrevSibling, NextSibling, FirstChild, LastChild, Parent;

            public PDFOutlineNode()
            {
                Title = string.Empty;
                Top = -1;
                ObjectNumber = 0;
                Level = 0;
                ChildCount = 0;                
            }
        }

        private class PDFImageObject
        {
            public Stream ImageStream;
            public int Width;
            public int Height;
            public string ImageHash;
            public long ObjectNumber;

            public PDFImageObject(Stream stream, int width, int height)
            {
                this.ImageStream = stream;
                Width = width;
                Height = height;
                // The hash is computed once, here, so comparing images later does not read the
                // streams again.
                ImageHash = ExportUtils.GetStreamHash(stream); 
            }

            /// <summary>
            /// Only the hashes are compared, so the width and height do not count; if either stream
            /// is null the result is false, even when both are null.
            /// </summary>
            public bool IsSameImage(PDFImageObject other)
            {
                if (this.ImageStream != null && other.ImageStream != null)
                    return this.ImageHash == other.ImageHash;                              
                return false;
            }
        }
        #region helper functions

        /// <summary>
        /// The alpha is matched as a formatted string, so alphas that format the same share one
        /// state; the first new alpha gets index 0 and yields "\n/gst0 gs".
        /// </summary>
        string GetFillAlphaOperator(Color color)
        {
            StringBuilder sb = new StringBuilder();

            string alphaString = FloatToString(color.A / 255f);

            int stateIndex = this.FillAlphaStates.IndexOf(alphaString);
            if (stateIndex == -1)
            {
                this.FillAlphaStates.Add(alphaString);
                stateIndex = this.FillAlphaStates.Count - 1;
            }

            sb.Append("\n/gst").Append(stateIndex.ToString()).AppendLine(" gs");
            return sb.ToString();
        }

        /// <summary>
        /// Sets both the stroke alpha state and the stroke color; the RG operator takes the three
        /// components from ToRgbOperator.
        /// </summary>
        string GetColorOperators(Color color)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(GetStrokeAlphaOperator(color))
              .Append(ToRgbOperator(color)).AppendLine(" RG");

            return sb.ToString();
        }

        /// <summary>
        /// Works like GetFillAlphaOperator but keeps its own StrokeAlphaStates list, so its indexes
        /// are counted apart from the fill ones.
        /// </summary>
        string GetStrokeAlphaOperator(Color color)
        {
            StringBuilder sb = new StringBuilder();

            string alphaString = FloatToString(color.A / 255f);

            int stateIndex = this.StrokeAlphaStates.IndexOf(alphaString);
            if (stateIndex == -1)
            {
                this.StrokeAlphaStates.Add(alphaString);
                stateIndex = this.StrokeAlphaStates.Count - 1;
            }

            sb.Append("\n/gst").Append(stateIndex.ToString()).AppendLine(" gs");

            return sb.ToString();
        }

        string ToRgbOperator(Color color)
        {           
            // Black and white are written directly.
            if (color == Color.Black)
                return "0 0 0";
            
            else if (color == Color.White)
                return "1 1 1";
            
            else
            {
                // Each channel is scaled from 0–255 to 0–1 and written with three decimals; Color
                // equality also compares the known-color state, so black or white built from ARGB
                // values comes through here.
                StringBuilder sb = new StringBuilder(32);
     
                sb.Append(FloatToString(color.R / 255f, 3)).Append(" ");
                sb.Append(FloatToString(color.G / 255f, 3)).Append(" ");
                sb.Append(FloatToString(color.B / 255f, 3));

                return sb.ToString();

            }

        }

        /// <summary>
        /// The size is not compared, so two fonts that differ only in size count as the same.
        /// </summary>
        bool IsSameFont(Font font1, Font font2)
        {
            if (font1.Name == font2.Name &&
                font1.Style.Equals(font2.Style))
                return true;
            else
                return false;            
        }

        /// <summary>
        /// Pads the offset with leading zeros to ten digits, so 1234 gives "0000001234".
        /// </summary>
        string FormatOffset(long offset)
        {
            string str = offset.ToString();
            return new string('0', 10 - str.Length) + str;
        }

        /// <summary>
        /// The generation number is always 0, e.g. 5 gives "5 0 obj".
        /// </summary>
        string FormatObjectId(long refObject)
        {
            StringBuilder sb = new StringBuilder(10);
            sb.Append(refObject.ToString()).Append(" 0 obj");
            return sb.ToString();
        }

        /// <summary>
        /// Builds an indirect reference with generation 0, so 5 gives "5 0 R", which points at the
        /// object FormatObjectId opened as "5 0 obj".
        /// </summary>
        string FormatReference(long refObject)
        {
            StringBuilder sb = new StringBuilder(8);         
            sb.Append(refObject.ToString()).Append(" 0 R");
            return sb.ToString();
        }

        #endregion helper functions
    }

    /// <summary>
    /// Holds one annotation: its object number, its rectangle as a string, its description, and the
    /// page index and top position it belongs to.
    /// </summary>
    internal class PDFExportAnnotation
    {
        public long ObjectNumber;
        public string Rect;
        public string Description;
        public int PageIndex;
        public int Top;               
    }
#pragma warning restore 1591    
}
