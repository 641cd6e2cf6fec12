/*
 * Describes one promoted app and caches its image on disk and in memory. Items are built either
 * from explicit values or from an XML element, and both routes derive FilePath from ImageId under
 * GameManager.FILE_PATH. DownloadImage writes the file asynchronously, and the completion handler
 * loads its bytes into _image. GetImage prefers those bytes before reading the file itself.
 */
using System;
using System.Net;
using System.IO;
using System.Xml.Linq;

namespace Assets.Scripts.Common.Environment
{
    public class PromoItem
    {
        public PromoItem(string appName, string packageName, string imageId, string imageLink, bool enabled, string holderId)
        {
            AppName = appName;
            PackageName = packageName;
            ImageLink = imageLink;
            Enabled = enabled;
            HolderId = holderId;
            ImageId = imageId;

            FilePath = BuildFilePath(ImageId);
        }

        /// <summary>
        /// Keeps the joined path only when its normalised form still lies under the normalised base
        /// folder, compared ordinally. For example, an imageId of "../x" resolves outside the
        /// folder and yields null. A path that makes GetFullPath throw also yields null.
        /// </summary>
        private static string BuildFilePath(string imageId)
        {
            var filePath = GameManager.FILE_PATH + "/" + imageId;

            try
            {
                var basePath = Path.GetFullPath(GameManager.FILE_PATH + "/");
                var fullPath = Path.GetFullPath(filePath);

                if (fullPath.StartsWith(basePath, StringComparison.Ordinal))
                {
                    return filePath;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Bytes loaded by the download completion handler. They stay null until a download ends
        /// with the file present.
        /// </summary>
        private byte[] _image;

		public PromoItem (XElement element)
		{
            // A missing enabled or name attribute, or an enabled value other than true or false,
            // throws here.
            Enabled = Boolean.Parse(element.Attribute("enabled").Value);
            AppName = element.Attribute("name").Value;

            var elements = element.Elements();

            // Children are matched by element name, and unknown names are skipped. A repeated name
            // keeps its last value, and any of the four properties can stay null.
            foreach (var xElement in elements)
            {
                if (xElement.Name == "imageLink")
                {
                    ImageLink = xElement.Value;
                }

                if (xElement.Name == "imageId")
                {
                    ImageId = xElement.Value;
                }

                if (xElement.Name == "packageName")
                {
                    PackageName = xElement.Value;
                }

                if (xElement.Name == "holderId")
                {
                    HolderId = xElement.Value;
                }
            }

            FilePath = BuildFilePath(ImageId);
		}

        public string AppName { get; private set; }
        public string PackageName { get; private set; }
        public string ImageLink { get; private set; }
        public bool Enabled { get; private set; }
        public string HolderId {get; private set;}
        public string ImageId {get; private set;}
        public string FilePath {get; private set;}

        public void DownloadImage()
        {
            // A null FilePath means the image id resolved outside the folder, so nothing is
            // fetched.
            if (FilePath == null)
            {
                return;
            }

            WebClient client = new WebClient();
            client.DownloadFileCompleted += DownloadImageCompleted;
            // Returns at once. DownloadImageCompleted fires when the transfer ends, whether it
            // succeeded or not.
            client.DownloadFileAsync(new Uri(ImageLink), FilePath);
        }

        void DownloadImageCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Only the file's presence is checked, not the event's error, so any file already at
            // the path is read.
            if (File.Exists(FilePath))
            {
                _image = System.IO.File.ReadAllBytes(FilePath);
            }  
        }

        /// <summary>
        /// Prefers the cached bytes. Otherwise it reads the file on every call without caching the
        /// result, and returns null when neither exists.
        /// </summary>
        public byte[] GetImage()
        {
            if (_image != null)
            {
                return _image;
            }

            if (File.Exists(FilePath))
            {
                return System.IO.File.ReadAllBytes(FilePath);
            }

            return _image;
            
        }
    }
}
