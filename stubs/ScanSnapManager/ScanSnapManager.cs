// Stands in for the ScanSnap Manager host program. "register" records its path where the scanning
// client looks for it. Started with a settings ini, it scans the page images of the folder named by
// SCANSNAP_PAGES into one pdf or one jpg per page, writes a scansnap_result ini listing the files,
// starts the program named in the settings with that ini's path and waits for it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace ScanSnapManager
{
    class ScanSnapManager
    {
        static void Main(string[] args)
        {
            if (args[0] == "register")
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\ScanSnap\\Manager");
                key.SetValue("Path", Assembly.GetEntryAssembly().Location);
                key.Close();
                return;
            }

            // The settings ini is read as key=value lines; its keys are unique, so sections are skipped.
            Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(args[0]))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            string format = settings["Format"];

            string pages = Environment.GetEnvironmentVariable("SCANSNAP_PAGES");
            string[] extensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff", ".gif" };
            List<string> images = new List<string>();
            if (!string.IsNullOrEmpty(pages) && Directory.Exists(pages))
            {
                images = Directory.GetFiles(pages).Where(f => extensions.Contains(Path.GetExtension(f).ToLower()))
                    .OrderBy(f => f, StringComparer.Ordinal).ToList();
            }

            string output = Path.Combine(Path.GetTempPath(), "ScanSnap_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(output);
            List<string> files = new List<string>();
            PdfDocument pdf = new PdfDocument();
            for (int i = 0; i < images.Count; i++)
            {
                // Every page is re-encoded as JPEG with the chosen quality.
                MemoryStream jpeg = new MemoryStream();
                using (Bitmap bitmap = new Bitmap(images[i]))
                {
                    EncoderParameters quality = new EncoderParameters(1);
                    quality.Param[0] = new EncoderParameter(Encoder.Quality, long.Parse(settings["Quality"]));
                    bitmap.Save(jpeg, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), quality);
                }
                if (format == "pdf")
                {
                    XImage image = XImage.FromStream(jpeg);
                    PdfPage page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(image.PointWidth);
                    page.Height = XUnit.FromPoint(image.PointHeight);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawImage(image, 0, 0);
                    }
                }
                else
                {
                    files.Add(Path.Combine(output, "page" + i.ToString("000") + ".jpg"));
                    File.WriteAllBytes(files[i], jpeg.ToArray());
                }
            }
            if (format == "pdf" && images.Count > 0)
            {
                files.Add(Path.Combine(output, "scan.pdf"));
                pdf.Save(files[0]);
            }

            string result = Path.Combine(output, "scansnap_result_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".ini");
            List<string> lines = new List<string> { "[Result]", "Format=" + format, "FileCount=" + files.Count };
            for (int i = 0; i < files.Count; i++)
            {
                lines.Add("File" + i + "=" + files[i]);
            }
            File.WriteAllLines(result, lines);

            Process program = Process.Start(settings["Program"], "\"" + result + "\"");
            program.WaitForExit();
        }
    }
}
