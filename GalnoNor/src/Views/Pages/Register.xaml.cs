/*
 * A Xamarin.Forms registration page. The constructor fills the gender picker and field captions
 * from localized resources. The button handler runs a chain of input checks, builds a nested
 * request dictionary and sends it through App.Postman(). On success it stores the contact details
 * on Android and clears the form. Tapping the licence label opens the licence agreement page.
 */
using System;
using GalnoNor.NewControls.XamMd5;
using System.Runtime.InteropServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalnoNor.NewControls;
using GalnoNor.Helpers;
using System.Collections.Generic;
using GalnoNor.Language;


namespace GalnoNor.Views.Pages
{
    using Methods = GalnoNor.NewControls.Methods;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Register : ContentPage
    {
        /// <summary>
        /// The whole setup runs inside one try with an empty catch, so a failure part way through
        /// silently leaves the later labels and picker items unset.
        /// </summary>
        public Register()
        {
            InitializeComponent();
            try
            {
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Res.PleaseWait;

                // Item order matters: getGender maps index 0 to "Male", 1 to "Female" and any
                // other index to "Unspecified", so reordering these changes the value sent to the
                // server.
                picker1.Items.Add(Res.Male);
                picker1.Items.Add(Res.Female);
                picker1.Items.Add(Res.Unspecified);

                label1.NewText = Res.Name.ToLower();
                label2.NewText = Res.Email.ToLower();
                label3.NewText = Res.Phone.ToLower();
                label4.NewText = Res.Password.ToLower();
                label5.NewText = Res.AgainPassword.ToLower();
                label6.NewText = Res.Gender.ToLower();

                // On iOS the picker starts at index 2, so the SelectedIndex != -1 check in
                // button1_Clicked passes without a user choice, and the caption marks gender as
                // optional.
                if (Device.OS == TargetPlatform.iOS)
                {
                    picker1.SelectedIndex = 2;
                    label6.NewText = String.Format("{0} ({1})", Res.Gender.ToLower(), Res.Optional.ToLower());
                }
                
            }
            catch { }
        }

        /// <summary>
        /// Places the label in column 0 at rowNumber, then advances the caller's counter by 2
        /// through ref, so calls starting at 0 use rows 0, 2, 4 and leave a row between titles.
        /// </summary>
        private void newValvolioTitleLabel(string text, Grid grid, ref byte rowNumber)
        {
            try
            {
                var newLabel = new Views.Controls.Labels.FirstLetterColorfulBoldLabel(text)
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center
                };
                grid.Children.Add(newLabel, 0, rowNumber);
                rowNumber += 2;
            }
            catch { }
        }

       
        
        /// <summary>
        /// Each helper must return false for the flow to continue; only the empty-field or
        /// missing-gender case has a warning shown here, while failed email or password checks end
        /// the method without a message of its own.
        /// </summary>
        private async void button1_Clicked(object sender, EventArgs e)
        {
            if (!Methods.CheckInternet(this))
            {
                if (!Methods.IsEntryEmpty(textBox1, textBox2, textBox3, textBox4, textBox5) && picker1.SelectedIndex != -1)
                {
                    if (!Methods.CheckEmailAddress(this, textBox2))
                    {
                        if (!Methods.CheckPassword(this, textBox4, textBox5))
                        {
                            // A true result from the length check on the phone text routes to the
                            // PhoneNotAvailable warning, which clears and refocuses the phone
                            // entry.
                            if (!Methods.CheckTextEqualsLength(textBox3.Text, 10))
                            {
                                // IsBusy is reset after the catch, so an exception while sending
                                // still clears the busy state.
                                IsBusy = true;
                                try
                                {
                                    string gender = getGender();
                                    // Argument order follows newRecoursePackage's parameters:
                                    // textBox3 is the phone, textBox2 the email, textBox1 the name
                                    // and textBox4 the password.
                                    var response = await App.Postman().sendPackage(newRecoursePackage(textBox3.Text.Trim(), textBox2.Text.Trim(), textBox1.Text.Trim(), textBox4.Text.Trim(), gender));
                                    if (Methods.IsNotResponseNullOrContainerNull(response) && response.AffectedRows > 0)
                                    {
                                        // This must run before doEntryEmpty, because it reads the
                                        // entries that are cleared next.
                                        this.RegisterToShareNameEmailGsm(this.textBox1.Text.Trim(), this.textBox2.Text.Trim(), this.textBox3.Text.Trim());
                                        Methods.popUpAlertInformation(this, Res.SubscribedRequestSent);
                                        Methods.doEntryEmpty(textBox1, textBox2, textBox3, textBox4, textBox5);
                                    }
                                    else
                                    {
                                        Methods.popUpAlertInformation(this, Res.SubscribeRequestCouldNotBeDelivered);
                                    }
                                }
                                catch { }
                                IsBusy = false;
                            }
                            else
                            {
                                Methods.popUpAlertWarning(this, Res.PhoneNotAvailable);
                                textBox3.Text = "";
                                textBox3.Focus();
                            }
                        }
                    }
                }
                else
                {
                    Methods.popUpAlertWarning(this, Res.YouMustFillInAllFields);
                }
            }
        }

        /// <summary>
        /// Only on Android does it store anything: the phone passes through the same
        /// convertPhoneNumber used for the request, and RegisterState is set to 1.
        /// </summary>
        private void RegisterToShareNameEmailGsm(string name,string email,string gsm)
        {
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    gsm = Methods.convertPhoneNumber(gsm);
                    Settings.GsmForRecourse = gsm;
                    Settings.EmailForRecourse = email;
                    Settings.NameForRecourse = name;
                    Settings.RegisterState = 1;
                }
            }
            catch { }
        }


        /// <summary>
        /// Returns fixed English strings whatever the localized picker text is; index -1 would also
        /// give "Unspecified", but the caller excludes it.
        /// </summary>
        private string getGender()
        {
            string gender = string.Empty;
            try
            {
                if (picker1.SelectedIndex == 0)
                {
                    gender = "Male";
                }
                else if (picker1.SelectedIndex == 1)
                {
                    gender = "Female";
                }
                else
                {
                    gender = "Unspecified";
                }
            }
            catch { }
            return gender;
        }

        /// <summary>
        /// Builds the Bindings dictionary and nests it under a container that also holds the
        /// current user's SessionKey; callers pass the raw trimmed phone, which is converted here.
        /// </summary>
        private Request newRecoursePackage(string gsm,string email, string name, string password,string gender)
        {
            int ownerId = 13;

            var bindings = new Dictionary<string, object>();
            bindings.Add("_Owner", ownerId);
            gsm = Methods.convertPhoneNumber(gsm);
            bindings.Add("GSM", gsm);
            bindings.Add("email", email);
            bindings.Add("Name", name);
            // The password is added as the MD5 object's FingerPrint, not as the entered text.
            MD5 md5 = new MD5();
            md5.Value = password;
            bindings.Add("Password", md5.FingerPrint);
            bindings.Add("Gender", gender);
            bindings.Add("CreationTime", Views.Methods.General.getServerDate());

            var dataContainer = new Dictionary<string, object>();
            dataContainer.Add("SessionKey", App.db.getUser().SessionKey);
            dataContainer.Add("Bindings", bindings);

            return new Request(248414473, dataContainer);
        }

        /// <summary>
        /// Exceptions from navigation are swallowed, so a failed push leaves the user on this page.
        /// </summary>
        private async void valvolioTextLabelLicence_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new ProgramLicenseAgreementForIOS());
            }
            catch { }
        }

    }
}
