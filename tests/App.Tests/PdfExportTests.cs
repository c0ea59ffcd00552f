/*
 * Exports a two-page report with PDFExport and checks the PDF as a string for page text, RC4
 * encryption with a user password, escaping of URL links, and the signing form's refusal. Export
 * turns compression off so that content streams keep plain operators such as (text) Tj. The
 * encryption test reaches PDFExport's private BuildEncryptionDictionary and EncryptionKey through
 * reflection and rebuilds an object key itself, so it breaks if those private members are renamed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Export.Excel;
using FastReport;
using FastReport.Export;
using FastReport.Export.Pdf;
using TorlevikApi;
using TorlevikUi;
using Xunit;

namespace App.Tests
{
    // E1 (PDF export, RC4 encryption) and E2 (signing through CertificateSelectionForm).
    public class PdfExportTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Each page gets a title band with one text. When a URL is given, every text gets a URL
        /// hyperlink, so the link appears once per page.
        /// </summary>
        private static Report TwoPageReport(string url = null)
        {
            Report report = new Report();
            for (int i = 1; i <= 2; i++)
            {
                ReportPage page = new ReportPage { Name = "Page" + i };
                report.Pages.Add(page);
                ReportTitleBand band = new ReportTitleBand { Name = "Title" + i, Height = 40 };
                band.Parent = page;
                TextObject text = new TextObject { Name = "Text" + i, Width = 300, Height = 20, Text = "Sales page " + i };
                text.Parent = band;
                if (url != null)
                    text.Hyperlink = new Hyperlink { Kind = HyperlinkKind.URL, Value = url };
            }
            report.Prepare();
            return report;
        }

        private static string Export(PDFExport export, string url = null)
        {
            export.Compressed = false;
            using (MemoryStream stream = new MemoryStream())
            {
                export.Export(TwoPageReport(url), stream);
                return ExportUtils.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void ExportWritesEachPreparedPageWithItsText()
        {
            string pdf = Export(new PDFExport());
            Assert.StartsWith("%PDF-", pdf);
            // With compression off and two pages, exactly two streams are expected, one for each
            // page's content.
            Assert.Equal(2, Regex.Matches(pdf, "endstream").Count);
            Assert.Contains("(Sales page 1) Tj", pdf);
            Assert.Contains("(Sales page 2) Tj", pdf);
        }

        [Fact]
        public void UserPasswordEncryptsPagesWithRc4()
        {
            PDFExport export = new PDFExport { UserPassword = "secret" };
            string pdf = Export(export);
            Assert.DoesNotContain("Sales page", pdf);
            // The private method is called after the export, so it must build exactly the
            // dictionary text that was written into the file.
            Assert.Contains((string)typeof(PDFExport).GetMethod("BuildEncryptionDictionary", Private).Invoke(export, null), pdf);

            // The first page's content (object 2) decrypts with the object key made from the document key.
            Match stream = Regex.Match(pdf, "2 0 obj\n<< /Length (\\d+) >>\nstream\n");
            byte[] data = ExportUtils.GetBytes(pdf.Substring(stream.Index + stream.Length, int.Parse(stream.Groups[1].Value)));
            // This is the PDF RC4 object key: the 16-byte document key, 3 bytes of object number
            // low byte first (2, 0, 0) and 2 bytes of generation (0, 0). That makes 21 bytes,
            // hashed with MD5. The key length is min(16 + 5, 16) = 16, so the whole hash is used.
            byte[] key = new byte[21];
            Array.Copy((byte[])typeof(PDFExport).GetField("EncryptionKey", Private).GetValue(export), key, 16);
            key[16] = 2;
            RC4 rc4 = new RC4();
            rc4.SetKey(MD5.Create().ComputeHash(key));
            Assert.Contains("(Sales page 1) Tj", ExportUtils.GetString(rc4.Transform(data)));
        }

        [Fact]
        public void UrlLinkIsAnEscapedStringThatIsEncryptedWithTheDocument()
        {
            // The parentheses and the backslash in the URL have to be escaped inside a PDF literal
            // string: ( becomes \(, ) becomes \) and \ becomes \\. The expected count of two is
            // one link per page.
            const string url = "http://example.com/q?a=(1)\\b";
            string pdf = Export(new PDFExport(), url);
            Assert.Equal(2, Regex.Matches(pdf, Regex.Escape("http://example.com/q?a=\\(1\\)\\\\b")).Count);
            // With a user password the link string is encrypted like the page content, so the host
            // name must not appear in clear text.
            Assert.DoesNotContain("example.com", Export(new PDFExport { UserPassword = "secret" }, url));
        }

        [Fact]
        public void ShowForSigningRefusesWithoutTheSigningOption()
        {
            // GetTempFileName creates an empty file, which finally deletes whether or not the call
            // throws.
            string pdf = Path.GetTempFileName();
            try
            {
                Assert.False(CertificateSelectionForm.ShowForSigning(pdf, null));
            }
            finally
            {
                File.Delete(pdf);
            }
        }
    }
}
