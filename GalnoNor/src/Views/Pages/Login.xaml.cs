/*
 * Implements the sign-in page and the static sign-in and sign-out flow. A click validates the two
 * entries and calls SignInAsync with the converted phone number and the password's MD5
 * fingerprint. SignInAsync posts a request built by SignInPackage to the address from
 * initServerInfo. On a usable reply it stores the user, server clock offset, categories, counters,
 * groups, social networks and about data in App.vt and Settings, then builds the master-detail
 * main page. The static field login lets these static methods show alerts and the busy state on
 * the page when one exists.
 */
using GalnoNor.Helpers;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Services;
using GalnoNor.Views.Controls.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages {
    using Methods = GalnoNor.NewControls.Methods;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage {
        /// <summary>
        /// Set by the constructor so the static methods can reach the page. It stays null until a
        /// Login page is built, so every use checks it first.
        /// </summary>
        public static Login login = null;

        public Login() {
            InitializeComponent();
            try {
                login = this;
                // The loading grid needs its owning page and a waiting text. Any failure here is
                // swallowed so the page still opens.
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Res.PleaseWait;
            } catch { }
        }

        private void button1_Clicked(object sender, EventArgs e) {
            try {
                // Both entries must be filled in. Otherwise the user sees a warning and no request
                // is sent.
                if (Methods.IsEntryEmpty(textBox1, textBox2)) {
                    Methods.popUpAlertWarning(this, Res.YouMustFillInAllFields);
                    return;
                }

                // Called without awaiting: the handler returns at once and SignInAsync reports its
                // own outcome through the login page.
                SignInAsync(Methods.convertPhoneNumber(textBox1.Text), Methods.getMd5(textBox2.Text));
            } catch { }
        }

        /// <summary>
        /// The password comes as its MD5 fingerprint, which the server checks and the phone keeps
        /// for the next start; the typed password is not stored.
        /// </summary>
        public async static void SignInAsync(string gsm, string password) {
            try {
                // With no connection it returns silently, leaving the busy state untouched.
                if (!Methods.IsInternet())
                    return;

                if (login != null)
                    login.IsBusy = true;

                // reload decides whether the main page is rebuilt at the end. It turns false only
                // when the reply is unusable and a login page exists to show the failure, so a
                // failed reply with no page still rebuilds.
                bool reload = true;
                LoginResponse response = null;

                response = await initPostman().loginPaketiGönder(SignInPackage(gsm, password));
                if (Methods.IsNotResponseNullOrContainerNull(response)) {
                    // The server time is parsed from text; a value that cannot be parsed throws
                    // and lands in the catch below as a failed sign-in.
                    DateTime serverTime = DateTime.Parse(response.Container["ServerTime"].ToString());
                    DateTime phoneDate = Views.Methods.General.getPhoneDate();
                    Models.User user = new Models.User() {
                        SessionKey = response.Container["SessionKey"].ToString(),
                        Certificated = response.Container["Certificated"].ToString(),
                        Name = response.Container["Name"].ToString(),
                        GSM = response.Container["GSM"].ToString(),
                        email = response.Container["email"].ToString(),
                        Gender = response.Container["Gender"].ToString(),
                        Level = Convert.ToSByte(response.Container["Level"]),
                        License = response.Container["License"].ToString(),
                        MemberId = response.Cuid,
                        Password = password
                    };
                    // A missing or unreadable EUID leaves Euid unset without failing the sign-in.
                    try {
                        user.Euid = response.Container["EUID"].ToString();
                    } catch { }

                    // The offset is phone minus server. A phone at 12:00:05 against a server at
                    // 12:00:00 gives +5 seconds.
                    Models.ServerInfo serverInfo = new Models.ServerInfo() {
                        ServerTime = serverTime,
                        ServerTimeDiff = phoneDate - serverTime
                    };

                    // The user must be stored before the helpers below, because addCounters and
                    // addHelperSettings read it back through App.vt.getUser.
                    App.vt.addUser(user);
                    App.vt.addServerInfo(serverInfo);

                    // Categories are inserted only when the list parsed and is not empty, so an
                    // empty list leaves stored categories as they are.
                    List<Core.Category> _Categories = Methods.getListJArrayFromObject<Core.Category>(response.Container["Categories"]);
                    if (_Categories != null && _Categories.Count > 0)
                        App.vt.insertAllCategory(_Categories);

                    addCounters(response);

                    addGroupAndSocialNetWorkAndAbout(response);

                    addHelperSettings();
                } else if (login != null) {
                    Methods.popUpAlertInformation(login, Res.SignInFailed);
                    reload = false;
                }

                if (login != null) {
                    login.IsBusy = false;
                }
                if (reload) {
                    initializeValvolioMdPage();
                }
            } catch {
                // A reply that cannot be read fails the sign-in like no reply.
                if (login != null) {
                    login.IsBusy = false;
                    Methods.popUpAlertInformation(login, Res.SignInFailed);
                }
            }
        }

        #region Methods

        /// <summary>
        /// Shows a loading page, asks the server to end the session, and then signs in again with
        /// whatever user is stored afterwards.
        /// </summary>
        public async static void SignOutAsync(INavigation nav) {
            try {
                if (!Methods.IsInternet())
                    return;

                nav.PushModalAsync(new LoadingPage());

                LoginResponse response = await App.Postman().loginPaketiGönder(SignOutPackage(App.vt.getUser().SessionKey));
                // Only a reply with Result 0 clears the stored about data, social network and user
                // and replaces them with an anonymous user. On any other reply the old user stays
                // and is signed in again below.
                if (response != null && response.Result == 0) {
                    App.vt.deleteAbout();
                    App.vt.deleteSocialNetwork();
                    App.vt.deleteUser();
                    App.vt.addAnonimUser();
                }

                // SignInAsync is not awaited. The one-second delay gives it a head start before
                // the loading page is popped.
                SignInAsync(App.vt.getUser().GSM, App.vt.getUser().Password);
                await Task.Delay(1000);

                nav.PopModalAsync();
            } catch {
                // The loading page is also popped on failure so navigation is not left blocked.
                nav.PopModalAsync();
            }
        }

        /// <summary>
        /// Copies session data from the stored user into Settings.
        /// </summary>
        async private static void addHelperSettings() {
            try {
                Settings.SessionKey = App.vt.getUser().SessionKey;
                Settings.MemberId = App.vt.getUser().MemberId;
                Settings.UserLevel = Convert.ToInt32(App.vt.getUser().Level);
                // Euid is copied only for the anonymous level. Other levels keep the Euid already
                // in Settings.
                if (App.vt.getUser().Level == (int)MemberLevel.Anonymous) {
                    Settings.Euid = App.vt.getUser().Euid;
                }
            } catch { }
        }

        /// <summary>
        /// Each of the three sections is optional in the reply. A null section or a failed parse
        /// skips it, but an exception skips every section after it.
        /// </summary>
        private async static void addGroupAndSocialNetWorkAndAbout(LoginResponse res) {
            try {
                if (res.Container["SocialNetworks"] != null) {
                    Core.SocialNetwork _SocialNetwork = Methods.getItemJObjectFromObject<Core.SocialNetwork>(res.Container["SocialNetworks"]);
                    if (_SocialNetwork != null) {
                        _SocialNetwork._Id = 1; //This id always is 1.
                        _SocialNetwork._Owner = 13;
                        // Uses App.user, not App.vt.getUser, for the member id.
                        _SocialNetwork._Member = App.user.MemberId;

                        App.vt.addSocialNetwork(_SocialNetwork);
                    }
                }
                if (res.Container["About"] != null) {
                    Core.About _About = Methods.getItemJObjectFromObject<Core.About>(res.Container["About"]);
                    if (_About != null) {
                        _About._Id = 1;

                        // Members above level zero own the about data themselves. All others get
                        // the same fixed owner value as the social network.
                        if (App.user.Level > 0) {
                            _About._Owner = App.user.MemberId;
                        } else {
                            _About._Owner = 13;
                        }

                        App.vt.addAbout(_About);
                    }
                }
                if (res.Container["Groups"] != null) {
                    List<Core.Group> _Groups = Methods.getListJArrayFromObject<Core.Group>(res.Container["Groups"]);
                    if (_Groups != null && _Groups.Count > 0) {
                        App.vt.insertAllGroup(_Groups);
                    }
                }
            } catch { }
        }

        private static void addCounters(LoginResponse res) {
            try {
                if (res.Container["Counters"] != null) {
                    Core.Counters _Counters = Methods.getItemJObjectFromObject<Core.Counters>(res.Container["Counters"]);
                    if (_Counters != null) {
                        // Owners get the recourse count and the owner message count.
                        if (App.vt.getUser().Level == (int)MemberLevel.Owner) {
                            Settings.TotalRecourseCount = _Counters.RecourseCount;
                            Settings.TotalNewMessageCountForOwner = _Counters.SimpleMessageCount;
                        }
                        // This check is independent of the owner check, so any level above zero
                        // also sets the member message count from the same SimpleMessageCount.
                        if (App.vt.getUser().Level > 0) {
                            Settings.TotalNewMessageCountForMember = _Counters.SimpleMessageCount;
                        }
                    }
                }
            } catch { }
        }

        /// <summary>
        /// The request body holds the identity, the password fingerprint and a bindings map with
        /// owner, language and the stored EUID.
        /// </summary>
        public static Request SignInPackage(string gsm, string password) {
            Dictionary<string, object> content = new Dictionary<string, object>();

            Dictionary<string, object> bindings = new Dictionary<string, object>();
            bindings.Add("OwnerId", 13);
            bindings.Add("Language", getLanguage());
            bindings.Add("EUID", Settings.Euid);

            // Only iOS adds the push device token and provider to the bindings.
            if (Device.OS == TargetPlatform.iOS) {
                bindings.Add("Identifier", Settings.PushDeviceToken);
                bindings.Add("Provider", Settings.PushNotificationProvider);
            }

            content.Add("Identity", gsm);
            content.Add("Password", password);
            content.Add("Bindings", bindings);

            return new Request(248430593, content);
        }

        /// <summary>
        /// Returns "Türkçe" when the current culture's two-letter language is "tr". Otherwise, or
        /// when no localize service or culture is found, it returns "English".
        /// </summary>
        private static string getLanguage() {
            string selectedCulture = "English";
            try {
                ILocalize localize = DependencyService.Get<ILocalize>();
                if (localize != null) {
                    var culture = localize.CurrentCultureInfo();
                    if (culture != null) {
                        selectedCulture = culture.TwoLetterISOLanguageName.Equals("tr") ? "Türkçe" : "English";
                    }
                }
            } catch { }
            return selectedCulture;
        }

        /// <summary>
        /// The sign-out request carries only the session key.
        /// </summary>
        public static Request SignOutPackage(string sessionKey) {
            Dictionary<string, object> content = new Dictionary<string, object>();
            content.Add("SessionKey", sessionKey);
            return new Request(248430595, content);
        }

        internal static NewControls.ServerInfo initServerInfo() {
            NewControls.ServerInfo info = new NewControls.ServerInfo();
            try {
                info.ExtraKeys = new List<KeyValuePair<string, string>>();
                // The script address is built from the configured server address, so a change to
                // Settings.ServerAddress takes effect on the next request.
                info.APP_SERVER_SCRIPT_PATH = "http://" + Settings.ServerAddress + "/galtatra/Mobile/__main.php";
                info.POST_METHOD_JSON_PACK = "galtatra_jpck";
            } catch { }
            return info;
        }

        /// <summary>
        /// Each sign-in gets a new Postman pointed at the server info above, while sign-out uses
        /// App.Postman.
        /// </summary>
        private static Postman initPostman() {
            Postman postman = new Postman();
            try {
                postman.server = initServerInfo();
            } catch { }
            return postman;
        }

        /// <summary>
        /// Chooses the first detail page from Settings.OpeningDirection and the user's level, then
        /// installs the master-detail page as the application's main page.
        /// </summary>
        private static void initializeValvolioMdPage() {
            try {
                Views.Methods.General.setProjectColors(new Helper.ProjectColors());

                bool goMemberMessage = false;

                ValvolioNavigationPage firstPagePattern = null;
                MasterPage masterPage = new MasterPage();
                switch ((OpeningDirectionType)Settings.OpeningDirection) {
                    case OpeningDirectionType.MainPage: {
                            firstPagePattern = new ValvolioNavigationPage(new Category(Res.Home, 0));
                        }
                        break;
                    case OpeningDirectionType.Recourse: {
                            if (App.vt.getUser().Level == (int)MemberLevel.Owner) {
                                firstPagePattern = new ValvolioNavigationPage(new Recourses());
                            } else {
                                firstPagePattern = new ValvolioNavigationPage(new Category(Res.Home, 0));
                            }
                        }
                        break;
                    // Owners open the chat list. Other members open messages through the master
                    // page after it is shown.
                    case OpeningDirectionType.Message: {
                            if (App.vt.getUser().Level == (int)MemberLevel.Owner) {
                                firstPagePattern = new ValvolioNavigationPage(new Chats());
                            } else {
                                // Only Android gets a home page under the message screen. On other
                                // platforms firstPagePattern stays null here.
                                if (Device.OS == TargetPlatform.Android) {
                                    firstPagePattern = new ValvolioNavigationPage(new Category(Res.Home, 0));
                                }
                                goMemberMessage = true;
                            }
                        }
                        break;
                    case OpeningDirectionType.Login: {
                            firstPagePattern = new ValvolioNavigationPage(new Login());
                        }
                        break;
                    default: {
                            firstPagePattern = new ValvolioNavigationPage(new Category(Res.Home, 0));
                        }
                        break;
                }
                App.valvolioMDPage = new ValvolioMasterDetailPage(masterPage, firstPagePattern);

                // The direction is reset so it applies to this one opening only.
                Settings.OpeningDirection = 0;
                // Changing MainPage must happen on the UI thread. The continuation after the await
                // in SignInAsync may not be on it.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    try {
                        Xamarin.Forms.Application.Current.MainPage = App.valvolioMDPage;
                        if (goMemberMessage)
                            masterPage.messages.Execute();
                    } catch { }
                });
            } catch { }
        }
        #endregion
    }
}
