/*
 * Static helpers for the app's local files, HTTP transfers, photo picking and image sources, built
 * on PCLStorage's local storage root, Plugin.Media and HttpClient. Every path argument is a folder
 * name directly under local storage plus a file name inside it, and most readers first call
 * fileExists, which itself calls folderExists, so a missing folder or file turns into null, false
 * or an empty string. The writers create the folder on demand. No state is kept between calls;
 * each method reaches storage or the network anew.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using PCLStorage;
using System.IO;
using GalnoNor.NewControls.XamMd5;
using FileAccess = PCLStorage.FileAccess;


namespace GalnoNor.NewControls
{
    public class FileManager
    {
        /// <summary>
        /// Returns early when the folder is already there; OpenIfExists below also covers a folder
        /// that appears between the check and the create.
        /// </summary>
        public static async Task createFolder(string folderName)
        {
            var exists = await folderExists(folderName);
            if (exists)
                return;



            await PCLStorage.FileSystem.Current.LocalStorage.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists);





        }

        /// <summary>
        /// True only when the name resolves to a file; a subfolder with the same name, or a missing
        /// parent folder, yields false.
        /// </summary>
        public static async Task<bool> fileExists(string folderName, string fileName)
        {
            var exists = await folderExists(folderName);
            if (exists)
            {
                IFolder folder = await PCLStorage.FileSystem.Current.LocalStorage.GetFolderAsync(folderName);

                ExistenceCheckResult fileResult = await folder.CheckExistsAsync(fileName);
                if (fileResult == ExistenceCheckResult.FileExists)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Any result other than FolderExists, including the name being a file, counts as absent.
        /// </summary>
        public static async Task<bool> folderExists(string folderName)
        {

            ExistenceCheckResult folderResult = await PCLStorage.FileSystem.Current.LocalStorage.CheckExistsAsync(folderName);

            if (folderResult != ExistenceCheckResult.FolderExists)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// ReplaceExisting drops any earlier file of that name. The copy starts from the stream's
        /// current position and runs synchronously, and the caller keeps ownership of the source
        /// stream. The result is the stored file's full path.
        /// </summary>
        public static async Task<string> saveStreamToFile(Stream stream, string folderName, string fileName)
        {
            var folder = await PCLStorage.FileSystem.Current.LocalStorage.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists);

            IFile file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

            using (var fileStream = await file.OpenAsync(FileAccess.ReadAndWrite))
            {
                stream.CopyTo(fileStream);
            }

            return file.Path;
        }

        /// <summary>
        /// Copies the file into a MemoryStream so the file handle is closed before returning, then
        /// rewinds it so callers read from the start. Returns null when the folder or file is
        /// missing.
        /// </summary>
        public static async Task<Stream> getStreamFile(string folderName, string fileName)
        {
            Stream st = null;

            var exists = await fileExists(folderName, fileName);
            if (exists)
            {
                var folder = await PCLStorage.FileSystem.Current.LocalStorage.GetFolderAsync(folderName);

                IFile file = await folder.GetFileAsync(fileName);
                using (var fileStream = await file.OpenAsync(FileAccess.ReadAndWrite))
                {
                    st = new MemoryStream();
                    fileStream.CopyTo(st);
                    st.Position = 0;
                }



            }
            return st;
        }
        /// <summary>
        /// Same copy as getStreamFile but without the existence check, so it never returns null for
        /// a missing file; whatever the folder or file lookup does in that case reaches the caller.
        /// </summary>
        public static async Task<Stream> getStreamFile2(string folderName, string fileName)
        {
            Stream st = null;


            var folder = await PCLStorage.FileSystem.Current.LocalStorage.GetFolderAsync(folderName);

            IFile file = await folder.GetFileAsync(fileName);
            using (var fileStream = await file.OpenAsync(FileAccess.ReadAndWrite))
            {
                st = new MemoryStream();
                fileStream.CopyTo(st);
                st.Position = 0;
            }



            return st;
        }

        /// <summary>
        /// Acts as a download cache keyed on the URL's last path segment: "img/a.png" gives
        /// "a.png", and any query string stays part of the name. A cached file's path is returned
        /// without any network call.
        /// </summary>
        public static async Task<string> saveFileFromUrl(string url, string folderName)
        {

            var fileName = url.Split('/').Last();
            var exists = await fileExists(folderName, fileName);
            if (exists)
            {
                IFile f2 = await getFileFromFolder(folderName, fileName);
                return f2.Path;
            }

            else
            {
                using (var http = new HttpClient())
                using (var fileStream = await http.GetStreamAsync(url))
                {
                    // Made before saving; saveStreamToFile also opens the folder with
                    // OpenIfExists, so this repeat does no harm.
                    await createFolder(folderName);


                    return await saveStreamToFile(fileStream, folderName, fileName);
                }
            }

        }



        /// <summary>
        /// Returns null instead of throwing when the folder or file is missing; readFileAsString
        /// and saveFileFromUrl rely on this only after their own existence check.
        /// </summary>
        public static async Task<IFile> getFileFromFolder(string folder, string file)
        {

            PCLStorage.IFolder rootFolder = PCLStorage.FileSystem.Current.LocalStorage;
            IFile requestedFile = null;
            var exists = await fileExists(folder, file);
            if (exists)
            {
                var folder2 = await rootFolder.GetFolderAsync(folder);


                requestedFile = await folder2.GetFileAsync(file);
            }


            return requestedFile;

        }



        /// <summary>
        /// Unlike getFileFromFolder, this creates the folder and file when absent; OpenIfExists
        /// hands back an existing file unchanged.
        /// </summary>
        public static async Task<IFile> getNewFileFromFolder(string folder, string file)
        {

            await createFolder(folder);

            var folder2 = await PCLStorage.FileSystem.Current.LocalStorage.GetFolderAsync(folder);
            var requestedFile = await folder2.CreateFileAsync(file, CreationCollisionOption.OpenIfExists);
            return requestedFile;

        }



        /// <summary>
        /// A missing file and an empty file both come back as string.Empty, so callers cannot tell
        /// them apart.
        /// </summary>
        public static async Task<string> readFileAsString(string folderName, string fileName)
        {


            var exists = await fileExists(folderName, fileName);
            if (exists)
            {
                IFile requestedFile = await getFileFromFolder(folderName, fileName);
                return await requestedFile.ReadAllTextAsync();

            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Returns the full path of the written file.
        /// </summary>
        public static async Task<string> createFileFromString(string folderName, string fileName, string fileContent)
        {


            IFile requestedFile = await getNewFileFromFolder(folderName, fileName);
            await requestedFile.WriteAllTextAsync(fileContent);

            return requestedFile.Path;
        }


        /// <summary>
        /// The existence check only gates the upload; the bytes sent come from the stream argument,
        /// and the stored file is never opened. The part is named by parameterName and carries
        /// fileName as its file name.
        /// </summary>
        public static async Task<bool> uploadImage(string folderName, string fileName, string serverUrl, string parameterName, System.IO.Stream stream)
        {
            bool result = false;
            var exists = await fileExists(folderName, fileName);
            if (exists)
            {
                using (var client = new HttpClient())
                {

                    // Timeout.Infinite is -1 ms, which HttpClient treats as no timeout, so a large
                    // upload is never cut off by the default limit.
                    client.Timeout = TimeSpan.FromMilliseconds(Timeout.Infinite);
                    using (var content = new MultipartFormDataContent())
                    {
                        using (var sc = new StreamContent(stream))
                        {


                            content.Add(sc, parameterName, fileName);
                            var response = await client.PostAsync(serverUrl, content);
                            // Only 200 counts as success; other 2xx codes such as 201 still return
                            // false.
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                result = true;
                            }
                        }


                    }


                }
            }

            return result;

        }



        /// <summary>
        /// "-99" marks "no account": only a different value adds the Account form field. The image
        /// part is always named "I".
        /// </summary>
        public static async Task<bool> uploadImage(string serverUrl, string fileName, System.IO.Stream streamContent, string app_Account= "-99")
        {
            bool result = false;


                using (var client = new HttpClient())
                {

                    client.Timeout = TimeSpan.FromMilliseconds(Timeout.Infinite);
                    using (var content = new MultipartFormDataContent())
                    {
                        using (var sc = new StreamContent(streamContent))
                        {

                        using (var scAccount = new StringContent(app_Account))
                        {

                            // The StringContent is built and disposed even when it is never added
                            // to the form.
                            if (app_Account != "-99")
                            {
                                content.Add(scAccount, "Account");
                            }

                        
                            content.Add(sc, "I", fileName);
                            var response = await client.PostAsync(serverUrl, content);
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                result = true;
                            }
                        }}


                    }


                }
            

            return result;

        }











        /// <summary>
        /// Returns null when picking is unsupported, when the user cancels, or when any exception
        /// is thrown, since the catch swallows it.
        /// </summary>
        public static async Task<MediaFile> pickPhoto()
        {
            MediaFile mf = null;
            try
            {
                var media = CrossMedia.Current;

                if (!media.IsPickPhotoSupported)
                {
                    return null;
                }

               


                mf = await media.PickPhotoAsync();
                if (mf == null)
                { return null; }

            }
            catch
            { }
            return mf;
        }

        public static ImageSource getImageSourceFromStream(Plugin.Media.Abstractions.MediaFile mf)
        {
            // The factory runs each time the image is loaded, opening a fresh stream from the
            // media file every time; a failure yields a null stream instead of an exception.
            ImageSource imgSource = ImageSource.FromStream(() =>
            {
                System.IO.Stream st = null;
                try
                {
                    st = mf.GetStream();

                }
                catch
                { }
                return st;


            });
            return imgSource;
        }


        public static ImageSource getImageSourceFromByteArray(byte[] byteArray)
        {
            // Each load wraps the same array in a new MemoryStream, so the array must stay
            // unchanged while the image source is in use.
            ImageSource imgSource = ImageSource.FromStream(() =>
            {
                System.IO.Stream st = null;
                try
                {
                    st = getStreamFromByteArray(byteArray);

                }
                catch
                { }
                return st;


            });
            return imgSource;
        }


        /// <summary>
        /// There is no await here, so the whole copy runs synchronously before the
        /// already-completed task is returned.
        /// </summary>
        public static async Task<byte[]> getByteArrayOfFile(MediaFile mf)
        {
            using (var memoryStream = new MemoryStream())
            using (var stream = mf.GetStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            } 
        }



        /// <summary>
        /// Copies from the stream's current position to its end; the source is not rewound or
        /// disposed.
        /// </summary>
        public static async Task<byte[]> getByteArrayFromStream(Stream st)
        {
            using (var memoryStream = new MemoryStream())
            {
                st.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }





        /// <summary>
        /// Reads the whole media file into memory, then hashes those bytes through XamMd5.MD5 by
        /// assigning ValueAsByte and reading FingerPrint.
        /// </summary>
        public static async Task<string> getMd5Name(MediaFile mf)
        {
            XamMd5.MD5 md5 = new XamMd5.MD5();
            md5.ValueAsByte = await getByteArrayOfFile(mf);
            return md5.FingerPrint;
        }


        public static async Task<string> getMd5Name(byte[] dizi)
        {
            XamMd5.MD5 md5 = new XamMd5.MD5();
            
            md5.ValueAsByte = dizi;
            return md5.FingerPrint;
        }



        /// <summary>
        /// Same hashing, but from text through the Value property; how the text becomes bytes is
        /// left to XamMd5.MD5.
        /// </summary>
        public static  string getMd5Name(string text)
        {
            XamMd5.MD5 md5 = new XamMd5.MD5();

            md5.Value = text;
            return md5.FingerPrint;
        }


        /// <summary>
        /// MemoryStream wraps the given array without copying it, and the stream cannot grow past
        /// the array's length.
        /// </summary>
        public static Stream getStreamFromByteArray(byte[] byteArray)
        {
            return new MemoryStream(byteArray);
        }


    }
}
