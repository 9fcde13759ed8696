// Stands in for the Vintasoft.Twain TWAIN library and its scanners: the acquired images, their pixel
// work and their saving (JPEG through System.Drawing, TIFF through LibTiff.NET, PDF through PDFsharp).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Vintasoft.Twain
{
    public class AcquiredImageCollection
    {
        private readonly List<AcquiredImage> images = new List<AcquiredImage>();

        public TiffCompression TiffCompression { get; set; }
        public PdfImageCompression PdfImageCompression { get; set; }

        public AcquiredImage Last
        {
            get { return images.Count > 0 ? images[images.Count - 1] : null; }
        }

        internal void Add(AcquiredImage image)
        {
            images.Add(image);
        }
    }

    /// <summary>
    /// A page held as a 24-bit bitmap; Gray and BW pages keep equal R, G and B values.
    /// </summary>
    public class AcquiredImage
    {
        private readonly Device device;
        private Bitmap bitmap;

        internal AcquiredImage(Device device, string file)
        {
            this.device = device;
            using (Image page = Image.FromFile(file))
            {
                bitmap = new Bitmap(page.Width, page.Height, PixelFormat.Format24bppRgb);
                // libgdiplus reads 0 dpi from files that state none; such pages count as 96 dpi.
                bitmap.SetResolution(page.HorizontalResolution > 0 ? page.HorizontalResolution : 96, page.VerticalResolution > 0 ? page.VerticalResolution : 96);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.DrawImage(page, new Rectangle(0, 0, page.Width, page.Height));
                }
            }

            // The page takes the device's pixel type: Gray by luminance, BW by a threshold at 128.
            ImageInfo = new ImageInfo((TwainPixelType)device.PixelType);
            if (device.PixelType != PixelType.RGB)
            {
                bool bw = device.PixelType == PixelType.BW;
                ForEachPixel((p, i, x, y) =>
                {
                    int l = Luminance(p, i);
                    p[i] = p[i + 1] = p[i + 2] = (byte)(bw ? (l < 128 ? 0 : 255) : l);
                });
            }
        }

        public ImageInfo ImageInfo { get; private set; }

        // Adds brightness to every channel, clamped to 0..255.
        public void ChangeBrightness(int brightness)
        {
            Map(v => v + brightness);
        }

        // Scales every channel around 128 by (100 + contrast) / 100, clamped to 0..255.
        public void ChangeContrast(int contrast)
        {
            Map(v => 128 + (v - 128) * (100 + contrast) / 100);
        }

        public void Invert()
        {
            Map(v => 255 - v);
        }

        /// <summary>True when the share of pixels darker than near-white (luminance below 200) is below threshold.</summary>
        public bool IsBlank(float threshold)
        {
            long dark = 0;
            ForEachPixel((p, i, x, y) =>
            {
                if (Luminance(p, i) < 200)
                {
                    dark++;
                }
            });
            return dark < threshold * bitmap.Width * bitmap.Height;
        }

        public void Despeckle(int maxSpeckleWidth, int maxSpeckleHeight, int level1, int level2)
        {
            // Plain pass-through: the stand-in does no despeckling.
        }

        public void Deskew(BorderColor borderColor, int scanIntervalX, int scanIntervalY)
        {
            // Plain pass-through: the stand-in does no deskewing.
        }

        /// <summary>
        /// Crops a uniform border: keeps the bounding box of the pixels whose channels differ from the
        /// top-left pixel's by more than tolerance; a page without such pixels stays as it is.
        /// </summary>
        public void DetectBorder(int tolerance)
        {
            Color corner = bitmap.GetPixel(0, 0);
            int left = bitmap.Width, top = bitmap.Height, right = -1, bottom = -1;
            ForEachPixel((p, i, x, y) =>
            {
                if (Math.Abs(p[i] - corner.B) > tolerance || Math.Abs(p[i + 1] - corner.G) > tolerance || Math.Abs(p[i + 2] - corner.R) > tolerance)
                {
                    left = Math.Min(left, x);
                    right = Math.Max(right, x);
                    top = Math.Min(top, y);
                    bottom = Math.Max(bottom, y);
                }
            });
            if (right >= 0)
            {
                Bitmap cropped = bitmap.Clone(new Rectangle(left, top, right - left + 1, bottom - top + 1), PixelFormat.Format24bppRgb);
                cropped.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
                bitmap.Dispose();
                bitmap = cropped;
            }
        }

        /// <summary>
        /// Saves by extension: .jpg/.jpeg one JPEG; .tif/.tiff and .pdf add a page to the file of that
        /// name, starting it when missing.
        /// </summary>
        public void Save(string path)
        {
            device.Manager.Log(device.Info.ProductName + " Save " + path);
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".jpg" || extension == ".jpeg")
            {
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            else if (extension == ".tif" || extension == ".tiff")
            {
                SaveTiff(path);
            }
            else if (extension == ".pdf")
            {
                SavePdf(path);
            }
            else
            {
                throw new TwainException("Unsupported file format");
            }
        }

        private void SaveTiff(string path)
        {
            bool bw = ImageInfo.PixelType == TwainPixelType.BW;
            int samples = ImageInfo.PixelType == TwainPixelType.RGB ? 3 : 1;
            TiffCompression compression = device.AcquiredImages.TiffCompression;

            // Auto takes JPEG for Gray and RGB pages and PackBits for BW pages, which JPEG can't hold.
            if (compression == TiffCompression.Auto || (bw && compression == TiffCompression.Jpeg))
            {
                compression = bw ? TiffCompression.Rle : TiffCompression.Jpeg;
            }

            // BW pages are written 1 bit per pixel, 1 being white.
            using (Tiff tiff = Tiff.Open(path, File.Exists(path) ? "a" : "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, bitmap.Width);
                tiff.SetField(TiffTag.IMAGELENGTH, bitmap.Height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, bw ? 1 : 8);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, samples);
                tiff.SetField(TiffTag.PHOTOMETRIC, samples == 3 ? Photometric.RGB : Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.COMPRESSION, compression == TiffCompression.Uncompressed ? Compression.NONE :
                    compression == TiffCompression.Rle ? Compression.PACKBITS :
                    compression == TiffCompression.Jpeg ? Compression.JPEG : Compression.ADOBE_DEFLATE);
                tiff.SetField(TiffTag.ROWSPERSTRIP, bitmap.Height);
                tiff.SetField(TiffTag.XRESOLUTION, (double)bitmap.HorizontalResolution);
                tiff.SetField(TiffTag.YRESOLUTION, (double)bitmap.VerticalResolution);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);

                int width = bitmap.Width;
                byte[] row = new byte[bw ? (width + 7) / 8 : width * samples];
                ForEachPixel((p, i, x, y) =>
                {
                    if (bw)
                    {
                        row[x / 8] = (byte)((x % 8 == 0 ? 0 : row[x / 8]) | (p[i] < 128 ? 0 : 0x80 >> (x % 8)));
                    }
                    else if (samples == 1)
                    {
                        row[x] = p[i];
                    }
                    else
                    {
                        row[x * 3] = p[i + 2];
                        row[x * 3 + 1] = p[i + 1];
                        row[x * 3 + 2] = p[i];
                    }
                    if (x == width - 1)
                    {
                        tiff.WriteScanline(row, y);
                    }
                });
                tiff.WriteDirectory();
            }
        }

        private void SavePdf(string path)
        {
            PdfDocument document = File.Exists(path) ? PdfReader.Open(path, PdfDocumentOpenMode.Modify) : new PdfDocument();
            using (MemoryStream stream = new MemoryStream())
            {
                // A JPEG stream when Jpeg is asked for, else a lossless PNG that PDFsharp stores deflated.
                bitmap.Save(stream, device.AcquiredImages.PdfImageCompression == PdfImageCompression.Jpeg ? ImageFormat.Jpeg : ImageFormat.Png);
                stream.Position = 0;
                using (XImage image = XImage.FromStream(stream))
                {
                    // The page takes the bitmap's size at its resolution (the streams carry no dpi).
                    double width = bitmap.Width * 72.0 / bitmap.HorizontalResolution, height = bitmap.Height * 72.0 / bitmap.VerticalResolution;
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(width);
                    page.Height = XUnit.FromPoint(height);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawImage(image, 0, 0, width, height);
                    }
                    document.Save(path);
                }
            }
        }

        // Maps every channel through f, clamped to 0..255.
        private void Map(Func<int, int> f)
        {
            byte[] table = new byte[256];
            for (int v = 0; v < 256; v++)
            {
                table[v] = (byte)Math.Max(0, Math.Min(255, f(v)));
            }
            ForEachPixel((p, i, x, y) =>
            {
                p[i] = table[p[i]];
                p[i + 1] = table[p[i + 1]];
                p[i + 2] = table[p[i + 2]];
            });
        }

        private static int Luminance(byte[] p, int i)
        {
            return (p[i] * 114 + p[i + 1] * 587 + p[i + 2] * 299) / 1000;
        }

        // Calls f(bytes, index, x, y) for every pixel (B, G, R at index), row by row, through LockBits,
        // and writes the bytes back.
        private void ForEachPixel(Action<byte[], int, int, int> f)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte[] p = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, p, 0, p.Length);
            for (int y = 0; y < data.Height; y++)
            {
                for (int x = 0; x < data.Width; x++)
                {
                    f(p, y * data.Stride + x * 3, x, y);
                }
            }
            Marshal.Copy(p, 0, data.Scan0, p.Length);
            bitmap.UnlockBits(data);
        }
    }
}
