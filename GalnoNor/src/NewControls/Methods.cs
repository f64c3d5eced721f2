using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.Services;

using Newtonsoft.Json.Linq;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// Helpers shared by the pages: reading server responses, checking form input, alerts, taps
    /// and small platform touches. Some are also used as extension methods.
    /// </summary>
    public static class Methods
    {
        #region Response

        public static bool IsNotResponseNull(Response res)
        {
            return res != null;
        }

        /// <summary>
        /// A JSON null Container counts as no container.
        /// </summary>
        public static bool IsNotResponseNullOrContainerNull(this Response res)
        {
            return res != null && res.Container != null && res.Container.Type != JTokenType.Null;
        }

        /// <summary>
        /// The rows of a list response as T. Anything but an array gives an empty collection, and
        /// a row that cannot be read stops the reading with the rows read so far.
        /// </summary>
        public static ObservableCollection<T> addItemForGenericClassFromResponse<T>(this Response res)
        {
            ObservableCollection<T> items = new ObservableCollection<T>();
            try
            {
                if (IsNotResponseNullOrContainerNull(res) && res.Container is JArray)
                {
                    foreach (JToken row in (JArray)res.Container)
                    {
                        items.Add(row.ToObject<T>());
                    }
                }
            }
            catch { }
            return items;
        }

        /// <summary>
        /// One record: the Container object itself, or the first row of an array. A null
        /// response, an empty array or an unreadable record gives default(T).
        /// </summary>
        public static T getItemResponse<T>(Response res)
        {
            T item = default(T);
            try
            {
                if (IsNotResponseNullOrContainerNull(res))
                {
                    if (res.Container is JArray)
                    {
                        JToken first = ((JArray)res.Container).FirstOrDefault();
                        if (first != null)
                            item = first.ToObject<T>();
                    }
                    else
                    {
                        item = res.Container.ToObject<T>();
                    }
                }
            }
            catch { }
            return item;
        }

        public static List<T> getListJArrayFromObject<T>(object jarray)
        {
            List<T> list = null;
            try
            {
                if (jarray is JArray)
                    list = ((JArray)jarray).ToObject<List<T>>();
            }
            catch { }
            return list;
        }

        public static T getItemJObjectFromObject<T>(object jobject)
        {
            T item = default(T);
            try
            {
                if (jobject is JObject)
                    item = ((JObject)jobject).ToObject<T>();
            }
            catch { }
            return item;
        }

        #endregion

        #region Checks

        /// <summary>
        /// True when the phone is online. A server on the device itself (loopback address) is
        /// reachable without a network.
        /// </summary>
        public static bool IsInternet()
        {
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                    return true;

                string host = Helpers.Settings.ServerAddress.Split(':')[0];
                IPAddress address;
                return host == "localhost" || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when the phone is offline, after telling the user.
        /// </summary>
        public static bool CheckInternet(Page page)
        {
            if (IsInternet())
                return false;

            popUpAlertWarning(page, "No internet connection.");
            return true;
        }

        /// <summary>
        /// True when an entry is blank.
        /// </summary>
        public static bool IsEntryEmpty(params Entry[] entries)
        {
            return entries.Any(e => string.IsNullOrWhiteSpace(e.Text));
        }

        public static void doEntryEmpty(params Entry[] entries)
        {
            foreach (Entry e in entries)
            {
                e.Text = string.Empty;
            }
        }

        /// <summary>
        /// True when the e-mail address is not valid, after telling the user.
        /// </summary>
        public static bool CheckEmailAddress(Page page, Entry email)
        {
            bool problem = !Regex.IsMatch((email.Text ?? "").Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
            if (problem)
                popUpAlertWarning(page, "The e-mail address is not valid.");
            return problem;
        }

        /// <summary>
        /// True when the two passwords differ, after telling the user.
        /// </summary>
        public static bool CheckPassword(Page page, Entry password, Entry again)
        {
            bool problem = (password.Text ?? "").Trim() != (again.Text ?? "").Trim();
            if (problem)
                popUpAlertWarning(page, "The passwords do not match.");
            return problem;
        }

        /// <summary>
        /// True when the text is NOT length characters long; the caller tells the user.
        /// </summary>
        public static bool CheckTextEqualsLength(string text, int length)
        {
            return (text ?? "").Trim().Length != length;
        }

        #endregion

        #region Text

        /// <summary>
        /// Lower-case hex MD5 of the text, the same fingerprint Register and ChangePassword store.
        /// </summary>
        public static string getMd5(string text)
        {
            return FileManager.getMd5Name(text);
        }

        /// <summary>
        /// Keeps the digits and drops a 90 country prefix or a leading 0 from a longer number, so
        /// "+90 532 123 45 67" and "05321234567" both give "5321234567".
        /// </summary>
        public static string convertPhoneNumber(string phoneNumber)
        {
            string number = new string((phoneNumber ?? "").Where(c => c >= '0' && c <= '9').ToArray());
            if (number.Length == 12 && number.StartsWith("90"))
                number = number.Substring(2);
            if (number.Length == 11 && number.StartsWith("0"))
                number = number.Substring(1);
            return number;
        }

        /// <summary>
        /// "#RRGGBB" for CSS; the alpha is left out.
        /// </summary>
        public static string colorToHex(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", (int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255));
        }

        #endregion

        #region Alerts

        public static void popUpAlertInformation(Page page, string message)
        {
            popUpAlert(page, string.Empty, message);
        }

        public static void popUpAlertWarning(Page page, string message)
        {
            popUpAlert(page, Res.Attention, message);
        }

        static void popUpAlert(Page page, string title, string message)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await page.DisplayAlert(title, message, "OK");
                }
                catch { }
            });
        }

        #endregion

        #region Taps

        /// <summary>
        /// True when a tap is already running (the caller returns); otherwise marks it running.
        /// </summary>
        public static bool BeginTap(ref bool tap)
        {
            if (tap)
                return true;
            tap = true;
            return false;
        }

        public static void EndTap(ref bool tap)
        {
            tap = false;
        }

        #endregion

        #region Device

        public static Task<MediaFile> pickPhoto()
        {
            return FileManager.pickPhoto();
        }

        /// <summary>
        /// Plays "&lt;sound&gt;.mp3" through the platform's ISoundPlayer; nothing plays where none is
        /// registered.
        /// </summary>
        public static void playMp3Sound(Mp3Sounds sound)
        {
            try
            {
                ISoundPlayer player = DependencyService.Get<ISoundPlayer>();
                if (player != null)
                    player.Play(sound.ToString() + ".mp3");
            }
            catch { }
        }

        /// <summary>
        /// Starts the indicator, which runs until sign-in replaces the splash page, and fades the
        /// hidden logo in.
        /// </summary>
        public static async void splashAnime(Image image, ActivityIndicator ai)
        {
            try
            {
                ai.IsRunning = true;
                image.Opacity = 0;
                image.IsVisible = true;
                await image.FadeTo(1, 1500);
            }
            catch { }
        }

        /// <summary>
        /// Keeps the page clear of the iOS status bar.
        /// </summary>
        public static void setPagePadding(this Page page)
        {
            if (Device.RuntimePlatform == Device.iOS)
                page.Padding = new Thickness(0, 20, 0, 0);
        }

        /// <summary>
        /// A tap on the view closes the modal page.
        /// </summary>
        public static void addTapGestureRecognizerReturnBack(this View view, INavigation navigation)
        {
            view.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    try
                    {
                        await navigation.PopModalAsync();
                    }
                    catch { }
                })
            });
        }

        #endregion

        #region SpecificForProject as extensions

        public static void insertItem(this object items, object item, Type itemType)
        {
            SpecificForProject.insertItem(items, item, itemType);
        }

        public static int countObservableCollection(this object items, Type itemType)
        {
            return SpecificForProject.countObservableCollection(items, itemType);
        }

        public static void setListViewItemsSourceObservableCollection(this object items, Type itemType, ListView lv)
        {
            SpecificForProject.setListViewItemsSourceObservableCollection(items, itemType, lv);
        }

        #endregion
    }
}
