using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace TorlevikApi;

public static partial class Api
{
    /// <summary>
    /// Decodes an image file (PNG, JPEG, BMP, GIF...) to RGBA bytes, 4 per pixel, row by row;
    /// null with a size of 0 x 0 when the bytes are not an image it can read.
    /// </summary>
    public static byte[]? DecodeImageToRgba(byte[] bytes, out int width, out int height)
    {
        width = height = 0;
        Image<Rgba32> image;
        try { image = Image.Load<Rgba32>(bytes); }
        catch (ImageFormatException) { return null; }
        using (image)
        {
            width = image.Width;
            height = image.Height;
            byte[] rgba = new byte[width * height * 4];
            image.CopyPixelDataTo(rgba);
            return rgba;
        }
    }
}
