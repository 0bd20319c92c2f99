using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;
using FluxJpeg.Core;
using FluxJpeg.Core.Encoder;

namespace FaceBook {
	/// <summary>
	/// Class for encoding WritableBitmaps to streams containing Jpeg data.
	/// </summary>
	public class JpgEncoder {
		// Encodes the image as a jpeg and returns it as a stream.
		public static System.IO.Stream Encode(WriteableBitmap bitmap) {   
			// extract the width and height
			int width = bitmap.PixelWidth;
			int height = bitmap.PixelHeight;
			// pull the pixel data from the bitmap
			// and make a copy of it in a form Flux can chew on
			int bands = 3;
			byte[][,] raster = new byte[bands][,];
			for (int i = 0; i < bands; i++) {
				// The raster is indexed [column, row], which is why width comes first.
				raster[i] = new byte[width, height];
			}
			for (int row = 0; row < height; row++) {
				for (int col = 0; col < width; col++) {
					// Pixels holds one 32-bit value per pixel in row-major order, laid out as
					// alpha, red, green, blue from the high byte down.
					int pixel = bitmap.Pixels[width * row + col];
					// Each byte cast keeps only the low 8 bits. For example, 0xFF336699 gives red
					// 0x33, green 0x66 and blue 0x99, and alpha is dropped.
					raster[0][col, row] = (byte)(pixel >> 16);
					raster[1][col, row] = (byte)(pixel >> 8);
					raster[2][col, row] = (byte)pixel;
				}
			}
			// used default color model for 3 banded images (RGB)
			ColorModel model = new ColorModel {
				colorspace = ColorSpace.RGB
			};
			var img = new FluxJpeg.Core.Image(model, raster);
			
			// encode the image as a JPG into the memorystream
			MemoryStream memoryStream = new MemoryStream();
			// use 95% quality
			JpegEncoder encoder = new JpegEncoder(img, 95, memoryStream);
			// Encodes at quality 95 straight into memoryStream.
			encoder.Encode();

			// jump back to the beginning of the stream
			// so someone else can read it
			memoryStream.Seek(0, SeekOrigin.Begin);

			return memoryStream; 
		} 
	} 
} 
