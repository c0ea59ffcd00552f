// Stand-in for the outside PDF signing library's PDF part (namespaces SBPDF, SBPDFSecurity), written from the calls
// of App.Export.Excel.CertificateSelectionForm. Close(true) appends an incremental update to the PDF: a signature
// dictionary (/ByteRange, /Contents = a detached PKCS#7 signature made by Mono's SignedCms over the byte ranges), its
// field/widget, and the catalog (with /AcroForm) and first page (with /Annots) rewritten. Plain PDFs only: objects in
// object streams and cross-reference streams are not read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using SBPDFSecurity;

namespace SBPDF
{
  public static class __Global
  {
    public static void Initialize()
    {
    }
  }

  /// <summary>A signature to add: its handler (certificate, type), time, reason and visibility.</summary>
  public class TElPDFSignature
  {
    public TElPDFPublicKeySecurityHandler Handler { get; set; }
    public DateTime SigningTime { get; set; }
    public string Reason { get; set; } = "";
    public bool Invisible { get; set; } = true;
  }

  public class TElPDFDocument
  {
    // Room for the signature: 8 KB of DER, written as hex.
    private const int ContentsSize = 8192;

    private Stream stream;
    private byte[] data;
    private string text;
    private readonly List<TElPDFSignature> signatures = new List<TElPDFSignature>();

    public bool OwnActivatedSecurityHandlers { get; set; }

    /// <summary>True when the document's trailer names an encryption dictionary.</summary>
    public bool Encrypted { get; private set; }

    public void Open(Stream stream)
    {
      this.stream = stream;
      MemoryStream memory = new MemoryStream();
      stream.Position = 0;
      stream.CopyTo(memory);
      data = memory.ToArray();
      text = Latin1(data);
      if (!text.StartsWith("%PDF-"))
        throw new InvalidDataException("Not a PDF file");
      Encrypted = Trailer().Contains("/Encrypt");
    }

    public int AddSignature()
    {
      signatures.Add(new TElPDFSignature());
      return signatures.Count - 1;
    }

    public TElPDFSignature get_Signatures(int index)
    {
      return signatures[index];
    }

    /// <summary>With save, writes the added signatures into the stream; then lets the stream go.</summary>
    public void Close(bool save)
    {
      if (save)
      {
        foreach (TElPDFSignature signature in signatures)
          Sign(signature);
        stream.Position = 0;
        stream.SetLength(0);
        stream.Write(data, 0, data.Length);
        stream.Flush();
      }
      stream = null;
    }

