namespace FastReport.TorlevikMod
{
  /// <summary>Whether a PDF must be signed: obligatory refuses to keep an unsigned file.</summary>
  public enum SignatureBehaviorEnum
  {
    optional,
    obligatory
  }

  /// <summary>
  /// The signing settings of a PDF export, read by App.Export.Excel.CertificateSelectionForm:
  /// the certificate comes from a file (with its password) or from the user's store.
  /// </summary>
  public class PdfSigning
  {
    public bool CertificateFromStore { get; set; }

    public string CertificateFile { get; set; }

    public string CertificateFilePassword { get; set; }

    /// <summary>Signs from the file without showing the form when file and password are given.</summary>
    public bool HideInterfaceIfFile { get; set; }

    public bool SignatureVisible { get; set; }

    public SignatureBehaviorEnum SignatureBehavior { get; set; }
  }
}
