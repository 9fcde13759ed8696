// Stands in for the Vintasoft.Twain TWAIN library and its scanners: its enums, exceptions and small
// types. The scanners are folders (see DeviceManager.cs).
using System;
using System.IO;

namespace Vintasoft.Twain
{
    public enum LogInfoLevel
    {
        Error, Warnings, Info, Debug
    }

    public enum DeviceManagerState
    {
        Closed, Opened, SourceSelected
    }

    public enum DeviceState
    {
        Closed, Opened
    }

    public enum AcquireModalState
    {
        None, ImageAcquired, ScanCompleted, ScanCanceled, UserInterfaceClosed, ScanFailed
    }

    public enum PixelType
    {
        BW, Gray, RGB
    }

    public enum TwainPixelType
    {
        BW, Gray, RGB
    }

    /// <summary>Rle is PackBits.</summary>
    public enum TiffCompression
    {
        Auto, Uncompressed, Rle, Jpeg, Zip
    }

    public enum PdfImageCompression
    {
        Auto, Uncompressed, Jpeg, Zip
    }

    public enum BorderColor
    {
        AutoDetect, Black, White
    }

    public enum PageSize
    {
        None, A3, A4, A5, A6, B4, B5, B6, USLetter, USLegal, USExecutive, BusinessCard, Postcard
    }

    public class TwainException : Exception
    {
        public TwainException(string message) : base(message)
        {
        }
    }

    public class TwainDeviceManagerException : TwainException
    {
        public TwainDeviceManagerException(string message) : base(message)
        {
        }
    }

    public class TwainDeviceException : TwainException
    {
        public TwainDeviceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Keeps the registration values; the stand-in checks nothing.
    /// </summary>
    public class TwainGlobalSettings
    {
        internal string User, Email, Code;

        public void Register(string user, string email, string code)
        {
            User = user;
            Email = email;
            Code = code;
        }
    }

    /// <summary>
    /// The file DeviceManager.Log writes to while Enabled; append false empties it first.
    /// </summary>
    public class DeviceManagerLogger
    {
        internal readonly string FileName;

        public DeviceManagerLogger(string path, bool append)
        {
            FileName = path;
            if (!append)
            {
                File.WriteAllText(path, "");
            }
        }

        public bool Enabled { get; set; }
        public LogInfoLevel LogInfoLevel { get; set; }
    }

    public class DeviceInfo
    {
        internal DeviceInfo(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; private set; }
    }

    public class ImageAcquiringProgressEventArgs : EventArgs
    {
        internal ImageAcquiringProgressEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; private set; }
    }

    public class ImageInfo
    {
        internal ImageInfo(TwainPixelType pixelType)
        {
            PixelType = pixelType;
        }

        public TwainPixelType PixelType { get; private set; }
    }
}