    private void Sign(TElPDFSignature signature)
    {
      X509Certificate2 certificate = signature.Handler.CertStorage.get_Certificates(0).Certificate;
      if (!certificate.HasPrivateKey)
        throw new CryptographicException("The certificate has no private key");

      string trailer = Trailer();
      int size = int.Parse(Match(trailer, @"/Size\s+(\d+)"));
      int root = int.Parse(Match(trailer, @"/Root\s+(\d+)\s+\d+\s+R"));
      long prev = long.Parse(Match(text.Substring(text.LastIndexOf("startxref")), @"startxref\s+(\d+)"));
      int page = FirstPage(Dictionary(ObjectBody(root), "/Pages"));
      int sigObject = size, fieldObject = size + 1, apObject = size + 2;
      string commonName = certificate.GetNameInfo(X509NameType.SimpleName, false);

      Dictionary<int, string> objects = new Dictionary<int, string>();
      objects[sigObject] = "<< /Type /Sig /Filter /Adobe.PPKLite /SubFilter /adbe.pkcs7.detached" +
        " /M " + PdfString("D:" + signature.SigningTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "Z") +
        " /Reason " + PdfString(signature.Reason ?? "") +
        " /Prop_Build << /App << /Name /" + Regex.Replace(signature.Handler.CustomName ?? "", "[^A-Za-z0-9.]", "") + " >> >>" +
        " /ByteRange [0 ********** ********** **********] /Contents <" + new string('0', ContentsSize * 2) + "> >>";
      string rect = signature.Invisible ? "[0 0 0 0]" : "[20 20 260 60]";
      objects[fieldObject] = "<< /Type /Annot /Subtype /Widget /FT /Sig /T (Signature" + sigObject + ") /F 132 /Rect " + rect +
        " /V " + sigObject + " 0 R /P " + page + " 0 R" + (signature.Invisible ? "" : " /AP << /N " + apObject + " 0 R >>") + " >>";
      if (!signature.Invisible)
      {
        string content = "0 0 0 RG 0.5 0.5 239 39 re S BT /Helv 10 Tf 6 16 Td " + PdfString("Signed by " + commonName) + " Tj ET";
        objects[apObject] = "<< /Type /XObject /Subtype /Form /BBox [0 0 240 40] /Resources << /Font << /Helv << /Type /Font" +
          " /Subtype /Type1 /BaseFont /Helvetica >> >> >> /Length " + content.Length + " >>\nstream\n" + content + "\nendstream";
      }
      objects[root] = AddToDictionary(ObjectBody(root), "/AcroForm << /Fields [" + fieldObject + " 0 R] /SigFlags 3 >>");
      string pageBody = ObjectBody(page);
      Match annots = Regex.Match(pageBody, @"/Annots\s*\[");
      objects[page] = annots.Success ? pageBody.Insert(annots.Index + annots.Length, fieldObject + " 0 R ")
        : AddToDictionary(pageBody, "/Annots [" + fieldObject + " 0 R]");

      // The update: the objects, their cross-reference section and a trailer pointing back at the previous one.
      StringBuilder update = new StringBuilder("\n");
      List<int> numbers = new List<int>(objects.Keys);
      numbers.Sort();
      Dictionary<int, long> offsets = new Dictionary<int, long>();
      foreach (int number in numbers)
      {
        offsets[number] = data.Length + update.Length;
        update.Append(number).Append(" 0 obj\n").Append(objects[number]).Append("\nendobj\n");
      }
      long xref = data.Length + update.Length;
      update.Append("xref\n");
      foreach (int number in numbers)
        update.Append(number).Append(" 1\n").Append(offsets[number].ToString("D10")).Append(" 00000 n \n");
      int newSize = Math.Max(size, numbers[numbers.Count - 1] + 1);
      update.Append("trailer\n<< /Size ").Append(newSize).Append(" /Root ").Append(root).Append(" 0 R /Prev ").Append(prev);
      string id = Regex.Match(trailer, @"/ID\s*\[[^\]]*\]").Value;
      if (id != "")
        update.Append(" ").Append(id);
      string info = Regex.Match(trailer, @"/Info\s+\d+\s+\d+\s+R").Value;
      if (info != "")
        update.Append(" ").Append(info);
      update.Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");

      string file = text + update.ToString();
      int contents = file.IndexOf("/Contents <", (int)offsets[sigObject]) + "/Contents ".Length;
      int afterContents = contents + ContentsSize * 2 + 2;
      string byteRange = "0 " + contents + " " + afterContents + " " + (file.Length - afterContents);
      int rangeStart = file.IndexOf("0 ********** ********** **********", (int)offsets[sigObject]);
      file = file.Substring(0, rangeStart) + byteRange.PadRight(34) + file.Substring(rangeStart + 34);

      // The signature covers the file but the <...> of /Contents.
      byte[] bytes = ExportBytes(file);
      byte[] signed = new byte[bytes.Length - (afterContents - contents)];
      Array.Copy(bytes, 0, signed, 0, contents);
      Array.Copy(bytes, afterContents, signed, contents, bytes.Length - afterContents);
      SignedCms cms = new SignedCms(new ContentInfo(signed), true);
      CmsSigner signer = new CmsSigner(certificate);
      // Here pstX509RSASHA1 only switches the digest to SHA-1 (that OID). The signature is still
      // written as a detached PKCS#7 with /SubFilter /adbe.pkcs7.detached. It is not the
      // adbe.x509.rsa_sha1 form, which the PDF standard defines as a raw RSA signature with the
      // certificate in /Cert.
      if (signature.Handler.SignatureType == TSBPDFPublicKeySignatureType.pstX509RSASHA1)
        signer.DigestAlgorithm = new Oid("1.3.14.3.2.26");
      signer.SignedAttributes.Add(new Pkcs9SigningTime(signature.SigningTime));
      cms.ComputeSignature(signer, true);
      byte[] der = cms.Encode();
      if (der.Length > ContentsSize)
        throw new CryptographicException("The signature does not fit its place");
      StringBuilder hex = new StringBuilder(ContentsSize * 2);
      foreach (byte b in der)
        hex.Append(b.ToString("X2"));
      byte[] hexBytes = Encoding.ASCII.GetBytes(hex.ToString());
      Array.Copy(hexBytes, 0, bytes, contents + 1, hexBytes.Length);

      data = bytes;
      text = file.Substring(0, contents + 1) + hex.ToString() + file.Substring(contents + 1 + hex.Length);
    }

