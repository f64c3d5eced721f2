/*
 * Shows a popup that asks for a name and creates a subcategory under the category selected in the
 * list page. On OK, the trimmed text and the selected category's id are written into the Bindings
 * of the prepared insert request, which is sent through Postman. On success, the new category is
 * added to the local App.vt store with that parent and the id the server returns, the menu is
 * rebuilt and the list page is reloaded. IsPost hides the form and shows the loading grid while
 * the request runs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using GalnoNor.NewControls;
using GalnoNor.Language;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using GalnoNor.Views.Pages.SpecificObjects.ListPages.Category;
using GalnoNor.Core;

namespace GalnoNor.Views.Pages.SpecificObjects.ListPages.Category
{
    using Methods = GalnoNor.NewControls.Methods;
    public class CategorySimpleSubInsertDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Starts false, so the form shows first. The subGrid binding and the loading grid read it
        /// by the name "IsPost".
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(SimpleInsertDialog), false, BindingMode.TwoWay, null, null, null, null);

        public bool IsSuccess { get; set; }
        public Request InsertRequest { get; set; }

        public string ActivityIndicatorText { get; set; }
        public string DialogTitleText { get; set; }
        public string DialogQuestionText { get; set; }
        public string DialogCancelButtonText { get; set; }
        public string DialogSendButtonText { get; set; }
        public string DialogInsertLastStateText { get; set; }

        public bool IsPost
        {
            get { return (bool)GetValue(IsPostProperty); }
            set { SetValue(IsPostProperty, value); }
        }

        /// <summary>
        /// columnName is the binding key that receives the typed name. insertRequest must carry a
        /// Dictionary&lt;string, object&gt; under "Bindings" in its Container.
        /// </summary>
        public CategorySimpleSubInsertDialog(CategoryListPage lp, ServerInfo si, Request insertRequest, string columnName, DialogTexts DialogTexts, object items, Type itemType)
        {
            //Texts
            {
                DialogTitleText = DialogTexts.DialogTitleText;
                DialogInsertLastStateText = DialogTexts.DialogInsertLastStateText;
                DialogQuestionText = DialogTexts.DialogQuestionText;
                DialogCancelButtonText = DialogTexts.DialogCancelButtonText;
                DialogSendButtonText = DialogTexts.DialogSendButtonText;
                ActivityIndicatorText = DialogTexts.ActivityIndicatorText;
            };

            InsertRequest = insertRequest;

            Grid subContainer = new Grid() { Margin = 3 };

            // The parent is captured when the dialog is built, so a later change of selection in
            // the list does not move the new subcategory. If nothing is selected, this is null and
            // selectCategory._Id throws in the OK handler after IsPost is set, which shows the
            // error alert.
            GalnoNor.Core.Category selectCategory = lp.listView.SelectedItem as GalnoNor.Core.Category;

            // The title comes from Res.NewSubCategory, not from DialogTitleText.
            Label textlabel = new Label() { Text = Res.NewSubCategory, FontAttributes = FontAttributes.Bold };
            Entry textBox1 = new Entry() { WidthRequest = 170 };
            Label lastState = new Label() { Text = DialogInsertLastStateText, IsVisible = false };

            Button cancelButton = new Button() { WidthRequest = 85, Text = DialogCancelButtonText };
            cancelButton.Clicked += async (s, e) =>
            {
                await this.Navigation.PopPopupAsync();
            };

            Button okButton = new Button() { WidthRequest = 85 };
            okButton.Clicked += async (s, e) =>
            {
                try
                {
                    // Blank or whitespace-only input returns silently with the dialog still open.
                    // A null Text makes Trim throw; the catch then sees IsPost still false and
                    // shows no alert.
                    if (textBox1.Text.Trim().Length == 0)
                    {
                        return;
                    }

                    // Set only after the input check, so a rejected name never shows the loading
                    // grid. The catch relies on this to decide whether to alert.
                    IsPost = true;
                    Postman postman = new Postman();
                    postman.server = si;

                    // The dictionary inside InsertRequest is changed in place. Each press
                    // overwrites the same keys before the send.
                    Dictionary<string, object> bindings = (Dictionary<string, object>)InsertRequest.Container["Bindings"];
                    bindings[columnName] = textBox1.Text.Trim();
                    // For input " Pens" under a selected category with id 7, the bindings become
                    // the name "Pens" under columnName and _Parent 7.
                    bindings["_Parent"] = selectCategory._Id;

                    Response response = await postman.sendPackage(InsertRequest);

                    // Success needs a response, a Result of zero and at least one affected row.
                    if (response != null && response.Result == 0 && response.AffectedRows > 0)
                    {
                        IsPost = false;
                        // The local copy takes its id from response.Cuid and uses the same trimmed
                        // name and parent id that were sent. It starts at Index 0 and "Visible".
                        App.vt.addCategory(new GalnoNor.Core.Category
                        {
                            _Id = response.Cuid,
                            Name = textBox1.Text.Trim(),
                            Index = 0,
                            Visibility = "Visible",
                            _Owner = 13,
                            _Parent = selectCategory._Id
                        });

                        // A new MasterPage makes the menu pick up the new subcategory. The list
                        // page is then cleared and reloaded.
                        App.valvolioMDPage.Master = new MasterPage();

                        lp.ItemsClear();
                        lp.firstLoadItems();

                        await this.Navigation.PopPopupAsync();
                    }
                    else
                    {
                        // On a missing or failed answer the popup is closed first, and the error
                        // alert follows.
                        IsPost = false;
                        await this.Navigation.PopPopupAsync();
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
            okButton.Text = DialogSendButtonText;

            Grid subGrid = new Grid();
            subGrid.BindingContext = this;
            // Through ConverterBoolReverse, the form is visible only while IsPost is false.
            subGrid.SetBinding(Grid.IsVisibleProperty, "IsPost", BindingMode.Default, new ConverterBoolReverse(), null);
            subGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            subGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Four auto-height rows hold the title, the name entry, the hidden last-state label,
            // and the two buttons in two equal columns.
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.Children.Add(textlabel, 0, 0);
            Grid.SetColumnSpan(textlabel, 2);
            subGrid.Children.Add(textBox1, 0, 1);
            Grid.SetColumnSpan(textBox1, 2);
            subGrid.Children.Add(lastState, 0, 2);
            Grid.SetColumnSpan(lastState, 2);
            subGrid.Children.Add(cancelButton, 0, 3);
            subGrid.Children.Add(okButton, 1, 3);
            subContainer.Children.Add(subGrid);
            // The loading grid shares the single cell with the form, so they overlap and IsPost
            // decides which one is seen.
            subContainer.Children.Add(LoadingGrid.createLoadingGrid(this, "IsPost", ActivityIndicatorText));

            subContainer.BackgroundColor = Color.White;
            subContainer.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            subContainer.HorizontalOptions = Xamarin.Forms.LayoutOptions.Center;
            subContainer.Padding = 20;
            Content = subContainer;
        }
    }
}
