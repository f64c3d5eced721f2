/*
 * Builds the rows of a Xamarin.Forms member list and the server requests behind them. getMembers
 * and banMember put a session key, field bindings and, for the list, order and paging values into
 * a dictionary wrapped in a Request. createMemberRow lays out one row bound to a Member and hands
 * every view in it one shared tap recognizer. On a tap, the handler works out which view was
 * touched by comparing the sender with the row's captured views. It then either toggles the ban
 * state through banMember and App.Postman, or pushes a modal page for that member.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Views.Converter;
using GalnoNor.Views.Controls.Images;
using GalnoNor.Views.Controls.Labels;

namespace GalnoNor.Views.Pages
{
    using Methods = GalnoNor.NewControls.Methods;
    /// <summary>
    /// Plain holder of three integer ids and a byte Level, with no behaviour of its own.
    /// </summary>
    public class xMemberGroup
    {
        public int _Owner { get; set; }
        public int _Parent { get; set; }
        public int _Member { get; set; }
        public byte Level { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Members : ContentPage
    {
        public Members()
        {
            InitializeComponent();
            try
            {
            }catch{ }
        }

        #region View Request for Members
        /// <summary>
        /// Filters on _Owner equal to 13 and sorts by _Id with OrderDirection 1. Offset 0 and Count
        /// 10 ask for at most ten rows, starting from the first.
        /// </summary>
        private Request getMembers()
        {
            Dictionary<string, object> bindings = new Dictionary<string, object>();
            bindings.Add("_Owner", 13);

            string[] orderFields = { "_Id" };

            Dictionary<string, object> container = new Dictionary<string, object>();
            // The session key is read from the current user when the request is built, so the
            // request carries whoever is logged in at that moment.
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", bindings);
            container.Add("OrderFields", orderFields);
            container.Add("OrderDirection", 1);
            container.Add("Offset", 0);
            container.Add("Count", 10);
            return new Request(248415494, container);
        }
        #endregion

        #region Update Request for Member For Roles
        private Request banMember(Core.Member me)
        {
            Dictionary<string, object> bindings = new Dictionary<string, object>();
            bindings.Add("_Id",me._Id);
            // Flips the flag as text: "No" becomes "Yes", and any other value, "Yes" included,
            // becomes "No". A null Banned throws here, and the tap handler's catch then swallows
            // that exception.
            bindings.Add("Banned", me.Banned.Equals("No") ? "Yes" : "No");

            Dictionary<string, object> container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", bindings);
            return new Request(248414726, container);
        }
        #endregion

        /// <summary>
        /// Returns a ViewCell whose grid is bound to a Member through the cell's binding context.
        /// </summary>
        object createMemberRow()
        {
            Grid grid = new Grid();

            var valvolioProfil = new ValvolioRadiusAndBorderImage();
            valvolioProfil.SetBinding(Image.SourceProperty, "Image", BindingMode.Default, new Views.Converter.ImageSourceConverter());

            var name = new FirstLetterColorfulLabel();
            name.SetDynamicResource(Label.TextColorProperty, "TextColor");
            name.SetBinding(Label.TextProperty, "Name");
            name.VerticalOptions = LayoutOptions.Center;

            var valvolioBan = new Image();
            valvolioBan.SetBinding(Image.SourceProperty, "Banned", BindingMode.Default, new BannedImageSourceConverter());

            var valvolioGroup = new Image();
            valvolioGroup.Source = "selectgroupicon.png";

            var valvolioMessageSend = new Image();
            valvolioMessageSend.Source = "sendicon.png";

            var commonSelectGesture = new TapGestureRecognizer();
            // Binding to "." makes the parameter the row's BindingContext itself, which the
            // handler casts back with as Member. Any other context type gives null there.
            commonSelectGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // Each view carries only this recognizer, so GestureRecognizers[0] on the sender is
            // this one and its CommandParameter yields the tapped row's Member. Each branch
            // compares the sender by reference with one captured view.
            commonSelectGesture.Tapped += async (s, e) =>
            {
                try
                {
                    Member me = null;
                    if (valvolioBan.Equals(s))
                    {
                        IsBusy = true;
                        me = (((Image)s).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Member;
                        Response banResponse = await App.Postman().sendPackage(banMember(me));
                        // Local state changes only when a response with a container comes back and
                        // AffectedRows is above zero. A failed update leaves both the Banned text
                        // and the icon as they were.
                        if (Methods.IsNotResponseNullOrContainerNull(banResponse) && banResponse.AffectedRows > 0)
                        {
                            // This is the same test banMember used, so the new local value matches
                            // what was sent. For example, "No" was sent as "Yes", so Banned
                            // becomes "Yes" and the doesbannedicon.png image is shown.
                            if (me.Banned.Equals("No"))
                            {
                                me.Banned = "Yes";
                                (s as Image).Source = "doesbannedicon.png";
                            } 
                            else
                            {
                                me.Banned = "No";
                                (s as Image).Source = "dobannedicon.png";
                            }
                        }
                        IsBusy = false;
                    }
                    else if (valvolioGroup.Equals(s))
                    {
                        me = (((Image)s).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Member;
                        await Navigation.PushModalAsync(new MemberGroups(me));
                    }
                    else if (valvolioMessageSend.Equals(s))
                    {
                        me = (((Image)s).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Member;
                        // Android gets ChatPageForAndroid, and every other platform gets
                        // ChatPageForIOS. Both receive the member's id, name, image and level.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            await Navigation.PushModalAsync(new ChatPageForAndroid(me._Id, me.Name, me.Image, me.Level));
                        }
                        else
                        {
                            await Navigation.PushModalAsync(new ChatPageForIOS(me._Id, me.Name, me.Image, me.Level));
                        }
                    }
                    else if (name.Equals(s))
                    {
                        // The name label, the grid background and the profile image all open the
                        // same MemberDetail page. Only the cast of the sender differs.
                        me = (((Label)s).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Member;
                        await Navigation.PushModalAsync(new MemberDetail(me));
                    }
                    else if (grid.Equals(s))
                    { 
                        me = (((Grid)s).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Member;
                        await Navigation.PushModalAsync(new MemberDetail(me));
                    }
                    else if (valvolioProfil.Equals(s))
                    {
                        me = (((Image)s).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Member;
                        await Navigation.PushModalAsync(new MemberDetail(me));
                    }
                }catch{ }
            };

            // One recognizer instance is attached to all six views, so the single Tapped handler
            // above serves the whole row.
            valvolioMessageSend.GestureRecognizers.Add(commonSelectGesture);
            valvolioBan.GestureRecognizers.Add(commonSelectGesture);
            valvolioGroup.GestureRecognizers.Add(commonSelectGesture);
            name.GestureRecognizers.Add(commonSelectGesture);
            valvolioProfil.GestureRecognizers.Add(commonSelectGesture);
            grid.GestureRecognizers.Add(commonSelectGesture);


            // The profile image gets 50 units and the three icons get 35 each, and the starred
            // name column takes the rest. On a 360-unit-wide row, ignoring margin and spacing, the
            // name gets 360 − 50 − 105 = 205.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
            grid.Margin = 2;

            // The column indexes follow the definitions above: profile, name, ban, group and
            // message, all in row 0.
            grid.Children.Add(valvolioProfil, 0, 0);
            grid.Children.Add(name, 1, 0);
            grid.Children.Add(valvolioBan, 2, 0);
            grid.Children.Add(valvolioGroup, 3, 0);
            grid.Children.Add(valvolioMessageSend, 4, 0);

            return new ViewCell {  View = grid };
        }
    }
}
