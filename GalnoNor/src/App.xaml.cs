using GalnoNor.Data;
using GalnoNor.Views.Controls.Pages;
using GalnoNor.Views.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// The local database; db and Instance are the same object.
        /// </summary>
        public static LocalDatabase vt;

        public static LocalDatabase db => vt;

        public static LocalDatabase Instance => vt;

        /// <summary>
        /// The user stored by the last sign-in.
        /// </summary>
        public static Models.User user => vt.getUser();

        /// <summary>
        /// The API script on the server named by Settings.ServerAddress, as sign-in uses it.
        /// </summary>
        public static NewControls.ServerInfo si => Login.initServerInfo();

        public static ValvolioMasterDetailPage valvolioMDPage;

        public static NewControls.Postman Postman()
        {
            return new NewControls.Postman { server = si };
        }

        public App()
        {
            InitializeComponent();

            // Opened here, so each start uses the LocalStorage of that start.
            vt = new LocalDatabase();

            MainPage = new SplashPage();
        }
    }
}
