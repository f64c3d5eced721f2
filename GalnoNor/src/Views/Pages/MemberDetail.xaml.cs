/*
 * Shows one member's profile as a single-column grid, adding rows one after another at the index
 * held in the shared rowNumber field, each with its own fixed-height row definition. The
 * constructor adds the picture, the name and five title/value pairs. It then starts two
 * fire-and-forget lookups, each sending a request on a pool thread and adding any non-blank
 * results below. Each lookup posts its own flag to the main thread and then posts a check of the
 * other's flag, so the back icon row and the end of the busy state follow both lookups.
 */
using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Images;
using GalnoNor.Views.Controls.Labels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberDetail : ContentPage
    {
        ValvolioRadiusAndBorderImage image1;
        Image imageBack;
        /// <summary>
        /// Set under lock(this) on the main thread once the matching lookup's request task returns.
        /// Each lookup reads the other's flag to decide whether it finishes the page.
        /// </summary>
        bool IsWhoAmI, IsSocial;
        /// <summary>
        /// Index of the next grid row to fill; every add helper post-increments it, so rows appear
        /// in call order. Starting from 0, the picture takes row 0, the name row 1 and the five
        /// constructor pairs rows 2 to 11, leaving 12 for the first lookup row.
        /// </summary>
        byte rowNumber;

        public MemberDetail(Member member)
        {
            InitializeComponent();
            try
            {
                // Busy stays on until the back icon is added after both lookups, or until the
                // constructor fails.
                IsBusy = true;
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Language.Res.PleaseWait;
                IsWhoAmI = IsSocial = false;
                image1 = new ValvolioRadiusAndBorderImage();
                // A null, empty or literal "null" image value falls back to the bundled profile
                // icon; anything else goes through the big-image path helper.
                if (member.Image != null && member.Image.Length > 0 && !member.Image.Equals("null"))
                {
                    image1.Source = Methods.General.getPathBigImage(member.Image);
                }
                else
                {
                    image1.Source = "profilicon.png";
                }
                image1.HeightRequest = 140;
                image1.WidthRequest = 140;
                image1.HorizontalOptions = LayoutOptions.Center;

                // The 150 row leaves room around the 140-square picture.
                grid1.RowDefinitions.Add(new RowDefinition { Height = 150 });
                grid1.Children.Add(image1, 0, rowNumber++);

                FirstLetterColorfulLabel name = new FirstLetterColorfulLabel(member.Name);
                name.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                name.HorizontalOptions = LayoutOptions.Center;
                grid1.RowDefinitions.Add(getRowHeight40());
                grid1.Children.Add(name, 0, rowNumber++);

                // Each pair uses two 40-high rows, the title bottom-aligned so it sits just above
                // its centered value.
                newValvolioTitleLabel(Language.Res.PhoneNumber, grid1, ref rowNumber);
                newValvolioTextLabel(member.GSM, grid1, ref rowNumber);

                newValvolioTitleLabel(Language.Res.Email, grid1, ref rowNumber);
                newValvolioTextLabel(member.email, grid1, ref rowNumber);

                newValvolioTitleLabel(Language.Res.Gender, grid1, ref rowNumber);
                // Any value other than Res.Male, none included, is shown as Female.
                newValvolioTextLabel(Language.Res.Male.Equals(member.Gender) ? Language.Res.Male : Language.Res.Female, grid1, ref rowNumber);

                newValvolioTitleLabel(Language.Res.Level, grid1, ref rowNumber);
                // Levels outside 1 to 4 give an empty value row.
                newValvolioTextLabel(getLevelDisplayName(member.Level), grid1, ref rowNumber);

                newValvolioTitleLabel(Language.Res.Certificated, grid1, ref rowNumber);
                // Any value other than Res.Yes, none included, is shown as No.
                newValvolioTextLabel(Language.Res.Yes.Equals(member.Certificated) ? Language.Res.Yes : Language.Res.No, grid1, ref rowNumber);

                // Both calls return at their first await without blocking the constructor; their
                // rows follow the constructor's rows in whichever order the requests complete.
                getMemberSocialNetWorkAsync(member);
                getMemberWhoAmIAsync(member);
            }
            catch
            {
                // The lookups have not started, so nothing else would end the busy state.
                IsBusy = false;
            }
        }


        /// <summary>
        /// Fetches the member's who-am-I text, adds it as a title/value pair when it is not blank,
        /// and then joins with the social lookup to finish the page.
        /// </summary>
        private async void getMemberWhoAmIAsync(Member member)
        {
            try
            {
                // If this throws, the flag and rows are skipped, but the finishing check below is
                // still posted.
                WhoAmI whoAmI = await getMemberWhoAmI(member);
                // The flag is posted before the finishing check below, so on the main thread that
                // check always runs after this flag is set.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The lock guards the flag pair that the other lookup's check reads.
                    lock (this)
                    {
                        IsWhoAmI = true;
                    }
                });
                // A null result, or Info that is blank after trimming, adds no rows.
                if (whoAmI != null && whoAmI.Info.Trim().Length > 0)
                {
                    newValvolioTitleLabel(Language.Res.WhoAmI, grid1, ref rowNumber);
                    newValvolioTextLabel(whoAmI.Info, grid1, ref rowNumber);
                }
            }
            catch
            {
            }
            // Finishes the page only if the social lookup has already set its flag; otherwise that
            // lookup's own check does it.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    lock (this)
                    {
                        if (IsSocial)
                        {
                            setupBackImage();
                            IsBusy = false;
                        }
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Mirrors the who-am-I lookup, with IsSocial as its own flag and IsWhoAmI checked at the
        /// end.
        /// </summary>
        private async void getMemberSocialNetWorkAsync(Member member)
        {
            try
            {
                SocialNetwork socialNetwork = await getMemberSocialNetwork(member);
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        lock (this)
                        {
                            IsSocial = true;
                        }
                    }
                    catch
                    {
                    }
                });
                // Each of the six fields gets a title/value pair only when it is non-blank after
                // trimming, in a fixed order: the five networks, then the web page. For example,
                // if only network 2 and the web page are filled, four rows are added.
                if (socialNetwork != null)
                {
                    if (socialNetwork.SocialNetwork_1.Trim().Length > 0)
                    {
                        newValvolioTitleLabel(Language.Res.SocialNetWork1, grid1, ref rowNumber);
                        newValvolioTextLabel(socialNetwork.SocialNetwork_1, grid1, ref rowNumber);
                    }
                    if (socialNetwork.SocialNetwork_2.Trim().Length > 0)
                    {
                        newValvolioTitleLabel(Language.Res.SocialNetWork2, grid1, ref rowNumber);
                        newValvolioTextLabel(socialNetwork.SocialNetwork_2, grid1, ref rowNumber);
                    }
                    if (socialNetwork.SocialNetwork_3.Trim().Length > 0)
                    {
                        newValvolioTitleLabel(Language.Res.SocialNetWork3, grid1, ref rowNumber);
                        newValvolioTextLabel(socialNetwork.SocialNetwork_3, grid1, ref rowNumber);
                    }
                    if (socialNetwork.SocialNetwork_4.Trim().Length > 0)
                    {
                        newValvolioTitleLabel(Language.Res.SocialNetWork4, grid1, ref rowNumber);
                        newValvolioTextLabel(socialNetwork.SocialNetwork_4, grid1, ref rowNumber);
                    }
                    if (socialNetwork.SocialNetwork_5.Trim().Length > 0)
                    {
                        newValvolioTitleLabel(Language.Res.SocialNetWork5, grid1, ref rowNumber);
                        newValvolioTextLabel(socialNetwork.SocialNetwork_5, grid1, ref rowNumber);
                    }
                    if (socialNetwork.WebPage.Trim().Length > 0)
                    {
                        newValvolioTitleLabel(Language.Res.WebPage, grid1, ref rowNumber);
                        newValvolioTextLabel(socialNetwork.WebPage, grid1, ref rowNumber);
                    }
                }
            }
            catch
            {
            }
            // This only goes ahead if the other lookup has already set IsWhoAmI. Otherwise that
            // lookup adds the back button when it completes.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    lock (this)
                    {
                        if (IsWhoAmI)
                        {
                            setupBackImage();
                            IsBusy = false;
                        }
                    }
                }
                catch
                {
                }
            });
        }

        private System.Threading.Tasks.Task<SocialNetwork> getMemberSocialNetwork(Member member)
        {
            // Sends on a pool thread and blocks there on Result, so the main thread only awaits. A
            // failed send leaves response null, and that null is still passed to getItemResponse
            // to build the result.
            return System.Threading.Tasks.Task.Run(() =>
            {
                Response response = null;
                try
                {
                    response = App.Postman().sendPackage(memberSocialNetworks(member)).Result;
                }
                catch { }
                return GalnoNor.NewControls.Methods.getItemResponse<SocialNetwork>(response);
            });
        }

        /// <summary>
        /// Same pattern as the social lookup, using the who-am-I request and result type.
        /// </summary>
        private System.Threading.Tasks.Task<WhoAmI> getMemberWhoAmI(Member member)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                Response response = null;
                try
                {
                    response = App.Postman().sendPackage(memberWhoAmI(member)).Result;
                }
                catch { }
                return GalnoNor.NewControls.Methods.getItemResponse<WhoAmI>(response);
            });
        }

        /// <summary>
        /// Binds the member's id as _Owner and adds the current user's session key under the
        /// "SessionKey" parameter.
        /// </summary>
        internal static Request memberWhoAmI(Member me)
        {
            Dictionary<string, object> binding = new Dictionary<string, object>();
            binding.Add("_Owner", me._Id);
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("SessionKey", App.vt.getUser().SessionKey);
            param.Add("Bindings", binding);
            return new Request(248415245, param);
        }

        /// <summary>
        /// Unlike the who-am-I request, _Owner is fixed at 13 here and the member's id goes in
        /// _Member.
        /// </summary>
        internal static Request memberSocialNetworks(Member me)
        {
            Dictionary<string, object> binding = new Dictionary<string, object>();
            binding.Add("_Owner", 13);
            binding.Add("_Member", me._Id);  
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("SessionKey", App.vt.getUser().SessionKey);
            param.Add("Bindings", binding);
            return new Request(248415244, param);
        }

        /// <summary>
        /// Maps 1 to 4 to the localized level names, so 3 gives MemberVIP. Any other value, such as
        /// 0 or -1, falls through the switch and returns the empty string.
        /// </summary>
        private string getLevelDisplayName(sbyte level)
        {
            string display = string.Empty;
            try
            {
                switch (level)
                {
                    case 1:
                        display = Res.MemberNormal;
                        break;
                    case 2:
                        display = Res.MemberSuperUser;
                        break;
                    case 3:
                        display = Res.MemberVIP;
                        break;
                    case 4:
                        display = Res.MemberVIPSuperUser;
                        break;
                }
            }
            catch { }
            return display;
        }

        RowDefinition getRowHeight40()
        {
            return new RowDefinition { Height = 40 };
        }

        RowDefinition getRowHeightAuto()
        {
            return new RowDefinition { Height = GridLength.Auto };
        }

        /// <summary>
        /// Takes the row index by ref so that callers passing the rowNumber field advance it; the
        /// parameter hides that field by name.
        /// </summary>
        void newValvolioTitleLabel(string text, Grid grid, ref byte rowNumber)
        {
            try
            {
                FirstLetterColorfulBoldLabel label = new FirstLetterColorfulBoldLabel(text);
                label.VerticalOptions = LayoutOptions.End;
                grid.RowDefinitions.Add(getRowHeight40());
                grid.Children.Add(label, 0, rowNumber++);
            }
            catch { }
        }

        /// <summary>
        /// Adds the value as a vertically centered label in a new 40-high row, below its title.
        /// </summary>
        void newValvolioTextLabel(string text, Grid grid, ref byte rowNumber)
        {
            try
            {
                ValvolioTextLabel label = new ValvolioTextLabel();
                label.Text = text;
                label.VerticalOptions = LayoutOptions.Center;
                grid.RowDefinitions.Add(getRowHeight40());
                grid.Children.Add(label, 0, rowNumber++);
            }
            catch { }
        }

        /// <summary>
        /// Adds the back icon as the last row and wires its tap through the shared helper with this
        /// page's Navigation. It is reached only from the main-thread checks that run once both
        /// flags are set.
        /// </summary>
        private void setupBackImage()
        {
            try
            {
                imageBack = new Image();
                imageBack.Source = "backicon.png";
                imageBack.Margin = 3;
                GalnoNor.NewControls.Methods.addTapGestureRecognizerReturnBack(imageBack, Navigation);
                grid1.RowDefinitions.Add(getRowHeight40());
                grid1.Children.Add(imageBack, 0, rowNumber++);
            }
            catch { }
        }
    }
}
