// Stands in for the Vintasoft.Twain TWAIN library and its scanners: a scanner is a folder whose image
// files, by name, are the pages of one pass and whose pagesizes.txt lists its page sizes, one a line,
// the current one first.
using System;
using System.IO;
using System.Linq;

namespace Vintasoft.Twain
{
    public class Device
    {
        private static readonly string[] PageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff", ".gif" };

        internal readonly DeviceManager Manager;
        private readonly string folder;
        private PageSize[] pageSizes = new PageSize[0];

        // The pages of the pass in progress, the index of the next one and the state last returned.
        private string[] pages;
        private int next;
        private AcquireModalState last = AcquireModalState.None;

        // Set by CancelTransfer, which may run on another thread.
        private volatile bool cancel;

        internal Device(DeviceManager manager, string folder)
        {
            Manager = manager;
            this.folder = folder;
            Info = new DeviceInfo(Path.GetFileName(folder));
            PixelType = PixelType.RGB;
            AcquiredImages = new AcquiredImageCollection();
        }

        public DeviceInfo Info { get; private set; }
        public DeviceState State { get; private set; }
        public bool ShowUI { get; set; }
        public PixelType PixelType { get; set; }
        // Kept only: a pass delivers the folder's pages either way.
        public bool DuplexEnabled { get; set; }
        public PageSize PageSize { get; private set; }
        public AcquiredImageCollection AcquiredImages { get; private set; }
        public event EventHandler<ImageAcquiringProgressEventArgs> ImageAcquiringProgress;

        public bool Online
        {
            get { return Directory.Exists(folder); }
        }

        public PageSize[] GetSupportedPageSizes()
        {
            return (PageSize[])pageSizes.Clone();
        }

        public void Open()
        {
            string file = Path.Combine(folder, "pagesizes.txt");
            pageSizes = !File.Exists(file) ? new PageSize[0] : File.ReadAllLines(file).Where(l => l.Trim() != "")
                .Select(l => (PageSize)Enum.Parse(typeof(PageSize), l.Trim(), true)).ToArray();
            PageSize = pageSizes.Length > 0 ? pageSizes[0] : PageSize.None;
            State = DeviceState.Opened;
            Manager.Log(Info.ProductName + " Open");
        }

        public void Close()
        {
            State = DeviceState.Closed;
            Manager.Log(Info.ProductName + " Close");
        }

        public void CancelTransfer()
        {
            cancel = true;
            Manager.Log(Info.ProductName + " CancelTransfer");
        }

        /// <summary>
        /// One state per call: ImageAcquired per page, ScanCompleted, UserInterfaceClosed when ShowUI,
        /// then None; the call after None starts a new pass. A cancel makes the next call of a pass
        /// ScanCanceled; after ScanCanceled, ScanFailed or UserInterfaceClosed comes None.
        /// </summary>
        public AcquireModalState AcquireModal()
        {
            AcquireModalState state;
            if (last == AcquireModalState.ScanCompleted && ShowUI)
            {
                state = AcquireModalState.UserInterfaceClosed;
            }
            else if (last != AcquireModalState.None && last != AcquireModalState.ImageAcquired)
            {
                state = AcquireModalState.None;
            }
            else if (cancel)
            {
                state = AcquireModalState.ScanCanceled;
            }
            else
            {
                state = NextPage();
            }

            // A cancel that came after the pass's pages is dropped when the pass ends.
            if (state == AcquireModalState.ScanCanceled || state == AcquireModalState.None)
            {
                cancel = false;
            }
            last = state;
            Manager.Log(Info.ProductName + " AcquireModal: " + state);
            return state;
        }

        private AcquireModalState NextPage()
        {
            if (last == AcquireModalState.None)
            {
                pages = Directory.GetFiles(folder).Where(f => PageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.Ordinal).ToArray();
                next = 0;
            }
            if (next == pages.Length)
            {
                return AcquireModalState.ScanCompleted;
            }

            for (int progress = 0; progress <= 100; progress += 25)
            {
                if (ImageAcquiringProgress != null)
                {
                    ImageAcquiringProgress(this, new ImageAcquiringProgressEventArgs(progress));
                }
            }
            try
            {
                AcquiredImages.Add(new AcquiredImage(this, pages[next++]));
                return AcquireModalState.ImageAcquired;
            }
            catch (Exception ex)
            {
                // A page that can't be read.
                Manager.Log(Info.ProductName + " page failed: " + ex.Message);
                return AcquireModalState.ScanFailed;
            }
        }
    }
}
