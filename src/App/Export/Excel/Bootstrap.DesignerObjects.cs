/*
 * Implements the designer part of Bootstrap's start-up registration, which Initialize calls once,
 * right after RegisterReportObjects. It puts the report page at the root and a Bands category
 * under it holding the thirteen band types. It then adds six report objects directly under the
 * page and, last, five exports under Export. Each entry pairs a type with a parent path, an image
 * index and a text key.
 */
using BIFF8;
using FastReport;
using FastReport.Export.OoXML;
using FastReport.Export.Pdf;
using FastReport.Utils;

namespace App.Export.Excel
{
  internal static partial class Bootstrap
  {
    // The designer's insert menu lists what is registered under the page kind it designs; bands go in a sub-menu.
    static partial void RegisterDesignerObjects()
    {
      // Registered with the same arguments as the ReportPage entry in RegisterReportObjects, which
      // runs before this, so both files name one page node with the same image and text.
      RegisteredObjects.Add(typeof(ReportPage), "", 135, "Objects,ReportPage");
      // This is the parent path of every band below; its image index 156 is also the one
      // PageHeaderBand uses.
      RegisteredObjects.AddCategory("ReportPage,Bands", 156, "Objects,Bands");
      RegisteredObjects.Add(typeof(ReportTitleBand), "ReportPage,Bands", 154, "Bands,ReportTitle");
      RegisteredObjects.Add(typeof(ReportSummaryBand), "ReportPage,Bands", 155, "Bands,ReportSummary");
      RegisteredObjects.Add(typeof(PageHeaderBand), "ReportPage,Bands", 156, "Bands,PageHeaderFooter,PageHeader");
      RegisteredObjects.Add(typeof(PageFooterBand), "ReportPage,Bands", 157, "Bands,PageHeaderFooter,PageFooter");
      RegisteredObjects.Add(typeof(ColumnHeaderBand), "ReportPage,Bands", 158, "Bands,ColumnHeaderFooter,ColumnHeader");
      RegisteredObjects.Add(typeof(ColumnFooterBand), "ReportPage,Bands", 159, "Bands,ColumnHeaderFooter,ColumnFooter");
      RegisteredObjects.Add(typeof(DataHeaderBand), "ReportPage,Bands", 160, "Bands,Data,DataHeader");
      RegisteredObjects.Add(typeof(DataBand), "ReportPage,Bands", 161, "Bands,Data");
      RegisteredObjects.Add(typeof(DataFooterBand), "ReportPage,Bands", 162, "Bands,Data,DataFooter");
      RegisteredObjects.Add(typeof(GroupHeaderBand), "ReportPage,Bands", 163, "Bands,Group,GroupHeader");
      RegisteredObjects.Add(typeof(GroupFooterBand), "ReportPage,Bands", 164, "Bands,Group,GroupFooter");
      RegisteredObjects.Add(typeof(ChildBand), "ReportPage,Bands", 165, "Bands,Child");
      RegisteredObjects.Add(typeof(OverlayBand), "ReportPage,Bands", 166, "Bands,Other,Overlay");
      // These objects are registered straight under ReportPage rather than under ReportPage,Bands,
      // so they sit beside the Bands sub-menu.
      RegisteredObjects.Add(typeof(TextObject), "ReportPage", 102, "Objects,Text");
      RegisteredObjects.Add(typeof(PictureObject), "ReportPage", 103, "Objects,Picture");
      RegisteredObjects.Add(typeof(ShapeObject), "ReportPage", 108, "Objects,Shapes,Rectangle");
      RegisteredObjects.Add(typeof(LineObject), "ReportPage", 105, "Objects,Shapes,Line");
      RegisteredObjects.Add(typeof(CheckBoxObject), "ReportPage", 124, "Objects,CheckBox");
      RegisteredObjects.Add(typeof(RichObject), "ReportPage", 126, "Objects,RichText");
      // The exports, which the Dropbox form offers as file formats.
      RegisteredObjects.Add(typeof(PDFExport), "Export", -1);
      // Like PDFExport above, each export passes -1 as its image index and no text key, unlike
      // every entry registered before them.
      RegisteredObjects.Add(typeof(Excel2007Export), "Export", -1);
      RegisteredObjects.Add(typeof(PowerPoint2007Export), "Export", -1);
      RegisteredObjects.Add(typeof(XPSExport), "Export", -1);
      RegisteredObjects.Add(typeof(Excel2003Document), "Export", -1);
    }
  }
}
