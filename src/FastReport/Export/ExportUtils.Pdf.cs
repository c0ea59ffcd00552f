using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace FastReport.Export
{
  /// <summary>The PDF export's helpers: byte strings, ids and Flate (zlib) compression.</summary>
  public static partial class ExportUtils
  {
    /// <summary>One byte per character (the low byte): PDF text and binary strings are kept in such strings.</summary>
    public static byte[] GetBytes(string text)
    {
      byte[] bytes = new byte[text.Length];
      for (int i = 0; i < text.Length; i++)
        bytes[i] = (byte)text[i];
      return bytes;
    }

    /// <summary>One character per byte, the reverse of <see cref="GetBytes"/>.</summary>
    public static string GetString(byte[] bytes)
    {
      StringBuilder sb = new StringBuilder(bytes.Length);
      foreach (byte b in bytes)
        sb.Append((char)b);
      return sb.ToString();
    }

    /// <summary>A new unique 16-byte id.</summary>
    public static byte[] GetId()
    {
      return Guid.NewGuid().ToByteArray();
    }

    public static string ToHex(byte[] bytes)
    {
      StringBuilder sb = new StringBuilder(bytes.Length * 2);
      foreach (byte b in bytes)
        sb.Append(b.ToString("X2"));
      return sb.ToString();
    }

    /// <summary>The MD5 of the whole stream's content, as hex (streams with the same bytes get the same value).</summary>
    public static string GetStreamHash(Stream stream)
    {
      long position = stream.Position;
      stream.Position = 0;
      using (MD5 md5 = MD5.Create())
      {
        string hash = ToHex(md5.ComputeHash(stream));
        stream.Position = position;
        return hash;
      }
    }

    /// <summary>Compresses the whole source into the destination in the zlib format (what PDF's FlateDecode reads).</summary>
    public static void CompressStream(Stream source, Stream destination)
    {
      source.Position = 0;
      destination.WriteByte(0x78);
      destination.WriteByte(0x9C);
      uint a = 1, b = 0;
      using (DeflateStream deflate = new DeflateStream(destination, CompressionMode.Compress, true))
      {
        byte[] buffer = new byte[65536];
        int count;
        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
        {
          for (int i = 0; i < count; i++)
          {
            a = (a + buffer[i]) % 65521;
            b = (b + a) % 65521;
          }
          deflate.Write(buffer, 0, count);
        }
      }
      uint adler = b << 16 | a;
      destination.WriteByte((byte)(adler >> 24));
      destination.WriteByte((byte)(adler >> 16));
      destination.WriteByte((byte)(adler >> 8));
      destination.WriteByte((byte)adler);
    }
  }
}
