/*
 * Carries an Image through serialization as PNG bytes. The constructor encodes the image once, and
 * Unwrap decodes a new Image on each call. The stream it reads from is handed back to the caller
 * through the ref parameter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dralavex.Pos.Interfaces.Public
{
	[Serializable()]
	public class WrappedImage
	{
		private byte[] imageBytes;

		public byte[] ImageBytes
		{
			get
			{
				return imageBytes;
			}
		}

		public Image Unwrap(ref MemoryStream stream)
		{
			if (imageBytes == null)
			{
				return null;
			}
			else
			{
				// Image.FromStream needs its stream to stay open for the image's lifetime, so the
				// stream goes back to the caller to keep and dispose only after the image.
				stream = new MemoryStream(imageBytes);
				Image image = Image.FromStream(stream);
				return image;
			}
		}

		public WrappedImage(Image image)
		{
			// A null image leaves imageBytes null, so Unwrap later returns null and leaves the
			// caller's stream unchanged.
			if (image != null)
			{
				MemoryStream stream = new MemoryStream();
				image.Save(stream, ImageFormat.Png);
				imageBytes = stream.ToArray();
			}
		}
	}
}
