/*
 * Shows a popup that confirms deleting the category selected in a list page, then carries out the
 * deletion. The constructor builds the question text from a named property of the selected row,
 * lays out the form and wires two buttons. The OK handler sends the delete request, then a second
 * request built by subCategoryDeleteAction for the category's children. It then removes the
 * category and its children from the local App.vt store and refreshes the menu and the list. The
 * IsPost bindable property drives the screen: true hides the form, and the loading grid is bound
 * to the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using GalnoNor.NewControls;
using GalnoNor.Language;
using System.Reflection;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using GalnoNor.Views.Pages.SpecificObjects.ListPages.Category;
using GalnoNor.Core;

namespace GalnoNor.Views.Pages.SpecificObjects.ListPages.Category
{
    using Methods = GalnoNor.NewControls.Methods;
    public class CategorySimpleDeleteDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Starts false, so the form is visible when the popup opens. The subGrid binding and the
        /// loading grid both read this property by the name "IsPost".
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(SimpleDeleteDialog), false, BindingMode.TwoWay, null, null, null, null);

        public bool IsSuccess { get; set; }
        public Request DeleteRequest { get; set; }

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
        /// listView.SelectedItem is the row being deleted. It is read here to build the question,
        /// and again in the OK handler.
        /// </summary>
        public CategorySimpleDeleteDialog(CategoryListPage lp, ServerInfo si, Request deleteRequest, DialogTexts DialogTexts, ListView listView, object items, Type itemType, string propertyName)
        {
            //Texts
            {
                DialogTitleText = DialogTexts.DialogTitleText;
                DialogInsertLastStateText = DialogTexts.DialogInsertLastStateText;
                // Reads the property named propertyName from the selected row by reflection, using
                // the runtime type of a fresh itemType instance. So itemType needs a parameterless
                // constructor, and SelectedItem must be non-null and have that property. For a
                // name value "Food " and a question text "will be deleted", this gives "'Food'
                // will be deleted".
                DialogQuestionText = String.Format("'{0}' {1}", Activator.CreateInstance(itemType).GetType().GetRuntimeProperty(propertyName).GetValue(listView.SelectedItem).ToString().Trim(), DialogTexts.DialogQuestionText);
                DialogCancelButtonText = DialogTexts.DialogCancelButtonText;
                DialogSendButtonText = DialogTexts.DialogSendButtonText;
                ActivityIndicatorText = DialogTexts.ActivityIndicatorText;
            };

            DeleteRequest = deleteRequest;

            Grid subContainer = new Grid() { Margin = 3 };

            Label textlabel = new Label() { Text = DialogTitleText, FontAttributes = FontAttributes.Bold };
            Label question = new Label() { Text = DialogQuestionText };
            Label lastState = new Label() { Text = DialogInsertLastStateText, IsVisible = false };

            Button cancelButton = new Button() { WidthRequest = 85, Text = DialogCancelButtonText };
            cancelButton.Clicked += async (s, e) =>
            {
                // Closes the popup without sending anything.
                await this.Navigation.PopPopupAsync();
            };

            Button okButton = new Button() { WidthRequest = 85 };
            okButton.Clicked += async (s, e) =>
            {
                try
                {
                    // Set before the network call so the form disappears and the loading grid
                    // shows while the request is awaited.
                    IsPost = true;
                    Postman postman = new Postman();
                    postman.server = si;
                    Response response = await postman.sendPackage(DeleteRequest);

                    // Success needs all three conditions: a response, a Result of zero and at
                    // least one affected row. Anything else takes the error branch.
                    if( response != null && response.Result == 0 && response.AffectedRows > 0)
                    {
                        // The cast gives null if the selection is not a Category. In that case
                        // cat._Id throws in subCategoryDeleteAction, and control goes to the catch
                        // after the server delete has already succeeded.
                        GalnoNor.Core.Category cat = listView.SelectedItem as GalnoNor.Core.Category;

                        // The answer to the child request is not checked. The local removal below
                        // runs whatever it returns.
                        Response responseSub = await postman.sendPackage(subCategoryDeleteAction(cat));

                        // Children are found in the local store by _Parent equal to the deleted
                        // id. They are removed before the parent itself.
                        IEnumerable<GalnoNor.Core.Category> subCategories = App.vt.getAllCategory().Where(c => c._Parent == cat._Id);

                        App.vt.deleteSubCategory(subCategories);

                        App.vt.deleteCategory(cat);

                        IsPost = false;

                        // A new MasterPage is built so the menu reflects the changed category
                        // list. The list page is then cleared and reloaded.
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
                    // A failed send shows the form again, with the error.
                    IsPost = false;
                    Methods.popUpAlertInformation(this, Res.Error);
                }
            };
            okButton.Text = DialogSendButtonText;

            Grid subGrid = new Grid();
            subGrid.BindingContext = this;
            // Through ConverterBoolReverse, the form is visible only while IsPost is false.
            subGrid.SetBinding(Grid.IsVisibleProperty, "IsPost", BindingMode.Default, new ConverterBoolReverse(), null);
            subGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            subGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Four auto-height rows hold the title, the question, the hidden last-state label, and
            // the two buttons side by side in the two equal columns.
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            subGrid.Children.Add(textlabel, 0, 0);
            Grid.SetColumnSpan(textlabel, 2);
            subGrid.Children.Add(question, 0, 1);
            Grid.SetColumnSpan(question, 2);
            subGrid.Children.Add(lastState, 0, 2);
            Grid.SetColumnSpan(lastState, 2);
            subGrid.Children.Add(cancelButton, 0, 3);
            subGrid.Children.Add(okButton, 1, 3);
            subContainer.Children.Add(subGrid);
            // The loading grid goes into the same single cell as the form, so the two overlap and
            // IsPost decides which one is seen.
            subContainer.Children.Add(LoadingGrid.createLoadingGrid(this, "IsPost", ActivityIndicatorText));

            subContainer.BackgroundColor = Color.White;
            subContainer.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            subContainer.HorizontalOptions = Xamarin.Forms.LayoutOptions.Center;
            subContainer.Padding = 20;
            Content = subContainer;
        }

        /// <summary>
        /// Builds the request sent for the children of cat. For cat._Id 42, the bindings are
        /// {_Parent: 42, Visibility: "Hidden"} and Fields lists "_Parent". The session key is read
        /// from App.vt.getUser(), which must return a user.
        /// </summary>
        public Request subCategoryDeleteAction(GalnoNor.Core.Category cat)
        {
            Dictionary<string, object> _bindings = new Dictionary<string, object>();
            _bindings.Add("_Parent", cat._Id);
            _bindings.Add("Visibility", "Hidden");

            string[] _fields = {
                "_Parent"
            };

            Dictionary<string, object> _container = new Dictionary<string, object>();
            _container.Add("SessionKey", App.vt.getUser().SessionKey);
            _container.Add("Bindings", _bindings);
            _container.Add("Fields", _fields);

            return new Request(248414723, _container);
        }
    }
}
