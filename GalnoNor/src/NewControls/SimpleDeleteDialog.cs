/*
 * Confirmation popup that deletes the list view's selected item on a server and then from the
 * local collection. The constructor builds the whole layout. The send handler posts DeleteRequest
 * through a Postman and, on success, removes the item and refreshes the ListPage. IsPost is the
 * shared state: while it is true the buttons grid hides and the loading grid shows instead.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using System.Reflection;

namespace GalnoNor.NewControls
{
    public class SimpleDeleteDialog : PopupPage
    {
        public bool IsSuccess{get;set;}
        public Request DeleteRequest {get;set;}
        public string ActivityIndicatorText{get;set;}
        public string DialogTitleText{get;set;}
        public string DialogQuestionText{get;set;}
        public string DialogCancelButtonText{get;set;}
        public string DialogSendButtonText{get;set;}
        public string DialogInsertLastStateText{get;set;}
        public bool IsPost {
			get { return (bool)GetValue(IsPostProperty); }
			set { SetValue(IsPostProperty, value); }
		}
		/// <summary>
		/// Defaults to false. The buttons grid and the loading grid both bind to this property by
		/// the path "IsPost", so that string must match the registered name.
		/// </summary>
		public static readonly BindableProperty IsPostProperty =
					BindableProperty.Create(
						"IsPost",
						typeof(bool),
						typeof(SimpleDeleteDialog),
						false,
						BindingMode.TwoWay);
        
        public SimpleDeleteDialog(ListPage lp,ServerInfo si,Request deleteRequest,DialogTexts DialogTexts,ListView listView,object items,Type itemType,string propertyName)
        {
			DialogTitleText=DialogTexts.DialogTitleText;
			DialogInsertLastStateText=DialogTexts.DialogInsertLastStateText;
			// Reads the property named by propertyName from the selected item, using a throwaway
			// instance of itemType that needs a parameterless constructor. A null selection or an
			// unknown property name throws here. With value " Oslo " and question text "will be
			// deleted?" this gives "'Oslo' will be deleted?".
			DialogQuestionText=String.Format("'{0}' {1}",Activator.CreateInstance(itemType).GetType().GetRuntimeProperty(propertyName).GetValue(listView.SelectedItem).ToString().Trim(),DialogTexts.DialogQuestionText);
			DialogCancelButtonText=DialogTexts.DialogCancelButtonText;
			DialogSendButtonText=DialogTexts.DialogSendButtonText;
			ActivityIndicatorText=DialogTexts.ActivityIndicatorText;
			DeleteRequest=deleteRequest;
			
			Grid mainGrid = new Grid(){Margin=3};
			Label titleLabel = new Label () { Text = DialogTitleText,FontAttributes=FontAttributes.Bold};
			Label questionLabel = new Label () { Text = DialogQuestionText};
			Label LastStateLabel = new Label () { Text = DialogInsertLastStateText,IsVisible=false};
			Button cancelButton = new Button () { WidthRequest=85,Text = DialogCancelButtonText};cancelButton.Clicked+=async(s,e)=>{await Navigation.PopPopupAsync();};
			Button sendButton = new Button () { WidthRequest=85 };
			
			sendButton.Clicked+=async(s,e)=>{
			 
				// A failed send shows the buttons again, with the error.
				try{
					IsPost=true;
					Postman pm=new Postman(){server=si};
					Response r=await pm.sendPackage(DeleteRequest);
					// Success needs a non-null response, Result 0 and at least one affected row.
					// Anything else, such as zero rows, closes the popup and then shows the error
					// alert.
					if(r!=null&&r.Result==0&&r.AffectedRows>0)
					{	
						IsPost=false;
						// The local collection changes only after the server confirms, and before
						// Refresh so the page redraws without the item.
						SpecificForProject.deleteItem(items,listView.SelectedItem,itemType);
						lp.Refresh();
						await Navigation.PopPopupAsync();
					}
					else
					{
						IsPost=false;
						await Navigation.PopPopupAsync();
						Methods.popUpAlertInformation(this,Language.Res.Error);
					}
				}
				catch
				{
					IsPost=false;
					Methods.popUpAlertInformation(this,Language.Res.Error);
				}
						
						};
			sendButton.Text = DialogSendButtonText;
			
			Grid buttonsGrid = new Grid(){BindingContext=this};
			// BindingContext is this page, so the path resolves to its IsPost, and the buttons
			// grid is hidden while IsPost is true.
			buttonsGrid.SetBinding(IsVisibleProperty, "IsPost", BindingMode.OneWay, new ConverterBoolReverse());
			
			buttonsGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) });
			buttonsGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) });
			// Four auto-height rows: title, question, the hidden last-state label, then the two
			// buttons side by side.
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.Children.Add (titleLabel, 0,0);Grid.SetColumnSpan(titleLabel,2);
			buttonsGrid.Children.Add (questionLabel, 0, 1 );Grid.SetColumnSpan(questionLabel,2);
			buttonsGrid.Children.Add (LastStateLabel, 0, 2 );Grid.SetColumnSpan(LastStateLabel,2);
			buttonsGrid.Children.Add (cancelButton, 0, 3 );
			buttonsGrid.Children.Add (sendButton, 1, 3);
			
			
			mainGrid.Children.Add (buttonsGrid);
			// Added to the same cell after buttonsGrid, so the loading grid sits on top of it.
			mainGrid.Children.Add(LoadingGrid.createLoadingGrid(this,"IsPost",ActivityIndicatorText));
			mainGrid.VerticalOptions=Xamarin.Forms.LayoutOptions.Center;mainGrid.HorizontalOptions=Xamarin.Forms.LayoutOptions.Center;mainGrid.Padding=20;mainGrid.BackgroundColor=Color.White;
			this.Content=mainGrid;
			}
        
         
        
    }
}
