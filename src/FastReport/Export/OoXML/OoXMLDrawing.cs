/*
 * Builds the drawing part of an Excel workbook package: each picture cell is saved as a PNG under
 * the temp folder, and matching anchor XML and relationship entries are collected in two string
 * builders. Reset opens both documents, AddCell appends one picture to each, and SaveDrawingParts
 * closes them and writes them out, so the calls must come in that order. The picture counter
 * numbers both the image files and the relationship ids.
 */
using System.IO;
using System.Text;

namespace FastReport.Export.OoXML
{
	internal class OoXMLDrawing : OoXMLBase
	{
		/// <summary>
		/// Counts pictures added since construction. Reset does not clear it, so image file names
		/// keep rising across calls.
		/// </summary>
		private int pictureCount;

		/// <summary>
		/// Anchor XML for the drawing file, written by SaveDrawingParts.
		/// </summary>
		private StringBuilder drawingData;

		/// <summary>
		/// Relationship entries that link each anchor's embed id to its image file.
		/// </summary>
		private StringBuilder relationsData;

		private Excel2007Export export;

		public int PicturesCount
		{
			get => pictureCount;
		}

		public override string ContentType => "<Default Extension=\"png\" ContentType=\"image/png\"/><Override PartName=\"/xl/drawings/drawing1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.drawing+xml\"/>";

		public override string RelationType => "application/vnd.openxmlformats-officedocument.drawing+xml";

		public override string PartName => "Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing\"/>";

		public OoXMLDrawing(Excel2007Export export)
		{
			this.export = export;
			pictureCount = 0;
			drawingData = new StringBuilder();
			relationsData = new StringBuilder();
		}

		private void ExportBorder(ExportIEMStyle style)
		{
			// A border is drawn only when all four lines are set. Its width, colour and dash come
			// from the left line alone.
			if (style.Border.Lines == BorderLines.All)
			{
                drawingData.AppendFormat("<a:ln w=\"{0}\"><a:solidFill><a:srgbClr val=\"", style.Border.LeftLine.Width);
                // Each colour channel becomes two lowercase hex digits, so red 255, green 0, blue
                // 128 gives "ff0080".
                drawingData.AppendFormat("{0:x2}{1:x2}{2:x2}", style.Border.LeftLine.Color.R, style.Border.LeftLine.Color.G, style.Border.LeftLine.Color.B);
                drawingData.Append("\" /></a:solidFill>");
                drawingData.Append(GetLineDash(style.Border.LeftLine.Style));
                drawingData.Append("</a:ln>");
			}
		}

		public void AddCell(ExportIEMObject obj, int column, int row, int width, int height)
		{
			// The counter is raised before use, so numbering starts at 1.
			pictureCount++;
            string imageName = "image" + pictureCount.ToString() + ".png";
			using (FileStream fileStream = new FileStream(export.TempFolder + "/xl/media/image" + pictureCount.ToString() + ".png", FileMode.Create))
			{
				fileStream.Write(obj.PictureStream.ToArray(), 0, (int)obj.PictureStream.Length);
			}
			// The id is "rId" plus the image file name, for example "rIdimage1.png". The blip's
			// r:embed below must use the same string.
			relationsData.Append("<Relationship Id=\"rId" + imageName + "\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"../media/image" + pictureCount.ToString() + ".png\"/>");
			// The anchor runs from the top-left of cell (column, row) to the top-left of cell
			// (column + width, row + height), with zero offsets. For example, column 2 and width 3
			// span columns 2 to 5.
			drawingData.Append("<xdr:twoCellAnchor editAs=\"absolute\">");
			drawingData.Append("<xdr:from>");
			drawingData.Append("<xdr:col>" + column + "</xdr:col>");
			drawingData.Append("<xdr:colOff>" + 0 + "</xdr:colOff>");
			drawingData.Append("<xdr:row>" + row + "</xdr:row>");
			drawingData.Append("<xdr:rowOff>" + 0 + "</xdr:rowOff>");
			drawingData.Append("</xdr:from>");
			drawingData.Append("<xdr:to>");
			drawingData.Append("<xdr:col>" + (column + width) + "</xdr:col>");
			drawingData.Append("<xdr:colOff>" + 0 + "</xdr:colOff>");
			drawingData.Append("<xdr:row>" + (row + height) + "</xdr:row>");
			drawingData.Append("<xdr:rowOff>" + 0 + "</xdr:rowOff>");
			drawingData.Append("</xdr:to>");
			drawingData.Append("<xdr:pic>");
			drawingData.Append("<xdr:nvPicPr>");
			drawingData.Append("<xdr:cNvPr id=\"" + pictureCount.ToString() + "\" name=\"" + obj.Hash + "\" descr=\"Picture " + pictureCount.ToString() + "\" />");
			drawingData.Append("<xdr:cNvPicPr />");
			drawingData.Append("</xdr:nvPicPr>");
			drawingData.Append("<xdr:blipFill>");
			drawingData.Append("<a:blip xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" r:embed=\"rId" + imageName + "\" cstate=\"print\" />");
			drawingData.Append("<a:stretch><a:fillRect /></a:stretch>");
			drawingData.Append("</xdr:blipFill>");
			drawingData.Append("<xdr:spPr><a:xfrm><a:off x=\"0\" y=\"0\" /><a:ext cx=\"0\" cy=\"0\" /></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst /></a:prstGeom>");
			ExportBorder(obj.Style);
			drawingData.Append("</xdr:spPr>");
			drawingData.Append("</xdr:pic>");
			drawingData.Append("<xdr:clientData /></xdr:twoCellAnchor>");
		}

		public void Reset()
		{
			// New builders drop anything left from the previous drawing before the XML declaration
			// and root elements are written again.
			drawingData = new StringBuilder();
			relationsData = new StringBuilder();
			drawingData.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
			drawingData.Append("<xdr:wsDr xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\">");
			relationsData.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
			relationsData.Append("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
		}

		public void SaveDrawingParts(string fileName)
		{
			// Closing tags are added only here, so this should run once after the last AddCell for
			// a drawing.
			drawingData.Append("</xdr:wsDr>");
			relationsData.Append("</Relationships>");
			// Files are written only if at least one picture has been added since construction.
			if (pictureCount != 0)
			{
				Directory.CreateDirectory(export.TempFolder + "/xl/drawings/_rels");
				Directory.CreateDirectory(export.TempFolder + "/xl/media");
				Directory.CreateDirectory(export.TempFolder + "/xl/drawings");
				// fileName is a suffix: "1" gives drawing1.xml and drawing1.xml.rels.
				using (FileStream stream = new FileStream(export.TempFolder + "/xl/drawings/_rels/drawing" + fileName + ".xml.rels", FileMode.Create))
				{
					using (StreamWriter streamWriter = new StreamWriter(stream))
					{
						streamWriter.WriteLine(relationsData);
					}
				}
				using (FileStream stream = new FileStream(export.TempFolder + "/xl/drawings/drawing" + fileName + ".xml", FileMode.Create))
				{
					using (StreamWriter streamWriter = new StreamWriter(stream))
					{
						streamWriter.WriteLine(drawingData);
					}
				}
			}
		}
	}
}
