using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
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

        private static Report TwoPageReport()
        {
            Report report = new Report();
            for (int i = 1; i <= 2; i++)
            {
                ReportPage page = new ReportPage { Name = "Page" + i };
                report.Pages.Add(page);
                ReportTitleBand band = new ReportTitleBand { Name = "Title" + i, Height = 40 };
                band.Parent = page;
                new TextObject { Name = "Text" + i, Width = 300, Height = 20, Text = "Sales page " + i }.Parent = band;
            }
            report.Prepare();
            return report;
        }

        private static string Export(PDFExport export)
        {
            export.Compressed = false;
            using (MemoryStream stream = new MemoryStream())
            {
                export.Export(TwoPageReport(), stream);
                return ExportUtils.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void ExportWritesEachPreparedPageWithItsText()
        {
            string pdf = Export(new PDFExport());
            Assert.StartsWith("%PDF-", pdf);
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
            Assert.Contains((string)typeof(PDFExport).GetMethod("BuildEncryptionDictionary", Private).Invoke(export, null), pdf);

            // The first page's content (object 2) decrypts with the object key made from the document key.
            Match stream = Regex.Match(pdf, "2 0 obj\n<< /Length (\\d+) >>\nstream\n");
            byte[] data = ExportUtils.GetBytes(pdf.Substring(stream.Index + stream.Length, int.Parse(stream.Groups[1].Value)));
            byte[] key = new byte[21];
            Array.Copy((byte[])typeof(PDFExport).GetField("EncryptionKey", Private).GetValue(export), key, 16);
            key[16] = 2;
            RC4 rc4 = new RC4();
            rc4.SetKey(MD5.Create().ComputeHash(key));
            Assert.Contains("(Sales page 1) Tj", ExportUtils.GetString(rc4.Transform(data)));
        }

        [Fact]
        public void ShowForSigningRefusesWithoutTheSigningOption()
        {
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

        private static void Run(string arguments, string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static byte[] MinimalPdf()
        {
            string[] objects = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>" };
            StringBuilder sb = new StringBuilder("%PDF-1.4\n");
            StringBuilder xref = new StringBuilder("xref\n0 4\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.Append(sb.Length.ToString("D10")).Append(" 00000 n \n");
                sb.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int start = sb.Length;
            sb.Append(xref).Append("trailer\n<< /Size 4 /Root 1 0 R >>\nstartxref\n").Append(start).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        [Fact]
        public void OkSignsThePdfWithADetachedSignatureOverItsByteRanges()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            bool isWeb = Api.IsWeb;
            try
            {
                // A test certificate made now (an upper-case password: the form's box upper-cases what is typed).
                Run("req -x509 -newkey rsa:2048 -keyout k.pem -out c.pem -days 2 -nodes -subj /CN=Tester", folder);
                Run("pkcs12 -export -inkey k.pem -in c.pem -out t.pfx -passout pass:PW -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1", folder);
                string pdf = Path.Combine(folder, "a.pdf");
                File.WriteAllBytes(pdf, MinimalPdf());

                Api.IsWeb = true;
                using (CertificateSelectionForm form = new CertificateSelectionForm(pdf, null))
                {
                    ((TextBox)typeof(CertificateSelectionForm).GetField("certificateFileTextBox", Private).GetValue(form)).Text = Path.Combine(folder, "t.pfx");
                    ((TextBox)typeof(CertificateSelectionForm).GetField("passwordTextBox", Private).GetValue(form)).Text = "PW";
                    typeof(CertificateSelectionForm).GetMethod("OkButton_Click", Private).Invoke(form, new object[] { null, null });
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                byte[] signed = File.ReadAllBytes(pdf);
                string text = ExportUtils.GetString(signed);
                Match range = Regex.Match(text, @"/ByteRange \[0 (\d+) (\d+) (\d+)");
                int gap = int.Parse(range.Groups[1].Value), rest = int.Parse(range.Groups[2].Value);
                Assert.Equal(signed.Length, rest + int.Parse(range.Groups[3].Value));
                byte[] covered = signed.Take(gap).Concat(signed.Skip(rest)).ToArray();
                byte[] contents = Enumerable.Range(0, (rest - gap - 2) / 2).Select(i => Convert.ToByte(text.Substring(gap + 1 + i * 2, 2), 16)).ToArray();
                byte[] der = contents.Take(4 + (contents[2] << 8 | contents[3])).ToArray();

                SignedCms cms = new SignedCms(new ContentInfo(covered), true);
                cms.Decode(der);
                cms.CheckSignature(true);
                Assert.Contains("Tester", cms.SignerInfos[0].Certificate.Subject);
                covered[10] ^= 1;
                SignedCms tampered = new SignedCms(new ContentInfo(covered), true);
                tampered.Decode(der);
                Assert.ThrowsAny<CryptographicException>(() => tampered.CheckSignature(true));
            }
            finally
            {
                Api.IsWeb = isWeb;
                Directory.Delete(folder, true);
            }
        }
    }
}
