/*
 * Popup that collects one line of text and inserts it as a new row on a server. The send handler
 * writes the trimmed entry text into InsertRequest's "Bindings" dictionary under columnName and
 * posts the request through a Postman. On success it reloads the ListPage from the start. IsPost
 * switches between the buttons grid and the loading grid, as in the delete dialog.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using System.ComponentModel;
using GalnoNor.Language;

namespace GalnoNor.NewControls
{
    public class SimpleInsertDialog : PopupPage
    {
        public bool IsSuccess{get;set;}
        public Request InsertRequest {get;set;}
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
		public static readonly BindableProperty IsPostProperty =
					BindableProperty.Create(
						"IsPost",
						typeof(bool),
						typeof(SimpleInsertDialog),
						false,
						BindingMode.TwoWay);
        
        /// <summary>
        /// columnName is the key in the request's bindings that receives the entered text.
        /// insertRequest is kept and changed on every send.
        /// </summary>
        public SimpleInsertDialog(ListPage lp,ServerInfo si,Request insertRequest,string columnName,DialogTexts DialogTexts,object items,Type itemType)
        {
			DialogTitleText=DialogTexts.DialogTitleText;
			DialogInsertLastStateText=DialogTexts.DialogInsertLastStateText;
			DialogQuestionText=DialogTexts.DialogQuestionText;
			DialogCancelButtonText=DialogTexts.DialogCancelButtonText;
			DialogSendButtonText=DialogTexts.DialogSendButtonText;
			ActivityIndicatorText=DialogTexts.ActivityIndicatorText;
			InsertRequest=insertRequest;
			
			Grid mainGrid = new Grid(){Margin=3};
			Label titleLabel = new Label () { Text = DialogTitleText,FontAttributes=FontAttributes.Bold};
			Entry textBox1 = new Entry () {WidthRequest=170};
			Label LastStateLabel = new Label () { Text = DialogInsertLastStateText,IsVisible=false};
			Button cancelButton = new Button () { WidthRequest=85,Text = DialogCancelButtonText};cancelButton.Clicked+=async(s,e)=>{await Navigation.PopPopupAsync();};
			Button sendButton = new Button () { WidthRequest=85 };
			
			
					
					
					
					
					
					
					
					
					sendButton.Clicked+=async(s,e)=>{
			 
				try{
					
					// Blank or whitespace-only input returns before IsPost is set, so nothing is
					// sent and the popup stays as it is.
					if(textBox1.Text.Trim().Length==0)
						return;
						
					
					IsPost=true;
					Postman pm=new Postman(){server=si};
					
					((Dictionary<string,object>)InsertRequest.Container["Bindings"])[columnName]=textBox1.Text.Trim();
					// Container["Bindings"] must hold a Dictionary<string,object>. The value
					// written above replaces any earlier one for columnName, so a second send
					// carries the latest text.
					Response r=await pm.sendPackage(InsertRequest);
					

					if(r!=null&&r.Result==0&&r.AffectedRows>0)
					{	
						
						IsPost=false;
						// The list is emptied and loaded again from the start rather than updated
						// locally, so the new row shows as the server returns it.
						lp.ItemsClear();
						lp.firstLoadItems();
						await Navigation.PopPopupAsync();
						}
					else
					{
						// Zero affected rows or a nonzero Result closes the popup before the alert
						// is shown.
						IsPost=false;
						await Navigation.PopPopupAsync();
						Methods.popUpAlertInformation(this,GalnoNor.Language.Res.Error);
					}
				}
				catch
				{
					// A failure once the request has started shows the buttons again, with the error.
					if(IsPost)
						Methods.popUpAlertInformation(this,GalnoNor.Language.Res.Error);
					// Reset only after the check above, which relies on IsPost still showing
					// whether the request had begun.
					IsPost=false;
				}
						
						
						};
			sendButton.Text = DialogSendButtonText;
			
			Grid buttonsGrid = new Grid(){BindingContext=this};
			// BindingContext is this page, so the path resolves to its IsPost, and the buttons
			// grid is hidden while IsPost is true.
			buttonsGrid.SetBinding(IsVisibleProperty, "IsPost", BindingMode.OneWay, new ConverterBoolReverse());
			
			buttonsGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) });
			buttonsGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.RowDefinitions.Add (new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto) });
			buttonsGrid.Children.Add (titleLabel, 0,0);Grid.SetColumnSpan(titleLabel,2);
			// The entry spans both columns, in the row where the delete dialog puts its question.
			buttonsGrid.Children.Add (textBox1, 0, 1 );Grid.SetColumnSpan(textBox1,2);
			buttonsGrid.Children.Add (LastStateLabel, 0, 2 );Grid.SetColumnSpan(LastStateLabel,2);
			buttonsGrid.Children.Add (cancelButton, 0, 3 );
			buttonsGrid.Children.Add (sendButton, 1, 3);
			
			
			mainGrid.Children.Add (buttonsGrid);
			// The loading grid goes in the same cell, above buttonsGrid, driven by the same IsPost
			// path.
			mainGrid.Children.Add(LoadingGrid.createLoadingGrid(this,"IsPost",ActivityIndicatorText));
			mainGrid.VerticalOptions=Xamarin.Forms.LayoutOptions.Center;mainGrid.HorizontalOptions=Xamarin.Forms.LayoutOptions.Center;mainGrid.Padding=20;mainGrid.BackgroundColor=Color.White;
			this.Content=mainGrid;
        }
        
         
        
    }
}
