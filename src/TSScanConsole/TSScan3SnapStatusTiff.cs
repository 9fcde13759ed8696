/*
 * Merges the scanned result images into one multi-page TIFF, written to TSScan\TSSnap.tiff under
 * the user's application data folder. The first image is encoded into a memory stream with the
 * multi-frame flag, and each further image is appended to it as a new page. A final flush
 * completes the TIFF before its bytes are written to disk. When there are no result files, nothing
 * is written.
 */
using System;
using System.Text;
using TwainConsoleDemo;
using Ini;
using TWLogging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
namespace TSScanConsole
{
    class TSScan3SnapStatusTiff : ScanSnapStatus, IScanSnapStatus
    {
        /// <summary>
        /// Returns the first installed encoder whose FormatDescription matches the given text
        /// exactly, or null when none does.
        /// </summary>
        private ImageCodecInfo GetCodecForString(string type)
        {
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < info.Length; i++)
            {
                if(info[i].FormatDescription.Equals(type))
                return info[i];
            }
            return null;
        }

        private MemoryStream SaveBitmapAsMemoryStream(Bitmap bitmap, ImageCodecInfo codecInfo, EncoderParameters iparams)
        {
            MemoryStream memStream = new MemoryStream();
            bitmap.Save(memStream, codecInfo, iparams);
            return memStream;
        }

        private void FlushFile(Bitmap bitmap, MemoryStream memStream, string fileName)
        {
            // The Flush save flag closes the multi-frame encode begun by the first Save. It has to
            // follow every SaveAdd, and the stream is read only afterwards, so the bytes written
            // hold the complete TIFF.
            EncoderParameter saveEncParam = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long) EncoderValue.Flush);
            EncoderParameters saveEncoder = new EncoderParameters(1);
            saveEncoder.Param[0] = saveEncParam;
            bitmap.SaveAdd(saveEncoder);
            WriteStreamToFile(memStream, fileName);
            bitmap.Dispose();
        }

        private void WriteStreamToFile(MemoryStream memStream, string filename)
        {
            File.WriteAllBytes(filename, memStream.ToArray());
            memStream.Close();
            memStream.Dispose();
        }

        public void GenerateStatus()
        {
            string path = Functions.profilelocation("");
            string uniquefolder = Functions.tempfile("");
            // Get image codec info
            ImageCodecInfo infoTiff = GetCodecForString(@"TIFF");

            MemoryStream ms = new MemoryStream();
            Bitmap bitmapfirst = null;
            if (this.scanSnapResultFile.Files.Count > 0)
            {
                for (int x = 1; x <= this.scanSnapResultFile.Files.Count; x++)
                {
                    if (x == 1)
                    {
                        EncoderParameters param = new EncoderParameters(1);
                        param.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long) EncoderValue.MultiFrame);
                        bitmapfirst = (Bitmap)System.Drawing.Image.FromFile(this.scanSnapResultFile.Files[x - 1]);
                        // This stream replaces the one created above and stays the target that
                        // later SaveAdd calls on bitmapfirst write into.
                        ms = SaveBitmapAsMemoryStream(bitmapfirst, infoTiff, param);
                    }
                    else
                    {
                        EncoderParameters param = new EncoderParameters(2);
                        param.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long) EncoderValue.MultiFrame);
                        param.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long) EncoderValue.FrameDimensionPage);

                        Bitmap bitmapnext = (Bitmap)System.Drawing.Image.FromFile(this.scanSnapResultFile.Files[x - 1]);
                        // Example: with three files, x = 1 writes page one, then x = 2 and x = 3
                        // append pages two and three.
                        bitmapfirst.SaveAdd(bitmapnext, param);

                        bitmapnext.Dispose();
                    }

                }

                FlushFile(bitmapfirst, ms, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\TSScan\TSSnap.tiff");
            }
        }
    }
}
