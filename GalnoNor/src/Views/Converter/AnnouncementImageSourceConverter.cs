using System;
using PCLStorage;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class AnnouncementImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Converts the announcement image as url or local path.
        /// if exist in BigImage path in local storage otherwise to convert url
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">The Image whose source is set to the url when the file is not in local storage.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = value.ToString().Trim();
            // An empty value or the literal "null" yields an empty source.
            if ((fileName.Length > 0) && (!fileName.Equals("null")))
            {
                // Fire-and-forget: the local path is returned at once, and git swaps the Image to
                // the remote URL afterwards if the file is missing.
                git(parameter, fileName);

                return ImageSource.FromFile($"{FileSystem.Current.LocalStorage.Path}/BigImage/{fileName}");
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
       

        /// <summary>
        /// parameter must be the target Image; any other type throws inside this async void method.
        /// </summary>
        private async void git(object parameter, string imageName)
        {
            //view this image is exists in local storage (BigImage file)
            if (!await NewControls.FileManager.fileExists("BigImage", imageName))
            {
                Uri uri = new Uri("http://" + Helpers.Settings.ServerAddress + "/galtatra/Images/" + imageName);
                ((Image)parameter).Source = ImageSource.FromUri(uri);
            }
        }
    }
}
