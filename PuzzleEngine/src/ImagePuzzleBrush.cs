/*
 * Wraps a source picture and supplies puzzle-piece brushes cut from it. Each OpenImage overload
 * stores one kind of source: a bitmap, a writable bitmap, an Image control or an encoded stream.
 * It clears the fields the other overloads set and records the pixel size as Width and Height.
 * GetCroppedImage cuts a region from whichever source is held, preferring the Image control, then
 * the writable bitmap, then the plain bitmap. GetBrush wraps the full image or such a crop in an
 * ImageBrush.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace PuzzleEngine
{
    public class ImagePuzzleBrush : IPuzzleBrush
    {
        public double Height { get; set; }
        public double Width { get; set; }
        /// <summary>
        /// Set only by OpenImage(Image); when present, crops are taken by rendering this control
        /// rather than by copying pixels.
        /// </summary>
        Image _ImageControl;
        BitmapSource _ImageSource;
        WriteableBitmap _WriteableBitmap;
        /// <summary>
        /// Kept only by OpenImage(Stream) and handed back through GetOriginalStream and the
        /// IPuzzleBrush member.
        /// </summary>
        Stream OriginalStream;

        public ImagePuzzleBrush()
        {

        }
        public ImagePuzzleBrush(ImageSource source)
        {
            OpenImage(source);
        }

        public ImagePuzzleBrush(Image source)
        {
            OpenImage(source);
        }
        /// <summary>
        /// Any ImageSource that is not a BitmapSource, including null, ends in
        /// NotSupportedException.
        /// </summary>
        public void OpenImage(ImageSource source)
        {
            if (source is BitmapSource)
            {
                var bSource=(source as BitmapSource);
                _ImageSource = bSource;
                _ImageControl = null;
                OriginalStream = null;
                _WriteableBitmap = null;

                Height = bSource.PixelHeight;
                Width = bSource.PixelWidth;

            }
            else if (source is WriteableBitmap)
            {
                OpenImage((WriteableBitmap)source);
            }
            else
            {
                throw new NotSupportedException();
            }
        }
        public void OpenImage(WriteableBitmap wb)
        {
            _ImageSource = wb;
            _ImageControl = null;
            OriginalStream = null;
            _WriteableBitmap = wb;
            Height = wb.PixelHeight;
            Width = wb.PixelWidth;
        }
        /// <summary>
        /// The control's Source must be a BitmapSource; otherwise _ImageSource is null and reading
        /// its pixel size throws.
        /// </summary>
        public void OpenImage(Image ImageControl)
        {
            _ImageControl = ImageControl;
            _ImageSource = ImageControl.Source as BitmapSource;
            OriginalStream = null;
            _WriteableBitmap = null;
            Height = _ImageSource.PixelHeight;
            Width = _ImageSource.PixelWidth;
        }

        /// <summary>
        /// Decodes the stream into a BitmapImage and also copies it into a WriteableBitmap, so
        /// later crops take the pixel-copy path.
        /// </summary>
        public void OpenImage(Stream OriginalStream)
        {
            this.OriginalStream = OriginalStream;
            _ImageControl = null;
            _ImageSource = new System.Windows.Media.Imaging.BitmapImage();
            _ImageSource.SetSource(OriginalStream);

            _WriteableBitmap = new WriteableBitmap(_ImageSource);
            Height = _ImageSource.PixelHeight;
            Width = _ImageSource.PixelWidth;
        }
        public Image GetImageControl()
        {
            return _ImageControl;
        }
        public  WriteableBitmap GetWriteableBitmap()
        {
            return _WriteableBitmap;
        }
        public  ImageSource GetImageSource()
        {
            return _ImageSource;
        }
        public Stream GetOriginalStream()
        {
            return OriginalStream;
        }
        /// <summary>
        /// The rectangle is in source pixels. The order of the checks decides which CropImage
        /// overload serves it, and a plain BitmapSource is converted into a new WriteableBitmap on
        /// every call.
        /// </summary>
        public  ImageSource GetCroppedImage(int x, int y, int width, int height)
        {
            if (_ImageControl != null)
            {
                return CropImage(this._ImageControl, x, y, width, height);
            }
            else if (_WriteableBitmap != null)
            {
                return CropImage(this._WriteableBitmap, x, y, width, height);
            }
            else
            {
                return CropImage(this._ImageSource, x, y, width, height);
            }
        }
        /// <summary>
        /// Renders the control into a bitmap of the crop size, shifted by (-x, -y) so the pixel at
        /// (x, y) lands at the origin; content outside the bitmap is dropped. Invalidate makes the
        /// rendered content show in the bitmap.
        /// </summary>
        public static WriteableBitmap CropImage(
           Image ImageControl, int x, int y, int width, int height)
        {
            WriteableBitmap b = new WriteableBitmap(width, height);
            TranslateTransform tt = new TranslateTransform();
            tt.X = -x;
            tt.Y = -y;

            b.Render(ImageControl, tt);

            b.Invalidate();
            return b;
        }
        static WriteableBitmap CropImage(BitmapSource Source, int XOffset, int YOffset, int Width, int Height)
        {
            return CropImage(new WriteableBitmap(Source), XOffset, YOffset, Width, Height);
        }
        /// <summary>
        /// Copies the region row by row between the row-major Pixels arrays; rows above or below
        /// the source and columns off its sides keep the new bitmap's initial pixels.
        /// </summary>
        static WriteableBitmap CropImage(WriteableBitmap Source, int XOffset, int YOffset, int Width, int Height)
        {
            int fullWidth = Source.PixelWidth, fullHeight = Source.PixelHeight;
            var newImage = new WriteableBitmap(Width, Height);
            for (int row = 0; row <= Height - 1; row++)
            {
                var y = row + YOffset;
                if (y >= 0 && y < fullHeight)
                {
                    var BaseOffset = row * (Width);
                    int XStart, TotalWidth;
                    // A negative XOffset shortens the copy and moves its destination right: Width
                    // 50 and XOffset -10 copy 40 pixels from source column 0 into target columns
                    // 10 to 49.
                    if (XOffset < 0)
                    {
                        XStart = 0;
                        TotalWidth = Width + XOffset;
                        BaseOffset = BaseOffset + (Width - TotalWidth);
                    }
                    else
                    {
                        XStart = XOffset;
                        TotalWidth = Width;
                    }
                    // Clips at the right side: source width 100, XStart 70 and Width 50 copy only
                    // 30 pixels.
                    if (XStart + TotalWidth > fullWidth)
                    {
                        TotalWidth = fullWidth - XStart;
                    }
                    int SourceOffset = XStart + (y) * (fullWidth);
                    Array.Copy(Source.Pixels, SourceOffset, newImage.Pixels, BaseOffset, TotalWidth);

                }
            }
            return newImage;
        }
        public Brush GetBrush()
        {
            return new ImageBrush() { ImageSource = _ImageSource };
        }

        /// <summary>
        /// The crop is baked into a new image on each call, and UniformToFill stretches it over
        /// whatever area the brush paints.
        /// </summary>
        public CroppedBrush GetBrush(int offsetX, int offsetY, int width, int height)
        {
            return new CroppedBrush() 
            {
                NeedsTransform = false,
                Brush = new ImageBrush() { ImageSource = GetCroppedImage(offsetX, offsetY, width, height),Stretch=Stretch.UniformToFill} 
            };            
        }

        /// <summary>
        /// The explicit IPuzzleBrush members return the same values as the public properties and
        /// fields.
        /// </summary>
        double IPuzzleBrush.Width
        {
            get { return Width; }
        }

        double IPuzzleBrush.Height
        {
            get { return Height; }
        }

        Stream IPuzzleBrush.GetOriginalStream()
        {
            return OriginalStream;
        }
    }
}
