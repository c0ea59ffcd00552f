/*
 * Produces PDF content for link annotations, string and stream encryption, the encryption
 * dictionary, and line commands for underline, strikeout and plain lines. AddHyperlinkAnnotation
 * takes an object number, appends its reference to AnnotationRefs and queues a PDFExportAnnotation
 * in Annotations. WriteAnnotations later writes each queued annotation as the object with that
 * number and records its offset. ComputeEncryptionKeys sets Permissions, OwnerHash, UserHash and
 * EncryptionKey from the passwords, permission flags and DocumentId, so it must run before
 * BuildEncryptionDictionary or any encryption that uses EncryptionKey. The underline and strikeout
 * commands place their line using the font's outline metrics and hand it to BuildLineWithCaps.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using FastReport.Utils;
using System.Security.Cryptography;
using FastReport.Export.TTF;
using FastReport.Preview;
using FastReport.Export;
using App.Export.Excel;

namespace FastReport.Export.Pdf
{
    public partial class PDFExport : ExportBase
    {
        #region Private Methods
        /// <summary>
        /// Writes each collected link annotation as its own numbered object. Each object starts
        /// with the description branch if Description is set; otherwise it starts with a
        /// page-destination branch that reads PageIndex and Top.
        /// </summary>
        private void WriteAnnotations()
        {
            foreach (PDFExportAnnotation annotation in Annotations)
            {
                // Object numbers are 1-based, so the offset lands at ObjectNumber - 1. It is recorded
                // before anything is written so that it points at the object header.
                ObjectOffsets[(int)annotation.ObjectNumber - 1] = OutputStream.Position;

                WriteLn(OutputStream, FormatObjectId(annotation.ObjectNumber));
                WriteLn(OutputStream, StringLookup.GetString(63464));
                WriteLn(OutputStream, StringLookup.GetString(154219));
                WriteLn(OutputStream, StringLookup.GetString(154244));
                WriteLn(OutputStream, StringLookup.GetString(154273) + annotation.Rect + StringLookup.GetString(5930));

                if (!String.IsNullOrEmpty(annotation.Description))
                {
                    WriteLn(OutputStream, StringLookup.GetString(154288));
                    WriteLn(OutputStream, StringLookup.GetString(154317));
                    // When EncryptContent is set, the description is encrypted with this
                    // annotation's own object number, and EscapeString is applied to the encrypted
                    // bytes rather than to the plain text.
                    WriteLn(OutputStream, StringLookup.GetString(154328) + EscapeString(EncryptContent ? EncryptString(annotation.Description, EncryptionKey, annotation.ObjectNumber) : annotation.Description) + StringLookup.GetString(4847));
                    WriteLn(OutputStream, StringLookup.GetString(154341));
                    WriteLn(OutputStream, StringLookup.GetString(154368));
                    WriteLn(OutputStream, StringLookup.GetString(63459));
                }
                else
                {
                    // PageIndex must be a valid index into both PageObjectNumbers and PageBreakPositions.
                    // The target height is the page break position minus Top.
                    WriteLn(OutputStream, StringLookup.GetString(154383));
                    // Example: with PageBreakPositions[2] = 800 and Top = 150, the written value
                    // is 650.
                    WriteLn(OutputStream, StringLookup.GetString(154418) + PageObjectNumbers[annotation.PageIndex] +
                        StringLookup.GetString(154433) + (int)(PageBreakPositions[annotation.PageIndex] - annotation.Top) + StringLookup.GetString(154464));
                }

                WriteLn(OutputStream, StringLookup.GetString(63459));
                WriteLn(OutputStream, StringLookup.GetString(152419));
            }
        }

        /// <summary>
        /// Adds an annotation only for bookmark, page-number and URL hyperlinks that have a
        /// non-empty value; other kinds and empty values add nothing. The reference goes into
        /// AnnotationRefs now, and WriteAnnotations writes the object itself later.
        /// </summary>
        private void AddHyperlinkAnnotation(ReportComponentBase obj, string rect)
        {
            if (obj.Hyperlink.Kind == HyperlinkKind.Bookmark || obj.Hyperlink.Kind == HyperlinkKind.PageNumber || obj.Hyperlink.Kind == HyperlinkKind.URL)
            {
                if (!String.IsNullOrEmpty(obj.Hyperlink.Value))
                {
                    // The same number becomes both the reference and ObjectNumber, so the object
                    // written later matches the reference recorded here.
                    long number = AddObjectOffset();
                    AnnotationRefs.AppendLine(FormatReference(number));

                    PDFExportAnnotation annotation = new PDFExportAnnotation();
                    annotation.ObjectNumber = number;
                    annotation.Rect = rect;
                    Annotations.Add(annotation);

                    switch (obj.Hyperlink.Kind)
                    {
                        case HyperlinkKind.URL:
                            // Only URL annotations set Description, which sends them down the
                            // description branch of WriteAnnotations. Bookmark and page-number
                            // annotations leave it empty and use PageIndex and Top instead.
                            annotation.Description = obj.Hyperlink.Value;
                            break;
                        case HyperlinkKind.Bookmark:
                            Bookmarks.BookmarkItem bookmark = Report.PreparedPages.Bookmarks.Find(obj.Hyperlink.Value);
                            annotation.PageIndex = bookmark.PageNo;
                            // PageIndex holds the bookmark's page index, and Top holds its vertical
                            // offset scaled by PixelScale.
                            annotation.Top = (int)(bookmark.OffsetY * PixelScale);
                            break;
                        case HyperlinkKind.PageNumber:
                            // Page numbers in the hyperlink value are 1-based, so "3" gives
                            // PageIndex 2. Text that is not an integer makes int.Parse throw.
                            annotation.PageIndex = int.Parse(obj.Hyperlink.Value) - 1;
                            annotation.Top = 0;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Derives a per-object key as the MD5 of the 16-byte digest, followed by the low three
        /// bytes of the object number and two zero bytes. RC4 with that 16-byte key then transforms
        /// the text's bytes, and the result is turned back into a string with
        /// ExportUtils.GetString.
        /// </summary>
        private string EncryptString(string text, byte[] digest, long objectNumber)
        {
            byte[] dataplusObjnum = new byte[21];
            Array.Copy(digest, 0, dataplusObjnum, 0, 16);
            // Low byte first: object number 0x012345 gives the bytes 0x45, 0x23 and 0x01. Bits
            // above the third byte are dropped, and bytes 19 and 20 stay zero.
            dataplusObjnum[16] = (byte)objectNumber;
            dataplusObjnum[17] = (byte)(objectNumber >> 8);
            dataplusObjnum[18] = (byte)(objectNumber >> 16);

            byte[] firstKey = new byte[16];
            MD5 md5 = MD5.Create();
            Array.Copy(md5.ComputeHash(dataplusObjnum), firstKey, 16);

            RC4 encrypt = new RC4();
            encrypt.SetKey(firstKey);

            byte[] data = ExportUtils.GetBytes(text);
            byte[] encrypted = encrypt.Transform(data);
            return ExportUtils.GetString(encrypted);
        }

        /// <summary>
        /// Uses the same per-object key derivation as EncryptString. It reads the whole source from
        /// position 0 into one array and writes the RC4 output to destination at its current
        /// position.
        /// </summary>
        private void EncryptStream(Stream source, Stream destination, byte[] digest, long objectNumber)
        {
            byte[] dataplusObjnum = new byte[21];
            Array.Copy(digest, 0, dataplusObjnum, 0, 16);
            dataplusObjnum[16] = (byte)objectNumber;
            dataplusObjnum[17] = (byte)(objectNumber >> 8);
            dataplusObjnum[18] = (byte)(objectNumber >> 16);

            byte[] firstKey = new byte[16];
            MD5 md5 = MD5.Create();
            Array.Copy(md5.ComputeHash(dataplusObjnum), firstKey, 16);

            byte[] data = new byte[source.Length];
            source.Position = 0;
            source.Read(data, 0, (int)source.Length);

            RC4 encrypt = new RC4();
            encrypt.SetKey(firstKey);
            byte[] encrypted = encrypt.Transform(data);
            destination.Write(encrypted, 0, encrypted.Length);
        }

        /// <summary>
        /// Always returns 32 bytes: the password's bytes cut to at most 32, then filled from the
        /// start of PadBytes. Example: a 5-byte password takes PadBytes[0] to PadBytes[26] into
        /// positions 5 to 31, and an empty password yields the first 32 PadBytes.
        /// </summary>
        private byte[] PadPassword(string password)
        {
            byte[] passwordBytes = ExportUtils.GetBytes(password);
            byte[] padded = new byte[32];
            int length = (passwordBytes.Length < 32) ? passwordBytes.Length : 32;
            for (int i = 0; i < length; i++)
            {
                padded[i] = passwordBytes[i];
            }
            if (length < 32)
            {
                for (int i = length; i < 32; i++)
                {
                    padded[i] = PadBytes[i - length];
                }
            }
            return padded;
        }

        /// <summary>
        /// Computes OwnerHash from the padded owner password, and UserHash from the padded user
        /// password together with OwnerHash, Permissions and DocumentId. EncryptionKey is computed
        /// in between, and the UserHash step needs it. The owner key is an MD5 hash rehashed 50
        /// times, and it RC4-encrypts the padded user password for 20 passes in all.
        /// </summary>
        private void ComputeEncryptionKeys()
        {
            // ~0x3F clears the six low bits and sets every other bit, and each allowed right then
            // sets one of bits 2 to 5. Example: allowing printing and copying gives -64 + 4 + 16 =
            // -44.
            Permissions = ~0x3F;
            if (AllowPrinting)
            {
                Permissions += 4;
            }
            if (AllowModifying)
            {
                Permissions += 8;
            }
            if (AllowCopying)
            {
                Permissions += 16;
            }
            if (AllowAnnotations)
            {
                Permissions += 32;
            }
            // With no owner password, OwnerHash is derived from the user password.
            if (String.IsNullOrEmpty(OwnerPassword))
            {
                OwnerPassword = UserPassword;
            }

            byte[] _ownervaluePad = PadPassword(OwnerPassword);

            MD5 md5 = MD5.Create();
            md5.Initialize();
            byte[] hash = new byte[16];
            md5.TransformBlock(_ownervaluePad, 0, 32, _ownervaluePad, 0);
            md5.TransformFinalBlock(_ownervaluePad, 0, 0);
            Array.Copy(md5.Hash, hash, 16);

            // The 16-byte owner hash goes through 50 more MD5 rounds, each one hashing the
            // previous output.
            for (long i = 1; i <= 50; i++)
            {
                md5.Initialize();
                Array.Copy(md5.ComputeHash(hash), 0, hash, 0, 16);
            }

            RC4 rc4 = new RC4();

            byte[] _uservaluePad = PadPassword(UserPassword);
            rc4.SetKey(hash);
            byte[] _block1 = rc4.Transform(_uservaluePad);
            byte[] _key = new byte[16];

            // Pass i uses the hash XORed byte by byte with i, so pass 1 XORs with 1 and pass 19
            // with 19. Each pass encrypts the previous pass's output.
            for (int i = 1; i <= 19; i++)
            {
                for (int j = 1; j <= 16; j++)
                {
                    _key[j - 1] = (byte)(hash[j - 1] ^ i);
                }

                rc4.SetKey(_key);
                _block1 = rc4.Transform(_block1);
            }

            OwnerHash = new byte[32];

            Array.Copy(_block1, OwnerHash, 32);

            // The encryption key is hashed from the padded user password, OwnerHash, the four
            // Permissions bytes (low byte first) and the 16 DocumentId bytes, in that order.
            _uservaluePad = PadPassword(UserPassword);

            md5.Initialize();

            md5.TransformBlock(_uservaluePad, 0, 32, _uservaluePad, 0);
            md5.TransformBlock(OwnerHash, 0, 32, OwnerHash, 0);

            byte[] permissionBytes = new byte[4];
            permissionBytes[0] = (byte)Permissions;
            permissionBytes[1] = (byte)(Permissions >> 8);
            permissionBytes[2] = (byte)(Permissions >> 16);
            permissionBytes[3] = (byte)(Permissions >> 24);

            md5.TransformBlock(permissionBytes, 0, 4, permissionBytes, 0);

            byte[] documentIdBytes = new byte[16];

            for (byte i = 1; i <= 16; i++)
            {
                // DocumentId is read as 32 hex digits, two per byte, so the characters "0A" become
                // 10. A shorter DocumentId or one with non-hex characters makes this throw.
                documentIdBytes[i - 1] = Convert.ToByte(DocumentId[i * 2 - 2].ToString() + DocumentId[i * 2 - 1].ToString(), 16);
            }

            md5.TransformBlock(documentIdBytes, 0, 16, documentIdBytes, 0);
            // A zero-length final block only closes the hash; the permission bytes are not added a
            // second time.
            md5.TransformFinalBlock(permissionBytes, 0, 0);

            Array.Copy(md5.Hash, 0, hash, 0, 16);

            for (byte i = 1; i <= 50; i++)
            {
                md5.Initialize();
                Array.Copy(md5.ComputeHash(hash), 0, hash, 0, 16);
            }

            EncryptionKey = new byte[16];

            Array.Copy(hash, 0, EncryptionKey, 0, 16);

            // UserHash is the MD5 of PadBytes and the DocumentId bytes, RC4-encrypted with
            // EncryptionKey. It then gets 19 more passes with the key XORed with 1 to 19, in the
            // same way as the owner hash.
            md5.Initialize();
            md5.TransformBlock(PadBytes, 0, 32, PadBytes, 0);
            md5.TransformBlock(documentIdBytes, 0, 16, documentIdBytes, 0);
            // The final block has zero length, so documentIdBytes is not hashed twice.
            md5.TransformFinalBlock(documentIdBytes, 0, 0);
            Array.Copy(md5.Hash, hash, 16);
            _block1 = new byte[16];
            Array.Copy(EncryptionKey, _block1, 16);
            rc4.SetKey(_block1);
            byte[] _block2 = rc4.Transform(hash);

            for (byte i = 1; i <= 19; i++)
            {
                for (byte j = 1; j <= 16; j++)
                {
                    _key[j - 1] = (byte)(_block1[j - 1] ^ i);
                }

                rc4.SetKey(_key);
                _block2 = rc4.Transform(_block2);
            }

            UserHash = new byte[32];
            // Only 16 bytes are copied, so bytes 16 to 31 of UserHash stay zero.
            Array.Copy(_block2, 0, UserHash, 0, 16);
        }

        /// <summary>
        /// Writes Permissions as a decimal number and writes both hashes as escaped strings, so it
        /// depends on ComputeEncryptionKeys having set all three fields.
        /// </summary>
        private string BuildEncryptionDictionary()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(StringLookup.GetString(154477));
            sb.AppendLine(StringLookup.GetString(154500));
            sb.AppendLine(StringLookup.GetString(154535));
            sb.AppendLine(StringLookup.GetString(154544));
            sb.AppendLine(StringLookup.GetString(154553));
            sb.AppendLine(StringLookup.GetString(154576) + Permissions);
            sb.AppendLine(StringLookup.GetString(154583) + EscapeString(ExportUtils.GetString(OwnerHash)) + StringLookup.GetString(4847));
            sb.AppendLine(StringLookup.GetString(154592) + EscapeString(ExportUtils.GetString(UserHash)) + StringLookup.GetString(4847));
            sb.AppendLine(StringLookup.GetString(63459));
            return sb.ToString();
        }

        /// <summary>
        /// The line starts at x plus offsetX and runs for width times PixelScale. Its thickness is
        /// the font's otmsUnderscoreSize scaled by the same fontScale that is used for the
        /// position.
        /// </summary>
        private string GetUnderlineCommand(int fontIndex, Font font, float x, float y, float width, float offsetX, Color color, bool relative)
        {
            ExportTTFFont ttf = PageFonts[fontIndex];
            // In relative mode x and y are only scaled, with y negated, instead of being
            // mapped through GetLeft and GetTop.
            x = (relative ? x * PixelScale : GetLeft(x)) + offsetX;
            y = relative ? -y * PixelScale : GetTop(y);
            float fontScale = TextScale * font.Size * ScaleFactor * PixelScale;
            float ascent = GetFontHeight(font) * PixelScale;
            // The font's outline metrics are scaled by fontScale. The line is placed that far from the
            // top of the text line.
            float shift = ascent - ttf.OutlineMetrics.otmsUnderscorePosition * fontScale;
            return BuildLineWithCaps(x, y - shift, x + width * PixelScale, y - shift, color, ttf.OutlineMetrics.otmsUnderscoreSize * fontScale, LineStyle.Solid, null, null);
        }

        /// <summary>
        /// Works the same way as GetUnderlineCommand, but uses the font's strikeout position and
        /// size for the line's placement and thickness.
        /// </summary>
        private string GetStrikeoutCommand(int fontIndex, Font font, float x, float y, float width, float offsetX, Color color, bool relative)
        {
            ExportTTFFont ttf = PageFonts[fontIndex];
            x = (relative ? x * PixelScale : GetLeft(x)) + offsetX;
            y = relative ? -y * PixelScale : GetTop(y);
            float fontScale = TextScale * font.Size * ScaleFactor * PixelScale;
            float ascent = GetFontHeight(font) * PixelScale;
            float shift = ascent - ttf.OutlineMetrics.otmsStrikeoutPosition * fontScale;

            return BuildLineWithCaps(x, y - shift, x + width * PixelScale, y - shift, color, ttf.OutlineMetrics.otmsStrikeoutSize * fontScale, LineStyle.Solid, null, null);
        }

        /// <summary>
        /// Only thickness is multiplied by PixelScale here; the coordinates are written as given.
        /// After the start point, it writes the offsets to the end point rather than the end point
        /// itself. Example: a line from (10, 20) to (110, 20) writes the start 10 20 and then the
        /// offsets 100 0.
        /// </summary>
        private string GetLineCommand(float x1, float y1, float x2, float y2, Color color, float thickness, LineStyle style)
        {
            StringBuilder sb = new StringBuilder(64);
            sb.Append(GetColorOperators(color));
            sb.Append(GetNumber(thickness * PixelScale)).AppendLine(StringLookup.GetString(154601)).AppendLine(StringLookup.GetString(154606));
            sb.AppendLine(GetLineStyle(style, thickness));
            sb.Append(GetNumber(x1)).Append(StringLookup.GetString(4661)).AppendLine(GetNumber(y1)).
                Append(GetNumber(x2 - x1)).Append(StringLookup.GetString(4661)).Append(GetNumber(y2 - y1)).
                AppendLine(StringLookup.GetString(152820)).
                AppendLine(StringLookup.GetString(5720));

            return sb.ToString();
        }
        #endregion
    }
}
