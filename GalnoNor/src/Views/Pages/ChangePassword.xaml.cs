/*
 * Runs a change-password page: the constructor adds the title and field labels to a grid, and a
 * tap handler checks three text entries, hashes the current and new passwords, and sends two
 * server requests in turn. The request that sets the new password is sent only when the request
 * that checks the current one reports affected rows. On success, the stored user record gets the
 * new hash and the modal page is popped. Both request builders read the member id and session key
 * from the stored user.
 */
namespace GalnoNor.Views.Pages {
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage {
        
        public ChangePassword() {
            this.InitializeComponent();
            // Any exception while adding labels is swallowed, so the page still opens with
            // whatever was added before the failure.
            try {
                GalnoNor.NewControls.Methods.setPagePadding(this);
                GalnoNor.NewControls.Methods.addTapGestureRecognizerReturnBack(image2, Navigation);
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Language.Res.PleaseWait;
                // Labels go into column 0 of grid2 at rows 0, 1, 3 and 5, and this code adds
                // nothing to rows 2 and 4.
                newValvolioTitleLabel(Language.Res.ChangePassword, grid2, 0);
                newValvolioTextLabel(Language.Res.CurrentPassword, grid2, 1);
                newValvolioTextLabel(Language.Res.Password, grid2, 3);
                newValvolioTextLabel(Language.Res.AgainPassword, grid2, 5);
            } catch {
//don't update
            }
        }
        
        /// <summary>
        /// Unlike the text labels, the title is centred horizontally and has no margin.
        /// </summary>
        void newValvolioTitleLabel(string text, Grid grid, byte rowNumber) {
            try {
                var label = new Controls.Labels.FirstLetterColorfulBoldLabel(text) {
                                                                                       FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                                                                       HorizontalOptions = LayoutOptions.CenterAndExpand
                                                                                   };
                grid.Children.Add(label, 0, rowNumber);
            } catch {
//don't update
            }
        }
        
        /// <summary>
        /// Field labels are aligned to the top of their row and get a 10-unit horizontal margin.
        /// </summary>
        void newValvolioTextLabel(string text, Grid grid, byte rowNumber) {
            try {
                var label = new Controls.Labels.FirstLetterColorfulBoldLabel(text) {
                                                                                       FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                                                                       VerticalOptions = LayoutOptions.Start,
                                                                                       Margin = new Thickness(10, 0)
                                                                                   };
                grid.Children.Add(label, 0, rowNumber);
            } catch {
//don't update
            }
        }

        /// <summary>
        /// The early returns all come before IsBusy is set. Once it is true, the reset after the
        /// catch runs on success, on a failed response and on an exception.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            try {
                if (NewControls.Methods.CheckInternet(this)) {
                    return;
                }
                // textBox1 holds the current password, and textBox2 and textBox3 are passed
                // together to the password check.
                if (NewControls.Methods.IsEntryEmpty(textBox1, textBox2, textBox3)) {
                    NewControls.Methods.popUpAlertWarning(this, Language.Res.YouMustFillInAllFields);
                    return;
                }
                if (NewControls.Methods.CheckPassword(this, textBox2, textBox3)) {
                    return;
                }
                // One MD5 instance is reused: FingerPrint is read after each Value assignment,
                // giving first the current password's hash and then the new one's. textBox3 is
                // never hashed, because it is used only by the check above.
                var md5 = new NewControls.XamMd5.MD5();
                md5.Value = textBox1.Text.Trim();
                var currentPassword = md5.FingerPrint;
                md5.Value = textBox2.Text.Trim();
                var password = md5.FingerPrint;
                IsBusy = true;
                var responseCurrentPassword = await App.Postman().sendPackage(confirmCurrentPassword(currentPassword));
                // A current-password response with no affected rows leads to the
                // incorrect-password alert, and the change request is never sent.
                if (NewControls.Methods.IsNotResponseNullOrContainerNull(responseCurrentPassword) && responseCurrentPassword.AffectedRows > 0) {
                    var response = await App.Postman().sendPackage(changePassword(password));
                    if (NewControls.Methods.IsNotResponseNullOrContainerNull(response) && response.AffectedRows > 0) {
                        // The new hash is written to the locally stored user only after the server
                        // reports affected rows for the change.
                        var user = App.vt.getUser();
                        user.Password = password;
                        App.vt.addUser(user);
                        NewControls.Methods.popUpAlertInformation(this, Language.Res.PasswordUpdated);
                        await Navigation.PopModalAsync();
                    } else {
                        NewControls.Methods.popUpAlertInformation(this, Language.Res.PasswordNotUpdate);
                    }
                } else {
                    NewControls.Methods.popUpAlertInformation(this, Language.Res.TheCurrentPasswordIsIncorrect);
                }
            } catch {
//don't update
            }
            IsBusy = false;
        }
        
        /// <summary>
        /// Puts the member id and hashed password under Bindings, beside the session key, in a
        /// Request with a fixed numeric code.
        /// </summary>
        NewControls.Request confirmCurrentPassword(string currentPassword) {
            var bindings = new Dictionary<string, object>();
            bindings.Add("_Id", App.vt.getUser().MemberId);
            bindings.Add("Password", currentPassword);
            var container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", bindings);
            return new NewControls.Request(248416518, container);
        }
        
        /// <summary>
        /// Has the same shape as confirmCurrentPassword, and only the numeric code passed to
        /// Request differs.
        /// </summary>
        NewControls.Request changePassword(string text) {
            var bindings = new Dictionary<string, object>();
            bindings.Add("_Id", App.vt.getUser().MemberId);
            bindings.Add("Password", text);
            var container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", bindings);
            return new NewControls.Request(248414726, container);
        }
    }
}
