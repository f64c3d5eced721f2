/*
 * A popup page lets the user edit one property of a list item and send the new value to a server.
 * The constructor reads the item's current value through reflection into an entry. The send
 * handler writes the trimmed text into the request's Bindings dictionary under the column name and
 * posts it with a Postman. On a reply with Result 0 and at least one affected row it writes the
 * value back onto the item and refreshes the list page. The IsPost bindable property is the shared
 * state: while it is true the form is hidden and the loading grid is shown.
 */
using GalnoNor.Language;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Rox.Xamarin.Video.Portable;
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.NewControls
{
    public class SimpleUpdateDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Bindable so that both the form grid and the loading grid can react to it; it defaults to
        /// false, so the form shows first.
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(SimpleInsertDialog), false);
        public bool IsPost
        {
            get
            {
                return (bool)GetValue(IsPostProperty);
            }
            set
            {
                SetValue(IsPostProperty, value);
            }
        }
        public object UpdateObject { get; set; }
        public bool IsSuccess { get; set; } = false;
        public Request UpdateRequest { get; set; }
        public string ActivityIndicatorText { get; set; }

        //TEXTS
        public string DialogTitleText { get; set; }
        public string DialogQuestionText { get; set; }
        public string DialogCancelButtonText { get; set; }
        public string DialogSendButtonText { get; set; }
        public string DialogInsertLastStateText { get; set; }
        /// <summary>
        /// The object o must expose a readable and writable property named propertyName. The
        /// request's Container must hold a Dictionary&lt;string, object&gt; under "Bindings", or
        /// the cast in the send handler throws.
        /// </summary>
        public SimpleUpdateDialog(ListPage lp, ServerInfo si, Request updateRequest, string columnName, DialogTexts DialogTexts, object o, Type itemType, string propertyName)
        {
            //TEXTS
            DialogTitleText = DialogTexts.DialogTitleText;
            DialogInsertLastStateText = DialogTexts.DialogInsertLastStateText;
            DialogQuestionText = DialogTexts.DialogQuestionText;
            DialogCancelButtonText = DialogTexts.DialogCancelButtonText;
            DialogSendButtonText = DialogTexts.DialogSendButtonText;
            ActivityIndicatorText = DialogTexts.ActivityIndicatorText;

            UpdateRequest = updateRequest;
            UpdateObject = o;
            // The form grid and the loading grid are both added to this grid's single cell, so
            // only their visibility decides which one appears. The entry below is seeded from the
            // item's property and trimmed; a null value becomes an empty string through
            // Convert.ToString.
            var maingrid = new Grid { Margin = 3 };

            //TITLE LABEL
            var titleLabel = new Label
            {
                Text = DialogTitleText,
                FontAttributes = FontAttributes.Bold
            };
            //TITLE LABEL

            //VALUE ENTRY
            var valEntryView = new Entry()
            {
                Text = Convert.ToString(Activator.CreateInstance(itemType).GetType().GetRuntimeProperty(propertyName).GetValue(UpdateObject)).Trim(),
                WidthRequest = 170
            };
            //VALUE ENTRY

            //QUESTION LABEL
            var questionLabel = new Label
            {
                Text = DialogInsertLastStateText,
                IsVisible = false
            };
            //QUESTION LABEL

            //DONT SAVE BUTTON
            var cancelButton = new Button { WidthRequest = 85 };
            cancelButton.Text = DialogCancelButtonText;
            // Closing without sending leaves both the item and the request untouched.
            cancelButton.Clicked += async (s, e) =>
            {
                //DONT SAVE
                await Navigation.PopPopupAsync();
            };
            //DONT SAVE BUTTON

            var sendButton = new Button { WidthRequest = 85 };
            sendButton.Clicked += async (s, e) =>
            {
                try
                {
                    string newValue = valEntryView.Text.Trim();
                    // An empty or whitespace-only entry does nothing: the popup stays open and no
                    // request is sent. A null Text makes Trim throw before IsPost is set, so the
                    // catch below shows no alert.
                    if (newValue.Length == 0)
                    {
                        return;
                    }
                    // Set before the request so the form hides and the loading indicator shows for
                    // as long as the send runs.
                    IsPost = true;
                    Postman p = new Postman();
                    p.server = si;
                    ((Dictionary<string, object>)UpdateRequest.Container["Bindings"])[columnName] = valEntryView.Text.Trim();
                    var resp = await p.sendPackage(UpdateRequest);
                    // Success needs all three conditions. For example, a reply with Result 0 but
                    // AffectedRows 0 goes to the error branch.
                    if (resp != null && resp.Result == 0 && resp.AffectedRows > 0)
                    {
                        await Navigation.PopPopupAsync();
                        IsPost = false;
                        // The item is changed only after the server confirms, and the list page is
                        // then refreshed to show the new value.
                        Activator.CreateInstance(itemType).GetType().GetRuntimeProperty(propertyName).SetValue(UpdateObject, newValue);
                        lp.Refresh();
                    }
                    else
                    {
                        await Navigation.PopPopupAsync();
                        IsPost = false;
                        // The error alert opens after this popup has been closed.
                        Methods.popUpAlertInformation(this, Res.Error);

                    }


                }
                catch
                {
                    // A failure once the request has started shows the form again, with the error.
                    if (IsPost)
                        Methods.popUpAlertInformation(this, Res.Error);
                    IsPost = false;
                }
            };
            sendButton.Text = DialogSendButtonText;
            var subMainGrid = new Grid { BindingContext = this };
            // With the reversing converter, the form is visible while IsPost is false and hidden
            // while a send is running.
            subMainGrid.SetBinding(IsVisibleProperty, new Binding("IsPost", mode: BindingMode.Default,
                        converter: new ConverterBoolReverse()));
            subMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            subMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // There are four auto-height rows: the title, the entry, the hidden question label,
            // and the two buttons side by side in equal star columns.
            subMainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            subMainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            subMainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            subMainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            subMainGrid.Children.Add(titleLabel, 0, 0);
            Grid.SetColumnSpan(titleLabel, 2);

            subMainGrid.Children.Add(valEntryView, 0, 1);
            Grid.SetColumnSpan(valEntryView, 2);

            subMainGrid.Children.Add(questionLabel, 0, 2);
            Grid.SetColumnSpan(questionLabel, 2);

            subMainGrid.Children.Add(cancelButton, 0, 3);
            subMainGrid.Children.Add(sendButton, 1, 3);

            maingrid.Children.Add(subMainGrid);

            // The loading grid binds to the same IsPost property on this page and shows
            // ActivityIndicatorText during a send.
            var activityIndicatorGrid = LoadingGrid.createLoadingGrid(this, "IsPost", ActivityIndicatorText);
            maingrid.Children.Add(activityIndicatorGrid);

            maingrid.BackgroundColor = Color.White;
            maingrid.VerticalOptions = LayoutOptions.Center;
            maingrid.HorizontalOptions = LayoutOptions.Center;
            maingrid.Padding = 20;

            Content = maingrid;

        }
    }
}
