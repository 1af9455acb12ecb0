// Stand-in for the outside JPGEncoder plug-in: encodes grey levels as a JPEG, handing the work to
// SkiaSharp. The grey array is laid out as a texture is: index x + y * width, row 0 the bottom row,
// so the picture's top row is the array's last row. Encoding is done when the constructor returns.
using SkiaSharp;

public class JPGEncoder
{
	public bool isDone;
	public float percentDone;
	byte[] bytes;

	public JPGEncoder(int[] grey, int width, int height, float quality)
	{
		byte[] pixels = new byte[width * height];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
				pixels[x + (height - 1 - y) * width] = (byte)System.Math.Clamp(grey[x + y * width], 0, 255);
		SKImageInfo info = new SKImageInfo(width, height, SKColorType.Gray8, SKAlphaType.Opaque);
		using (SKImage image = SKImage.FromPixelCopy(info, pixels, width))
		using (SKData data = image.Encode(SKEncodedImageFormat.Jpeg, (int)quality))
			bytes = data.ToArray();
		percentDone = 100;
		isDone = true;
	}

	public byte[] GetBytes()
	{
		return bytes;
	}
}
