// Stand-in for the outside PDF signing library's certificate part (namespaces SBUtils, SBX509, SBCustomCertStorage,
// SBWinCertStorage), written from the calls of App.Export.Excel.CertificateSelectionForm. Certificates are Mono's
// X509Certificate2; the system stores are X509Store (CurrentUser).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SBUtils
{
  public static class __Global
  {
    /// <summary>The stand-in needs no licence key; the key is only kept.</summary>
    public static void SetLicenseKey(string key)
    {
      LicenseKey = key;
    }

    internal static string LicenseKey;
  }
}

namespace SBX509
{
  /// <summary>The parts of a distinguished name the callers read.</summary>
  public struct TName
  {
    public string CommonName;
    public string Organization;

    internal static TName From(X500DistinguishedName name)
    {
      TName result = new TName();
      result.CommonName = "";
      result.Organization = "";
      foreach (string line in name.Decode(X500DistinguishedNameFlags.UseNewLines).Split('\n'))
      {
        string part = line.Trim();
        if (part.StartsWith("CN="))
          result.CommonName = part.Substring(3);
        else if (part.StartsWith("O="))
          result.Organization = part.Substring(2);
      }
      return result;
    }
  }

  public class TElX509Certificate
  {
    /// <summary>The certificate (with its private key when loaded from PKCS#12 or a store).</summary>
    public X509Certificate2 Certificate { get; internal set; }

    public TElX509Certificate()
    {
    }

    internal TElX509Certificate(X509Certificate2 certificate)
    {
      Certificate = certificate;
    }

    public TName SubjectName
    {
      get { return TName.From(Certificate.SubjectName); }
    }

    public TName IssuerName
    {
      get { return TName.From(Certificate.IssuerName); }
    }

    /// <summary>1 a DER certificate, 2 PEM, 3 PKCS#12 (PFX), 0 neither.</summary>
    public static int DetectCertFileFormat(Stream stream)
    {
      byte[] data = ReadAll(stream);
      if (data.Length < 8)
        return 0;
      if (Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 64)).Contains("-----BEGIN"))
        return 2;
      if (data[0] != 0x30)
        return 0;
      // A PKCS#12 file is a SEQUENCE whose first element is the INTEGER 3 (its version).
      int i = 1;
      i += (data[i] & 0x80) != 0 ? 1 + (data[i] & 0x7F) : 1;
      if (i + 2 < data.Length && data[i] == 0x02 && data[i + 1] == 0x01 && data[i + 2] == 0x03)
        return 3;
      return 1;
    }

    public void LoadFromStream(Stream stream, int count)
    {
      Certificate = new X509Certificate2(ReadAll(stream));
    }

    /// <summary>Reads the first CERTIFICATE block of a PEM file (a PEM key is not read: such a certificate cannot sign).</summary>
    public void LoadFromStreamPEM(Stream stream, string password, int count)
    {
      string text = Encoding.ASCII.GetString(ReadAll(stream));
      const string begin = "-----BEGIN CERTIFICATE-----", end = "-----END CERTIFICATE-----";
      int start = text.IndexOf(begin);
      int stop = text.IndexOf(end);
      if (start < 0 || stop < start)
        throw new InvalidDataException("No certificate in the PEM file");
      start += begin.Length;
      Certificate = new X509Certificate2(Convert.FromBase64String(text.Substring(start, stop - start)));
    }

    public void LoadFromStreamPFX(Stream stream, string password, int count)
    {
      Certificate = new X509Certificate2(ReadAll(stream), password, X509KeyStorageFlags.Exportable);
    }

    private static byte[] ReadAll(Stream stream)
    {
      MemoryStream memory = new MemoryStream();
      stream.CopyTo(memory);
      return memory.ToArray();
    }
  }
}

namespace SBCustomCertStorage
{
  using SBX509;

  /// <summary>A list of certificates kept in memory.</summary>
  public class TElMemoryCertStorage
  {
    private readonly List<TElX509Certificate> certificates = new List<TElX509Certificate>();

    public int Count
    {
      get { return certificates.Count; }
    }

    public TElX509Certificate get_Certificates(int index)
    {
      return certificates[index];
    }

    public void Clear()
    {
      certificates.Clear();
    }

    /// <summary>Adds the certificate (the same object: its private key stays with it).</summary>
    public void Add(TElX509Certificate certificate, bool copyPrivateKey)
    {
      certificates.Add(certificate);
    }
  }
}

namespace SBWinCertStorage
{
  using SBX509;

  /// <summary>The names of the system stores to read; changes take effect at EndUpdate.</summary>
  public class TElStoreNames
  {
    private readonly List<string> names = new List<string>();
    private readonly Action changed;

    internal TElStoreNames(Action changed)
    {
      this.changed = changed;
    }

    internal IEnumerable<string> Names
    {
      get { return names; }
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
      changed();
    }

    public void Clear()
    {
      names.Clear();
    }

    public void Add(string name)
    {
      names.Add(name);
    }
  }

  /// <summary>The certificates of the current user's system stores (X509Store).</summary>
  public class TElWinCertStorage
  {
    private List<TElX509Certificate> certificates;

    public TElWinCertStorage()
    {
      SystemStores = new TElStoreNames(() => certificates = null);
    }

    public TElStoreNames SystemStores { get; private set; }

    public int Count
    {
      get { return Certificates.Count; }
    }

    public TElX509Certificate get_Certificates(int index)
    {
      return Certificates[index];
    }

    private List<TElX509Certificate> Certificates
    {
      get
      {
        if (certificates == null)
        {
          certificates = new List<TElX509Certificate>();
          foreach (string name in SystemStores.Names)
          {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
              foreach (X509Certificate2 certificate in store.Certificates)
                certificates.Add(new TElX509Certificate(certificate));
            }
            finally
            {
              store.Close();
            }
          }
        }
        return certificates;
      }
    }
  }
}
