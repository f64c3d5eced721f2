/*
 * Static helpers shared by the views. They open a link in the browser on tap, convert between
 * phone and server time using the stored ServerTimeDiff, hide menu badges on the master page, and
 * push the color palette into application resources. They also store push and badge-count
 * settings, send the iOS device token to the server, and fetch localized notification texts. Most
 * helpers wrap their work in an empty catch, so a failure leaves state unchanged and returns a
 * default instead of throwing.
 */
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using GalnoNor.Language;
using Newtonsoft.Json.Linq;
using GalnoNor.NewControls;
using Plugin.Settings;
using GalnoNor.Helpers;
using GalnoNor.Views.Pages;
using System.Reflection;
using GalnoNor.Views.Helper;
using PCLStorage;

namespace GalnoNor.Views.Methods
{
    public static class General
    {
        /// <summary>
        /// The browser opens only when the tap fires, not when the recognizer is built. If
        /// CrossShare.Current is null nothing happens, and exceptions from the browser call are
        /// swallowed.
        /// </summary>
        public static TapGestureRecognizer getTapGestureRecognizerOpenBrowser(string url)
        {
            return new TapGestureRecognizer()
            {
                Command = new Command(t =>
                {
                    try
                    {
                        CrossShare.Current?.OpenBrowser(
                            url,
                            new BrowserOptions
                            {
                                ChromeShowTitle = true,
                                UseSafariReaderMode = true,
                                UseSafariWebViewController = true
                            });
                    }
                    catch
                    {

                    }
                })
            };
        }

        public static DateTime getPhoneDate()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Both branches subtract ServerTimeDiff, so the diff is read as phone time minus server
        /// time. With a diff of +2 hours, a phone time of 12:00 gives 10:00; with -2 hours it gives
        /// 14:00.
        /// </summary>
        public static DateTime getServerDate()
        {
            if (App.vt.getServerInfo().ServerTimeDiff > TimeSpan.Zero)
                return getPhoneDate().Add(-App.vt.getServerInfo().ServerTimeDiff);
            else
                return getPhoneDate().Add(-App.vt.getServerInfo().ServerTimeDiff);
        }

        /// <summary>
        /// Inverse of getServerDate: it adds ServerTimeDiff to a server timestamp, so 10:00 server
        /// time with a +2 hour diff displays as 12:00.
        /// </summary>
        public static DateTime getServerDisplayDate(DateTime dateTime)
        {
            if (App.vt.getServerInfo().ServerTimeDiff > TimeSpan.Zero)
                return dateTime.Add(App.vt.getServerInfo().ServerTimeDiff);
            else
                return dateTime.Add(App.vt.getServerInfo().ServerTimeDiff);
        }

        /// <summary>
        /// Recourses hides the recourse item's badge, and any other type hides the messages badge.
        /// Nothing happens until App.valvolioMDPage and its Master exist, and the cast requires
        /// Master to be a MasterPage.
        /// </summary>
        public static void setHiddenMenuBadge(Type type)
        {
            try
            {
                if (App.valvolioMDPage != null && App.valvolioMDPage.Master != null)
                {
                    MasterPage mp = (MasterPage)App.valvolioMDPage.Master;
                    if (type == typeof(Recourses))
                    {
                        if (mp != null && mp.recourse != null)
                            mp.recourse.BadgeIsVisible = false;
                    }
                    else
                    {
                        if (mp != null && mp.messages != null)
                            mp.messages.BadgeIsVisible = false;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each property of the palette is written into Application.Current.Resources under its
        /// name, overwriting earlier entries. A property that is not a Color makes the cast throw,
        /// which ends the loop with the earlier properties already copied.
        /// </summary>
        public static void setProjectColors(ProjectColors Colors)
        {
            try
            {
                foreach (var property in Colors.GetType().GetRuntimeProperties())
                {
                    Color color = (Color)property.GetValue(Colors);

                    Application.Current.Resources[property.Name] = color;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds a file source under the BigImage folder of local storage without checking that
        /// the file exists.
        /// </summary>
        public static ImageSource getPathBigImage(string fileMd5Name)
        {
            return ImageSource.FromFile($"{FileSystem.Current.LocalStorage.Path}/BigImage/{fileMd5Name}");
        }

        public static void setApplicationState(int applicationState)
        {
            try
            {
                Settings.ApplicationState = applicationState;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Marks the anonymous announcement count as seen by copying the current total into the old
        /// total. This happens on Android only, and only when the stored user level is Anonymous.
        /// </summary>
        public static void setZeroOldTotalAnnouncementCountForAnonim()
        {
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    var memberLevel = (MemberLevel)Settings.UserLevel;
                    if (memberLevel == MemberLevel.Anonymous)
                    {
                        Settings.OldTotalAnnouncementCountForAnonim = Settings.TotalAnnouncementCountForAnonim;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Does the same copy for a member's new-message count, but on every platform.
        /// </summary>
        public static void setZeroOldTotalMessageCountForMember()
        {
            try
            {
                var memberLevel = (MemberLevel)Settings.UserLevel;
                if (memberLevel == MemberLevel.Member)
                {
                    Settings.OldTotalNewMessageCountForMember = Settings.TotalNewMessageCountForMember;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// For the owner count, only the platform is checked, not the stored user level.
        /// </summary>
        public static void setZeroOldTotalMessageCountForOwner()
        {
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    Settings.OldTotalNewMessageCountForOwner = Settings.TotalNewMessageCountForOwner;
                }
            }
            catch
            {

            }
        }

        public static void setDeviceToken(string deviceToken)
        {
            try
            {
                Settings.PushDeviceToken = deviceToken;
            }
            catch
            {
               
            }
        }

        /// <summary>
        /// On iOS, sends the stored push token and provider, together with the current session key,
        /// to the server through App.Postman() without waiting for a reply; other platforms send
        /// nothing. setDeviceToken must have stored the token first for the Identifier binding to
        /// carry it.
        /// </summary>
        public static async void registerDeviceToken()
        {
            try
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    var bindings = new Dictionary<string, object>();
                    bindings.Add("Identifier", Settings.PushDeviceToken);
                    bindings.Add("Provider", Settings.PushNotificationProvider);

                    var container = new Dictionary<string, object>();
                    container.Add("SessionKey", App.vt.getUser().SessionKey);
                    container.Add("Bindings", bindings);
                    Request request = new Request(248430624, container);
                    App.Postman().sendPackageNoTask(request);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each get...NotifyMessageText helper returns its localized resource string, or an empty
        /// string if reading the resource throws.
        /// </summary>
        public static string getRegisterStateNotifyMessageText()
        {
            string msg = string.Empty;
            try
            {
                msg = Res.YouAreBeingAskedToSubscribe;
            }
            catch
            {

            }
            return msg;
        }

        public static string getRecourseNotifyMessageText()
        {
            string msg = string.Empty;
            try
            {
                msg = Res.IReceivedARequestToBecomeANewSubscriber;
            }
            catch
            {

            }
            return msg;
        }

        public static string getNewMessageNotifyMessageText()
        {
            string msg = string.Empty;
            try
            {
                msg = Res.YouHaveANewMessage;
            }
            catch
            {

            }
            return msg;
        }

        public static string getNewContentNotifyMessageText()
        {
            string msg = string.Empty;
            try
            {
                msg = Res.IHaveANewContent;
            }
            catch
            {

            }
            return msg;
        }
    }
}
