/*
 * Turns field values into display text, reduces RGBA images to one-bit dot bitmaps, and builds,
 * decodes and sends printer tickets. FormatValue picks a TickxFormat, formats through Format, then
 * blanks hidden or zero values. FromImageBytes decodes and caches images, and FromRgba does the
 * scaling and thresholding. BuildTicket runs the renderer into an EscPosBuilder and appends cut,
 * drawer and end commands. PrintAsync sends the result over TCP through SendAsync, while ToText
 * turns such bytes back into readable text with braced command labels.
 */
#pragma warning disable CS1591
using System;
using System.Threading;
using System.Threading.Tasks;

    namespace CalraLin;

    public static class TickxFormatter
    {
        public static string FormatValue(object? value, TickxText text, int formatIndex)
        {
            // Null and DBNull both yield NullValue, or an empty string when it is unset, before
            // any format or hide rule applies.
            if (value is null or DBNull)
                return text.NullValue ?? "";

            // An index past the end of Formats falls back to the first format, and an empty
            // Formats list gives null, so Format returns plain ToString; with three formats, index
            // 5 uses Formats[0].
            TickxFormat? format = formatIndex < text.Formats.Count
                ? text.Formats[formatIndex]
                : text.Formats.Count > 0 ? text.Formats[0] : null;

            string result = Format(value, format);

            // The hide checks run after formatting and override its result; HideValue is compared
            // with value.ToString(), which uses the current culture, not with the formatted text.
            if (!string.IsNullOrEmpty(text.HideValue) && value.ToString() == text.HideValue)
                result = "";

            // HideZeros blanks zeros of the built-in numeric types and DateTime.MinValue; any
            // other type, such as a string "0", stays visible.
            if (text.HideZeros && (IsZero(value) || value is DateTime zd && zd == DateTime.MinValue))
                result = "";

            return result;
        }

        public static string Format(object? value, TickxFormat? f)
        {
            if (value is null) return "";
            // With no format the value's ToString is used, the same fallback as for a Boolean
            // format on a non-bool value or a kind not listed in the switch.
            if (f is null) return value.ToString()!;

            switch (f.Kind)
            {
                case TickxFormatKind.Number:
                    // UseLocale formats with the current culture's number settings; otherwise a
                    // fresh NumberFormatInfo is built from the format with groups of three, so
                    // 1234567.891 with 2 digits, ',' as decimal and '.' as group separator gives
                    // "1.234.567,89".
                    if (f.UseLocale) return string.Format("{0:n}", value);
                    // NumberNegativePattern accepts only 0 to 4, and NumberFormatInfo throws
                    // ArgumentOutOfRangeException for other values and ArgumentNullException for a
                    // null separator.
                    System.Globalization.NumberFormatInfo n = new System.Globalization.NumberFormatInfo()
                    {
                        NumberDecimalDigits = f.DecimalDigits,
                        NumberDecimalSeparator = f.DecimalSeparator,
                        NumberGroupSizes = new[] { 3 },
                        NumberGroupSeparator = f.GroupSeparator,
                        NumberNegativePattern = f.NegativePattern
                    };
                    return string.Format(n, "{0:n}", value);

                case TickxFormatKind.Currency:
                    if (f.UseLocale) return string.Format("{0:c}", value);
                    // The symbol comes from the format, not the culture; CurrencyPositivePattern
                    // must be 0 to 3 and CurrencyNegativePattern 0 to 16, or the setter throws.
                    System.Globalization.NumberFormatInfo c = new System.Globalization.NumberFormatInfo()
                    {
                        CurrencyDecimalDigits = f.DecimalDigits,
                        CurrencyDecimalSeparator = f.DecimalSeparator,
                        CurrencyGroupSizes = new[] { 3 },
                        CurrencyGroupSeparator = f.GroupSeparator,
                        CurrencySymbol = f.CurrencySymbol,
                        CurrencyPositivePattern = f.PositivePattern,
                        CurrencyNegativePattern = f.NegativePattern
                    };
                    return string.Format(c, "{0:c}", value);

                case TickxFormatKind.Percent:
                    if (f.UseLocale) return string.Format("{0:p}", value);
                    // The p specifier multiplies by 100, so 0.125 with 1 digit, '.' as separator
                    // and positive pattern 0 gives "12.5 %"; PercentPositivePattern accepts 0 to 3
                    // and PercentNegativePattern 0 to 11.
                    System.Globalization.NumberFormatInfo p = new System.Globalization.NumberFormatInfo()
                    {
                        PercentDecimalDigits = f.DecimalDigits,
                        PercentDecimalSeparator = f.DecimalSeparator,
                        PercentGroupSizes = new[] { 3 },
                        PercentGroupSeparator = f.GroupSeparator,
                        PercentSymbol = f.PercentSymbol,
                        PercentPositivePattern = f.PositivePattern,
                        PercentNegativePattern = f.NegativePattern
                    };
                    return string.Format(p, "{0:p}", value);

                case TickxFormatKind.Custom:
                    // f.Format becomes the format part of a composite item and is applied with the
                    // current culture, so "yyyy-MM-dd" yields "{0:yyyy-MM-dd}" for a date.
                    return string.Format("{0:" + f.Format + "}", value);

                case TickxFormatKind.Boolean:
                    // Only a real bool maps to TrueText or FalseText; an int 1 or a string "true"
                    // is written with ToString.
                    if (value is bool b) return b ? f.TrueText : f.FalseText;
                    return value.ToString()!;
            }

            return value.ToString()!;
        }

        /// <summary>
        /// Each built-in numeric type is unboxed and compared with its own zero, since a boxed
        /// value of one type never equals a boxed 0 of another; float and double -0.0 count as
        /// zero, NaN does not, and every other type returns false.
        /// </summary>
        private static bool IsZero(object value) => value is sbyte sb ? sb == 0 : (value is byte by ? by == 0 : (value is short sh ? sh == 0 : (value is ushort us ? us == 0 : (value is int i ? i == 0 : (value is uint ui ? ui == 0 : (value is long l ? l == 0 : (value is ulong ul ? ul == 0 : (value is float fl ? fl == 0 : (value is double d ? d == 0 : (value is decimal dc ? dc == 0 : false))))))))));
    }

    public static class TickxImageProcessor
    {
        /// <summary>
        /// Shared across threads; keys combine the image hash with the target box, so one image
        /// requested at two sizes occupies two entries.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, TickxImage> ImageCache = new System.Collections.Concurrent.ConcurrentDictionary<string, TickxImage>(System.StringComparer.Ordinal);
        public static TickxImage FromImageBytes(byte[] imageBytes, int maxWidthDots, int maxHeightDots)
        {
            string cacheKey = TickxScriptHost.ComputeSha256(imageBytes) + "/" + maxWidthDots.ToString() + "x" + maxHeightDots.ToString();
            if (ImageCache.TryGetValue(cacheKey, out TickxImage cached)) return cached;
            byte[]? rgba = TorlevikApi.Api.DecodeImageToRgba(imageBytes, out int width, out int height);
            // A null result or an empty size throws before the cache is touched.
            if (rgba is null || width <= 0 || height <= 0) throw new InvalidOperationException(Localization.Texts.Pick("Das Bild kann nicht dekodiert werden.", "The image cannot be decoded.", "De afbeelding kan niet worden gedecodeerd.", "L'image ne peut pas être décodée."));
            TickxImage image = FromRgba(rgba, width, height, maxWidthDots, maxHeightDots);
            // The cache is bounded by clearing it completely once it holds 32 entries, not by
            // evicting single items; concurrent callers can both miss and decode the same image,
            // and the last write wins.
            if (ImageCache.Count >= 32) ImageCache.Clear();
            ImageCache[cacheKey] = image;
            return image;
        }

        public static TickxImage FromRgba(byte[] rgba, int width, int height, int maxWidthDots, int maxHeightDots)
        {
            // The scale fits the image into the box while keeping its aspect ratio and may enlarge
            // as well as shrink; a 1000×500 image in a 576×400 box scales by 0.576 to 576×288,
            // giving 72 bytes per row and 20736 bytes of data.
            double scale = Math.Min((double)Math.Max(1, maxWidthDots) / width, (double)Math.Max(1, maxHeightDots) / height);
            int targetWidth = Math.Max(1, (int)Math.Round(width * scale));
            int targetHeight = Math.Max(1, (int)Math.Round(height * scale));
            // Rows are padded to whole bytes, and the unused trailing bits stay 0, which is white.
            int rowBytes = (targetWidth + 7) / 8;
            byte[] data = new byte[rowBytes * targetHeight];

            for (int y = 0; y < targetHeight; y++)
            {
                // Each target pixel averages the source box from sourceY0 up to sourceY1 and from
                // sourceX0 up to sourceX1, ends excluded; the clamps keep every box at least one
                // pixel wide, so when 2 rows become 4, row 1 maps to source row 0 only.
                // Neighbouring boxes can share a row or column because the end is rounded up.
                int sourceY0 = Math.Min(height - 1, (int)((long)y * height / targetHeight));
                int sourceY1 = Math.Clamp((int)Math.Ceiling((double)(y + 1) * height / targetHeight), sourceY0 + 1, height);
                for (int x = 0; x < targetWidth; x++)
                {
                    int sourceX0 = Math.Min(width - 1, (int)((long)x * width / targetWidth));
                    int sourceX1 = Math.Clamp((int)Math.Ceiling((double)(x + 1) * width / targetWidth), sourceX0 + 1, width);

                    // Alpha is composited over white.
                    double luminance = 0;
                    for (int source = sourceY0; source < sourceY1; source++)
                    {
                        // offset indexes the first pixel of this box row, with 4 bytes per pixel
                        // in R, G, B, A order, so rgba must hold width × height × 4 bytes.
                        int offset = ((source * width) + sourceX0) * 4;
                        for (int sourceX = sourceX0; sourceX < sourceX1; sourceX++, offset += 4)
                        {
                            double alpha = rgba[offset + 3] / 255.0;
                            // Gray uses the 0.299/0.587/0.114 luma weights; a fully transparent
                            // pixel contributes 255, which is white, and black at alpha 0.5
                            // contributes 127.5.
                            double gray = (0.299 * rgba[offset]) + (0.587 * rgba[offset + 1]) + (0.114 * rgba[offset + 2]);
                            luminance += (gray * alpha) + (255 * (1 - alpha));
                        }
                    }

                    // Pixels whose average is below 128 are printed; bits are packed with the most
                    // significant bit first, so x = 9 sets 0x40 in the second byte of the row.
                    if (luminance / ((sourceY1 - sourceY0) * (sourceX1 - sourceX0)) < 128)
                        data[(y * rowBytes) + (x / 8)] |= (byte)(0x80 >> (x % 8));
                }
            }
            return new TickxImage { WidthDots = targetWidth, HeightDots = targetHeight, Data = data };
        }
    }

    public static class TickxPrinter
    {
        /// <summary>
        /// The order is fixed: content first, then the optional cut, then the optional drawer
        /// pulse, then End, and only then are the bytes taken from the builder.
        /// </summary>
        public static byte[] BuildTicket(TickxDocument doc, ITickxDataProvider data, TorlevikUi.Reporting.TickxPrinterSettings settings, TickxPrinterCommands commands)
        {
            EscPosBuilder escPosBuilder = new EscPosBuilder(settings.CodePage, doc.FontB, commands);
            TickxRenderer.Render(doc, data, escPosBuilder);
            if (settings.Cut) escPosBuilder.Cut();
            if (settings.OpenCashDrawer) escPosBuilder.OpenCashDrawer();
            escPosBuilder.End();
            return escPosBuilder.ToArray();
        }

        /// <summary>
        /// Produces a readable dump of printer bytes: line feeds become CRLF, other bytes are
        /// decoded one at a time with codePage, and sequences starting with 27 or 29 become braced
        /// labels, so 27 64 gives "{INIT}".
        /// </summary>
        public static string ToText(byte[] bytes, int codePage = 858)
        {
            // GetEncoding on .NET resolves code pages such as 858 only once a code-page encoding
            // provider is registered, so this call comes first.
            EscPosBuilder.RegisterEncodings();
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(codePage);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                if (b == 10) sb.Append("\r\n");
                else if ((b == 27 || b == 29) && i + 1 < bytes.Length)
                {
                    byte n = bytes[i + 1];
                    // length is the whole command size including the two prefix bytes; commands
                    // not matched below count as 3 bytes and get a generic label.
                    int length = 3;
                    string? label = null;
                    // Barcodes take their data length from the fourth byte, so 29 107 73 5
                    // followed by "12345" spans 9 bytes and shows "{BARCODE 12345}", with the text
                    // clipped to the bytes that remain.
                    if (b == 27 && n == 64) { length = 2; label = "INIT"; }
                    else if (b == 27 && n == 112) { length = 5; label = "DRAWER"; }
                    else if (b == 27 && (n == 105 || n == 109)) { length = 2; label = "CUT"; }
                    else if (b == 29 && n == 76) length = 4;
                    else if (b == 29 && n == 86) { label = "CUT"; }
                    else if (b == 29 && n == 107 && i + 3 < bytes.Length) { length = 4 + bytes[i + 3]; label = "BARCODE " + System.Text.Encoding.ASCII.GetString(bytes, i + 4, Math.Min(bytes[i + 3], bytes.Length - i - 4)); }
                    else if (b == 29 && n == 40 && i + 4 < bytes.Length)
                    {
                        // 29 40 blocks have a 5-byte header ending in a little-endian data length;
                        // when byte 80 sits at offset 6 the data starts at offset 8, so "ABC" with
                        // length bytes 6 and 0 spans 11 bytes and shows "{QR ABC}". Other 29 40
                        // blocks get an empty label and are left out.
                        length = 5 + bytes[i + 3] + (bytes[i + 4] << 8);
                        if (i + 6 < bytes.Length && bytes[i + 6] == 80) label = "QR " + System.Text.Encoding.UTF8.GetString(bytes, i + 8, Math.Max(0, Math.Min(length - 8, bytes.Length - i - 8)));
                        else label = "";
                    }
                    else if (b == 29 && n == 118 && i + 7 < bytes.Length)
                    {
                        // Raster images give the width in bytes and the height in dots as
                        // little-endian pairs, and the width × height data bytes after them are
                        // skipped, so width 72 shows as "IMAGE 576x…".
                        int widthBytes = bytes[i + 4] | (bytes[i + 5] << 8);
                        int heightDots = bytes[i + 6] | (bytes[i + 7] << 8);
                        length = 8 + (widthBytes * heightDots);
                        label = "IMAGE " + (widthBytes * 8).ToString() + "x" + heightDots.ToString();
                    }
                    if (label is null)
                    {
                        // Generic labels show the second byte as a character and the rest as
                        // decimal numbers, stopping at the end of the input, so 27 97 1 gives
                        // "{ESC a 1}".
                        System.Text.StringBuilder o = new System.Text.StringBuilder(b == 27 ? "ESC " : "GS ").Append((char)n);
                        for (int j = 2; j < length && i + j < bytes.Length; j++) o.Append(' ').Append(bytes[i + j]);
                        label = o.ToString();
                    }
                    if (label != "") sb.Append('{').Append(label).Append('}');
                    // Skips the rest of the command, since the loop adds the final 1; a length
                    // reaching past the end simply ends the loop.
                    i += length - 1;
                }
                else
                {
                    // Also reached for a 27 or 29 that is the last byte.
                    sb.Append(encoding.GetString(bytes, i, 1));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Not async, so an exception from BuildTicket is thrown straight to the caller rather than
        /// inside the returned task.
        /// </summary>
        public static Task PrintAsync(TickxDocument doc, ITickxDataProvider data, TorlevikUi.Reporting.TickxPrinterSettings settings, TickxPrinterCommands commands, CancellationToken cancellationToken = default)
        {
            return SendAsync(settings.Host, settings.Port, BuildTicket(doc, data, settings, commands), settings.TimeoutMilliseconds, cancellationToken);
        }

        public static async Task SendAsync(string host, int port, byte[] bytes, int timeoutMilliseconds, CancellationToken cancellationToken = default)
        {
            using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // One budget covers the connect and all sends together; CancelAfter treats -1 as no
            // timeout and 0 as immediate cancellation.
            timeout.CancelAfter(timeoutMilliseconds);
            using System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            // Disables Nagle's algorithm so small writes are sent without delay.
            socket.NoDelay = true;
            try
            {
                await socket.ConnectAsync(host, port, timeout.Token).ConfigureAwait(false);
                int sent = 0;
                // SendAsync may accept only part of the buffer, so the loop sends the remainder
                // until every byte is written; an empty array only connects and shuts down.
                while (sent < bytes.Length)
                {
                    int chunk = await socket.SendAsync(new System.ReadOnlyMemory<byte>(bytes, sent, bytes.Length - sent), System.Net.Sockets.SocketFlags.None, timeout.Token).ConfigureAwait(false);
                    sent += chunk;
                }
                // Shutting down the send side after the last byte signals the end of data to the
                // peer before the socket is disposed.
                socket.Shutdown(System.Net.Sockets.SocketShutdown.Send);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                // Reached only when the cancellation came from the timeout and not from the
                // caller's token; caller cancellation and socket errors propagate unchanged.
                throw new TimeoutException(Localization.Texts.Pick("Zeitüberschreitung beim Drucker ", "Timeout with printer ", "Time-out bij printer ", "Délai dépassé avec l'imprimante ") + host + ":" + port.ToString());
            }
        }
    }
