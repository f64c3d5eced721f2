/*
 * Shows a popup that lets the user edit one text property of a category, sends the new value to
 * the server, and on success writes it locally and reloads the list page. The constructor copies
 * the dialog texts, fills an entry with the property's current value read by reflection, and wires
 * the Cancel and Send handlers. The form grid's visibility is bound to IsPost through
 * ConverterBoolReverse, and a loading grid from LoadingGrid.createLoadingGrid is bound to the same
 * property.
 */
namespace GalnoNor.Views.Pages.SpecificObjects.ListPages.Category
{
    using Core;
    using NewControls;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Rg.Plugins.Popup.Extensions;
    using Xamarin.Forms;

    public class CategorySimpleUpdateDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        public CategorySimpleUpdateDialog(CategoryListPage lp, ServerInfo si, Request updateRequest, string columnName, DialogTexts DialogTexts, object o, Type itemType, string propertyName)
        {

            this.DialogTitleText = DialogTexts.DialogTitleText;
            this.DialogInsertLastStateText = DialogTexts.DialogInsertLastStateText;
            this.DialogQuestionText = DialogTexts.DialogQuestionText;
            this.DialogCancelButtonText = DialogTexts.DialogCancelButtonText;
            this.DialogSendButtonText = DialogTexts.DialogSendButtonText;
            this.ActivityIndicatorText = DialogTexts.ActivityIndicatorText;

            this.UpdateRequest = updateRequest;
            this.UpdateObject = o;

            Grid outerGrid = new Grid
            {
                Margin = 3
            };

            Label lblTitle = new Label
            {
                Text = this.DialogTitleText,
                FontAttributes = FontAttributes.Bold
            };

            #region Insert Entry Definition
            // The value is read through the property named propertyName on the runtime type of a
            // fresh itemType instance. So itemType needs a parameterless constructor, UpdateObject
            // must be of that type, and the property must exist and be non-null, or the
            // constructor throws.
            Entry textBox1 = new Entry
            {
                Text = Activator.CreateInstance(itemType).GetType().GetRuntimeProperty(propertyName).GetValue(this.UpdateObject).ToString().Trim(),
                WidthRequest = 170
            };
            #endregion

            #region Last Insert State
            Label lblInsertLastState = new Label
            {
                Text = this.DialogInsertLastStateText,
                IsVisible = false
            };
            #endregion

            #region Cancel Button Definition
            Button btnCancel = new Button
            {
                WidthRequest = 85,
                Text = this.DialogCancelButtonText
            };
            // Cancel only closes the popup; nothing is sent or changed.
            btnCancel.Clicked += async (s, e) =>
            {
                await this.Navigation.PopPopupAsync();
                return;
            };
            #endregion

            #region Send Button Definition
            Button btnSend = new Button
            {
                WidthRequest = 85
            };
            btnSend.Clicked += async (s, e) =>
            {
                try
                {
                    // A blank or all-space value returns early, leaving the popup open with
                    // nothing sent.
                    string newValue = textBox1.Text.Trim();
                    if (newValue.Length == 0)
                    {
                        return;
                    }

                    // Setting IsPost before the request switches both bound grids into their
                    // posting state for its duration.
                    this.IsPost = true;
                    // A new Postman aimed at the given ServerInfo sends the request. Before that,
                    // the trimmed value is written into the request's Bindings dictionary under
                    // columnName, which changes the caller's Request object in place.
                    Postman p = new Postman
                    {
                        server = si
                    };
                    ((Dictionary<string, object>)this.UpdateRequest.Container["Bindings"])[columnName] = textBox1.Text.Trim();
                    Response res = await p.sendPackage(this.UpdateRequest);

                    // Success needs a non-null response with Result 0 and at least one affected
                    // row, so Result 0 with zero affected rows counts as failure.
                    if (res != null && res.Result == 0 && res.AffectedRows > 0)
                    {
                        await this.Navigation.PopPopupAsync();
                        this.IsPost = false;
                        // The new value is set by reflection and also assigned to Name, so
                        // UpdateObject must be a Category. After that the row is updated in
                        // App.vt.Connection, the master menu is rebuilt, and the list is cleared
                        // and reloaded.
                        Activator.CreateInstance(itemType).GetType().GetRuntimeProperty(propertyName).SetValue(this.UpdateObject, newValue);
                        (this.UpdateObject as Category).Name = newValue;
                        App.vt.Connection.Update(this.UpdateObject);
                        App.valvolioMDPage.Master = new MasterPage();
                        lp.ItemsClear();
                        lp.firstLoadItems();                        
                        return;
                    }
                    
                    // Any other response closes the popup and shows the error alert.
                    await this.Navigation.PopPopupAsync();
                    this.IsPost = false;
                    Methods.popUpAlertInformation(this, Language.Res.Error);
                    return;                    
                }
                catch
                {
                    // A failure once the request has started shows the form again, with the error.
                    if (this.IsPost)
                        Methods.popUpAlertInformation(this, Language.Res.Error);
                    // A failure before IsPost was set, such as a null entry text, shows no alert.
                    this.IsPost = false;
                    return;
                }
            };
            btnSend.Text = this.DialogSendButtonText;
            #endregion

            Grid grid = new Grid
            {
                BindingContext = this
            };
            grid.SetBinding(IsVisibleProperty, "IsPost", BindingMode.Default, new ConverterBoolReverse(), null);
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Four auto-height rows hold the title, the entry, the last-state label, and the two
            // buttons side by side in two equal star columns.
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            grid.Children.Add(lblTitle, 0, 0);
            Grid.SetColumnSpan(lblTitle, 2);
            grid.Children.Add(textBox1, 0, 1);
            Grid.SetColumnSpan(textBox1, 2);
            grid.Children.Add(lblInsertLastState, 0, 2);
            Grid.SetColumnSpan(lblInsertLastState, 2);
            grid.Children.Add(btnCancel, 0, 3);
            grid.Children.Add(btnSend, 1, 3);
            outerGrid.Children.Add(grid);
            // The loading grid is added after the form grid into the same cell, so it is drawn on
            // top of it.
            outerGrid.Children.Add(LoadingGrid.createLoadingGrid(this, "IsPost", this.ActivityIndicatorText));

            outerGrid.BackgroundColor = Color.White;
            outerGrid.VerticalOptions = LayoutOptions.Center;
            outerGrid.HorizontalOptions = LayoutOptions.Center;
            outerGrid.Padding = new Thickness(20);
            base.Content = outerGrid;
        }

        public object UpdateObject
        {
            get;
            set;
        }

        public bool IsSuccess { get; set; }

        public Request UpdateRequest { get; set; }

        public string ActivityIndicatorText { get; set; }

        public string DialogTitleText { get; set; }

        public string DialogQuestionText { get; set; }

        public string DialogCancelButtonText { get; set; }

        public string DialogSendButtonText { get; set; }

        public string DialogInsertLastStateText { get; set; }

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

        /// <summary>
        /// Backs IsPost with a default of false and two-way binding; both the form grid and the
        /// loading grid bind to it by the name "IsPost".
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(SimpleInsertDialog), false, BindingMode.TwoWay, null, null, null, null, null);
    }
}