    /// <summary>The last trailer dictionary of the file.</summary>
    private string Trailer()
    {
      int index = text.LastIndexOf("trailer");
      if (index < 0)
        throw new InvalidDataException("No trailer (cross-reference streams are not read)");
      return text.Substring(index);
    }

    /// <summary>The text between "n 0 obj" and "endobj" of the last definition of object n.</summary>
    private string ObjectBody(int number)
    {
      MatchCollection matches = Regex.Matches(text, @"(?<![0-9])" + number + @"\s+0\s+obj\b");
      if (matches.Count == 0)
        throw new InvalidDataException("Object " + number + " not found");
      Match last = matches[matches.Count - 1];
      int start = last.Index + last.Length;
      return text.Substring(start, text.IndexOf("endobj", start) - start).Trim();
    }

    /// <summary>The object number a dictionary entry refers to ("/Key n 0 R").</summary>
    private static int Dictionary(string body, string key)
    {
      return int.Parse(Match(body, Regex.Escape(key) + @"\s+(\d+)\s+\d+\s+R"));
    }

    private int FirstPage(int node)
    {
      string body = ObjectBody(node);
      if (!Regex.IsMatch(body, @"/Type\s*/Pages"))
        return node;
      return FirstPage(int.Parse(Match(body, @"/Kids\s*\[\s*(\d+)\s+\d+\s+R")));
    }

    private static string AddToDictionary(string body, string entry)
    {
      int end = body.LastIndexOf(">>");
      return body.Substring(0, end) + " " + entry + " " + body.Substring(end);
    }

    private static string Match(string text, string pattern)
    {
      Match match = Regex.Match(text, pattern);
      if (!match.Success)
        throw new InvalidDataException("Not found in the PDF: " + pattern);
      return match.Groups[1].Value;
    }

    private static string PdfString(string value)
    {
      return "(" + value.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ")";
    }

    private static string Latin1(byte[] bytes)
    {
      char[] chars = new char[bytes.Length];
      for (int i = 0; i < bytes.Length; i++)
        chars[i] = (char)bytes[i];
      return new string(chars);
    }

    private static byte[] ExportBytes(string value)
    {
      byte[] bytes = new byte[value.Length];
      for (int i = 0; i < value.Length; i++)
        bytes[i] = (byte)value[i];
      return bytes;
    }
  }
}

namespace SBPDFSecurity
{
  using SBCustomCertStorage;

  public static class __Global
  {
    public static void Initialize()
    {
    }
  }

  /// <summary>The kind of signature: pstX509RSASHA1 signs with RSA over a SHA-1 digest.</summary>
  public enum TSBPDFPublicKeySignatureType
  {
    pstX509RSASHA1
  }

  /// <summary>Signs with the first certificate of its storage; CustomName is written as the signing application's name.</summary>
  public class TElPDFPublicKeySecurityHandler
  {
    public TElMemoryCertStorage CertStorage { get; set; }
    public TSBPDFPublicKeySignatureType SignatureType { get; set; }
    public string CustomName { get; set; } = "";
  }
}
