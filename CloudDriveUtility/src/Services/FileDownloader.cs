using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace CloudDriveUtility.Services
{
    public class DownloadCompletedEventArgs : EventArgs
    {
        public DownloadCompletedEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; }
    }

    public class FileDownloader
    {
        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        public void Download(Uri address, string destinationPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
            Log.WriteErrorLog("Download started [" + address + "] to [" + destinationPath + "]");

            WebClient client = new WebClient();
            client.DownloadFileCompleted += (sender, args) =>
            {
                client.Dispose();
                OnDownloadFileCompleted(address, args);
            };
            client.DownloadFileAsync(address, destinationPath);
        }

        private void OnDownloadFileCompleted(Uri address, AsyncCompletedEventArgs args)
        {
            bool succeeded = args.Error == null && !args.Cancelled;

            Log.WriteErrorLog(succeeded
                ? "Download completed [" + address + "]"
                : "Download failed [" + address + "][" + args.Error + "]");

            DownloadCompleted?.Invoke(this, new DownloadCompletedEventArgs(succeeded));
        }
    }
}
