/*
 * Value converters for data bindings that turn model values into images, colors and display text.
 * Message statuses become status icons or colors, and member ids and image names become profile
 * images. Server timestamps become readable dates, a banned flag becomes an icon, and text gets a
 * colored first letter. ProfileImageSourceConverter downloads thumbnails into the local BigImage
 * folder that ImageSourceConverter reads from. Every ConvertBack returns null, so these converters
 * serve only one-way bindings.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using GalnoNor.Views.Methods;
using PCLStorage;
using GalnoNor.Core;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalnoNor.NewControls;

namespace GalnoNor.Views.Converter
{
    public class ImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// The group icon name is returned as a bundled image, and any other non-blank name is
        /// loaded from BigImage under local storage, so " a.jpg " maps to
        /// LocalStorage/BigImage/a.jpg. A blank name falls back to the default profile icon.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter , System.Globalization.CultureInfo culture)
        {
            string _val = value.ToString().Trim();
            if (_val.Equals("groupicon.png"))
            {
                return "groupicon.png";
            }
            else if (_val.Length > 0)
            {
                return ImageSource.FromFile(string.Format("{0}/{1}/{2}", FileSystem.Current.LocalStorage.Path, "BigImage", _val));
            }
            return "profilicon.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class MessageStatusImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Readed and Pending map to their own icons, and every other status maps to the local
        /// icon. A null value throws inside the try, so the result is an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string uri = string.Empty;
            try
            {
                 if (value.ToString().Equals("Readed")) { 
                    uri = "readedicon.png";
                } else if (value.ToString().Equals("Pending"))
                {
                    uri = "pendingicon.png";
                } else
                {
                    uri = "inlocalicon.png";
                }
            }catch
            {

            }
            
            return uri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class MessageStatusTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact string Readed is shown black; every other status, Pending included,
            // is red.
            return value.ToString().Equals("Readed") ? Color.Black : Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ProfileImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Always returns the default profile icon. When the value parses as an integer member id,
        /// a thumbnail download starts in the background and is not awaited; a null or non-numeric
        /// value throws inside the try and skips the download.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            var uri = (ImageSource)"profilicon.png";
            try
            {
                int _id = System.Convert.ToInt32(value.ToString());

                if (value != null && !value.ToString().Equals("null"))
                {
                    download(_id);
                }
            }
            catch
            {
                
            }
            return uri;
                 
        }

         
        private  async void downloadAsync(int _memberId)
        {
            await download(_memberId);
        }



        /// <summary>
        /// Asks the server for the member's record, sending the current user's session key and the
        /// member id as the _Owner binding. It reads a WhoAmI only when the response has content
        /// and at least one affected row, and downloads its thumbnail into BigImage only if that
        /// file is not already stored. Returns the saved path, or an empty string when nothing was
        /// downloaded.
        /// </summary>
        private Task<string> download(int _memberId)
        {
            return Task.Run(async () =>
            {
                string path = string.Empty;

                var _bindings = new Dictionary<string, object>();
                _bindings.Add("_Owner", _memberId);

                var _content = new Dictionary<string, object>();
                _content.Add("SessionKey", App.vt.getUser().SessionKey);
                _content.Add("Bindings", _bindings);

                var request = new Request(248415245, _content);
                var response = await App.Postman().sendPackage(request);
                if (GalnoNor.NewControls.Methods.IsNotResponseNullOrContainerNull(response))
                {
                    if (response.AffectedRows > 0)
                    {
                        var _whoami = GalnoNor.NewControls.Methods.getItemResponse<WhoAmI>(response);
                        if (!await FileManager.fileExists("BigImage", _whoami.Image))
                        {
                            // The download address is built from the configured server address,
                            // the thumbnail folder and the image name.
                            path = await FileManager.saveFileFromUrl("http://" + Helpers.Settings.ServerAddress + "/media/Images/Thumbnails/" + _whoami.Image, "BigImage");
                        }
                    }
                }



                return path;
            });
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ServerDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts at the current time, so a value that cannot be converted still displays as
            // now.
            DateTime val = DateTime.Now;
            try { 
                val = System.Convert.ToDateTime(value);

            }catch
            {

            }
            return General.getServerDisplayDate(val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ServerDateTimeForChatsConverter : IValueConverter
    {
        /// <summary>
        /// Converts the server time with General.getServerDisplayDate, then labels it by day. A
        /// time of 14:05 today gives "Bugün, 14.05", yesterday's dates get the second prefix, and
        /// older dates show day, month name and time. An unconvertible value yields an empty
        /// string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string val = String.Empty;
            try
            {
                var displayDate = General.getServerDisplayDate(System.Convert.ToDateTime(value));
                if (displayDate.Date == DateTime.Today.Date)
                {
                    val = string.Format("Bugün, {0}", displayDate.ToString("HH.mm"));
                } else if (displayDate.Date == DateTime.Today.AddDays(-1).Date)
                {
                    val = string.Format("Dün, {0}", displayDate.ToString("HH.mm"));
                } else
                {
                    // Month names come from the current thread culture, not from the culture
                    // argument.
                    val = displayDate.ToString("dd MMMM, HH.mm");
                }
                
            }
            catch
            {

            }
            return val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class TextTabConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Passes the value through as its string form.
            return value.ToString();

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class BannedImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact value No selects dobannedicon.png; anything else selects
            // doesbannedicon.png.
            return value.ToString().Equals("No") ? "dobannedicon.png" : "doesbannedicon.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class FirstLetterTextColorConverter : IValueConverter
    {
        /// <summary>
        /// Blank text yields an empty FormattedString; otherwise the first character is red and the
        /// rest yellow. The length test trims but the split does not, so " Ali" gives a red space
        /// and a yellow "Ali". A null value throws inside the try and also yields an empty result.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var formattedObject = new FormattedString();

            try { 
                string text = value.ToString()==null ? "" : value.ToString();
                if (text.Trim().Length > 0)
                {
                    formattedObject.Spans.Add(new Span { Text = text.Substring(0, 1), ForegroundColor = Color.Red });
                    formattedObject.Spans.Add(new Span { Text = text.Substring(1), ForegroundColor = Color.Yellow });
                }
            }
            catch
            {
                
            }
            return formattedObject;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }


}
