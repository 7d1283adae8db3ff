/*
 * Reads, writes and deletes JPEG images in the app's isolated storage, and copies a bitmap into
 * the phone's media library. Saving re-encodes through a WriteableBitmap at full pixel size with
 * quality 85, after deleting any file of the same name. The delete, read, bool-returning save and
 * library save methods catch their own errors, while the Image overload lets exceptions reach the
 * caller.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;

using Microsoft.Xna.Framework.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone;
using System.Resources;

namespace Ixberia
{
    public class ImagesHelper
    {

        public string ApplicationName { get; set; }

        public ImagesHelper()
        {
            ApplicationName = "ImageSearch";
            
        }

        /// <summary>
        /// A missing file and a storage error both end silently, so callers cannot tell a deletion
        /// from a no-op.
        /// </summary>
        public static void DeleteImage(string ImageName)
        {
            try
            {
        IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication();
            if (appStorage.FileExists(ImageName) == false)
            {
                return;
            }

            appStorage.DeleteFile(ImageName);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns null when the file is absent or cannot be opened or decoded as JPEG; otherwise
        /// it returns the decoded pixels, and the using block closes the stream.
        /// </summary>
        public WriteableBitmap GetImage(string ImageName)
        {
            try
            {
                IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication();
                if (appStorage.FileExists(ImageName) == false)
                {
                    return null;
                }
                using (IsolatedStorageFileStream loFileStream = appStorage.OpenFile(ImageName, FileMode.Open))
                {
                    return PictureDecoder.DecodeJpeg(loFileStream);
                }
            }
            catch
            {
                return null;
            }
        }

        public void SaveImage(Image image, string imagename)
        {
            IsolatedStorageFile ISF = IsolatedStorageFile.GetUserStoreForApplication();
            if (ISF.FileExists(imagename)) ISF.DeleteFile(imagename);
            using (IsolatedStorageFileStream Newfile = ISF.CreateFile(imagename))
            {
                // The two-argument constructor renders the visual element as it currently appears,
                // with no transform, instead of reading its source image.
                WriteableBitmap bitmap = new WriteableBitmap(image, null);
                bitmap.SaveJpeg(Newfile, bitmap.PixelWidth, bitmap.PixelHeight, 0, 85);
            }
        }

        /// <summary>
        /// Returns true once the file is written and false on any exception, in which case an older
        /// file of the same name may already have been deleted.
        /// </summary>
        public bool SaveImage(BitmapImage image, string imagename)
        {
            try
            {
                IsolatedStorageFile ISF = IsolatedStorageFile.GetUserStoreForApplication();
                if (ISF.FileExists(imagename)) ISF.DeleteFile(imagename);
                using (IsolatedStorageFileStream Newfile = ISF.CreateFile(imagename))
                {
                    WriteableBitmap bitmap = new WriteableBitmap(image);
                    bitmap.SaveJpeg(Newfile, bitmap.PixelWidth, bitmap.PixelHeight, 0, 85);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SaveImageToLibrary(BitmapImage image1, string imagename)
        {
            try
            {
                // The picture is first encoded to this fixed scratch file, which is overwritten on
                // every call and left in storage afterwards. The file is then reopened read-only
                // so MediaLibrary can copy it under imagename.
                string FileName = "Temp1.jpg";
                IsolatedStorageFile ISF = IsolatedStorageFile.GetUserStoreForApplication();
                if (ISF.FileExists(FileName)) ISF.DeleteFile(FileName);
                using (IsolatedStorageFileStream Newfile = ISF.CreateFile(FileName))
                {
                    WriteableBitmap bitmap = new WriteableBitmap(image1);
                    bitmap.SaveJpeg(Newfile, bitmap.PixelWidth, bitmap.PixelHeight, 0, 85);
                }
                using (IsolatedStorageFileStream Newfile = ISF.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                {
                    MediaLibrary library = new MediaLibrary();
                    library.SavePicture(imagename, Newfile);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
