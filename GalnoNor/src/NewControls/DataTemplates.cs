/*
 * Builds Xamarin.Forms DataTemplate objects for lists and views. There are three kinds: TextCell
 * templates whose text and detail bind to property names the caller passes in, chat-message bubble
 * cells, and announcement views bound to the whole item. The message and announcement templates
 * use factory lambdas, so every realized item gets its own freshly built controls and converter
 * instances. The message bubbles bind to fixed property names on the item: Text, SendTime, Status
 * and _Group. The methods share no state, and each call returns a new template.
 */
using GalnoNor.Views.Controls.Labels;
using PCLStorage;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings.Abstractions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using GalnoNor.Models;
using GalnoNor.Views.Converter;
using GalnoNor.Views.Pages;
using Plugin.Share.Abstractions;

namespace GalnoNor.NewControls
{
    public class DataTemplates
    {
        /// <summary>
        /// textName is a binding path resolved against each item's binding context, while textColor
        /// is a fixed value applied to every cell rather than bound.
        /// </summary>
        public static DataTemplate OnlyText (string textName, Color textColor)
        {
            var dataTemplate = new DataTemplate (typeof(TextCell));
            dataTemplate.Bindings.Add (TextCell.TextProperty, new Binding (textName));
            dataTemplate.SetValue (TextCell.TextColorProperty, textColor);
            return dataTemplate;
        }

        /// <summary>
        /// Works like OnlyText with a second line added; for example, textName "Name" and
        /// detailName "Phone" show item.Name in textColor above item.Phone in detailColor.
        /// </summary>
        public static DataTemplate TextAndDetail (string textName, Color textColor, string detailName, Color detailColor)
        {
            DataTemplate dataTemplate = new DataTemplate (typeof(TextCell));
            dataTemplate.Bindings.Add (TextCell.TextProperty, new Binding (textName));
            dataTemplate.SetValue (TextCell.TextColorProperty, textColor);

            dataTemplate.Bindings.Add (TextCell.DetailProperty, new Binding (detailName));
            dataTemplate.SetValue (TextCell.DetailColorProperty, detailColor);

            return dataTemplate;
        }

        public static DataTemplate MyMessageDataTemplate ()
        {

            // The lambda runs once per cell the list creates, so no label, image or converter is
            // shared between rows.
            return new DataTemplate(() => {
                //Создание ячеек
                var messageLabel = new MyMessageLabel();
                messageLabel.SetBinding(Label.TextProperty, "Text");

                var messageSendTimeLabel = new MyMessageDescriptionLabel();
                // The label shows the converter's output for SendTime, not the raw value.
                messageSendTimeLabel.SetBinding(Label.TextProperty, "SendTime", converter: new ServerDateTimeForChatsConverter());

                // Only on iOS is the time label centered vertically, so it lines up with the
                // 15-unit status image beside it in the horizontal row.
                if (Device.OS == TargetPlatform.iOS)
                {

                    messageSendTimeLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                    messageSendTimeLabel.VerticalTextAlignment = TextAlignment.Center;
                    
                    
                }
               


                Image messageStatus = new Image();
                messageStatus.VerticalOptions = LayoutOptions.CenterAndExpand;
                messageStatus.HeightRequest = 15;
                messageStatus.WidthRequest = 15;
                // Status is never shown as text; the converter turns it into an image source,
                // drawn at a fixed 15 by 15.
                messageStatus.SetBinding(Image.SourceProperty, "Status", converter: new MessageStatusImageSourceConverter());


                // The send time comes first and the status image follows it on the same line,
                // below the message text.
                var time = new StackLayout { Orientation = StackOrientation.Horizontal };
                time.Children.Add(messageSendTimeLabel);
                time.Children.Add(messageStatus);

                var cell1 = new StackLayout();
                cell1.Children.Add(messageLabel);
                cell1.Children.Add(time);

                if(Device.OS == TargetPlatform.iOS)
                {
                    // On iOS only, an empty label with a 10-unit bottom margin adds extra space
                    // under the bubble content; other platforms get no such spacer.
                    var blank = new Label { Text = "" };
                    blank.Margin = new Thickness(0, 0, 0, 10);
                    cell1.Children.Add(blank);
                }

                var frame1 = new Frame();

                // Thickness takes left, top, right, bottom, so the 100 on the left pushes this
                // bubble toward the right edge and leaves 10 on the right.
                frame1.Margin = new Thickness(100, 10, 10, 10);
                frame1.CornerRadius = 5;
                // The color is looked up by resource key at runtime and reapplied if that resource
                // entry is replaced, unlike a one-time assignment.
                frame1.SetDynamicResource(Frame.BackgroundColorProperty, "MyMessagePanelBackgroundColor");

                // The double 10 converts implicitly to a Thickness of 10 on all four sides, the
                // same as the explicit Thickness in the other templates.
                frame1.Padding = 10;
                frame1.Content = cell1;

                // The frame is wrapped in a ViewCell because list rows must be Cell objects, not
                // bare views.
                var result = new ViewCell { View = frame1 };

                return result;

            });
        }

        /// <summary>
        /// This has the same right-aligned bubble as MyMessageDataTemplate, but it stacks a group
        /// line between the text and the time and has no status image.
        /// </summary>
        public static DataTemplate MyMessageWithGroupDataTemplate ()
        {

            return new DataTemplate(() => {
                //Создание ячеек
                var messageLabel = new MyMessageLabel();
                messageLabel.SetBinding(Label.TextProperty, "Text");

                var messageGroupLabel = new MyMessageDescriptionLabel();
                // The label displays whatever GroupIdForGroupNameConverter returns for the item's
                // _Group value.
                messageGroupLabel.SetBinding(Label.TextProperty, "_Group", converter: new GroupIdForGroupNameConverter());


                var messageSendTimeLabel = new MyMessageDescriptionLabel();
                messageSendTimeLabel.SetBinding(Label.TextProperty, "SendTime", converter: new ServerDateTimeForChatsConverter());

                var cell1 = new StackLayout();
                cell1.Children.Add(messageLabel);
                cell1.Children.Add(messageGroupLabel);
                cell1.Children.Add(messageSendTimeLabel);

                if (Device.OS == TargetPlatform.iOS)
                {
                    var blank = new Label { Text = "" };
                    blank.Margin = new Thickness(0, 0, 0, 10);
                    cell1.Children.Add(blank);
                }

                var frame1 = new Frame();

                frame1.Margin = new Thickness(100, 10, 10, 10);
                frame1.CornerRadius = 5;
                frame1.SetDynamicResource(Frame.BackgroundColorProperty, "MyMessagePanelBackgroundColor");

                frame1.Padding = new Thickness(10, 10, 10, 10);
                frame1.Content = cell1;

                var result = new ViewCell { View = frame1 };

                return result;

            });
        }

        /// <summary>
        /// This mirrors MyMessageDataTemplate, with Its label types, the indent on the opposite
        /// side, a different background key and no status image.
        /// </summary>
        public static DataTemplate ItsMessageDataTemplate ()
        {

            return new DataTemplate(() => {
                //Создание ячеек
                var messageLabel = new ItsMessageLabel();
                messageLabel.SetBinding(Label.TextProperty, "Text");

                var messageSendTimeLabel = new ItsMessageDescriptionLabel();
                messageSendTimeLabel.SetBinding(Label.TextProperty, "SendTime", converter: new ServerDateTimeForChatsConverter());

                var cell1 = new StackLayout();
                cell1.Children.Add(messageLabel);
                cell1.Children.Add(messageSendTimeLabel);

                if (Device.OS == TargetPlatform.iOS)
                {
                    var blank = new Label { Text = "" };
                    blank.Margin = new Thickness(0, 0, 0, 10);
                    cell1.Children.Add(blank);
                }

                var frame1 = new Frame();

                // The 10 on the left and 100 on the right place this bubble toward the left edge,
                // opposite to the My templates.
                frame1.Margin = new Thickness(10, 10, 100, 10);
                frame1.CornerRadius = 5;
                frame1.SetDynamicResource(Frame.BackgroundColorProperty, "ItsMessagePanelBackgroundColor");
                frame1.Padding = 10;
                frame1.Content = cell1;

                var result = new ViewCell { View = frame1 };

                return result;

            });
        }

        #region== Для страницы группы ==
        /// <summary>
        /// The layout and margins match MyMessageDataTemplate, but the send time sits directly
        /// under the text with no status image row.
        /// </summary>
        public static DataTemplate MyMessageDataTemplateForGroupPage ()
        {

            return new DataTemplate(() => {
                //Создание ячеек
                var messageLabel = new MyMessageLabel();
                messageLabel.SetBinding(Label.TextProperty, "Text");

                var messageSendTimeLabel = new MyMessageDescriptionLabel();
                messageSendTimeLabel.SetBinding(Label.TextProperty, "SendTime", converter: new ServerDateTimeForChatsConverter());


                var cell1 = new StackLayout();
                cell1.Children.Add(messageLabel);
                cell1.Children.Add(messageSendTimeLabel);

                if (Device.OS == TargetPlatform.iOS)
                {
                    var blank = new Label { Text = "" };
                    blank.Margin = new Thickness(0, 0, 0, 10);
                    cell1.Children.Add(blank);
                }

                var frame1 = new Frame();

                frame1.Margin = new Thickness(100, 10, 10, 10);
                frame1.CornerRadius = 5;
               
             
                frame1.SetDynamicResource(Frame.BackgroundColorProperty, "MyMessagePanelBackgroundColor");

                frame1.Padding = 10;
                frame1.Content = cell1;

                var result = new ViewCell { View = frame1 };

                return result;

            });
        }
        #endregion

        #region Announcement Page templates
        /// <summary>
        /// The template returns a View rather than a Cell, so it suits containers that take views
        /// instead of ListView rows.
        /// </summary>
        public static DataTemplate AnnouncementDetailImageTemplate ()
        {
            return new DataTemplate(() => {
                var result = new AnnouncementDetail();
                // The path "." binds the item itself, so CurrentAnnouncement receives the whole
                // announcement object rather than one of its properties.
                result.SetBinding(AnnouncementDetail.CurrentAnnouncementProperty, ".");

                return result;
            });
        }

        /// <summary>
        /// This follows the same pattern with AnnouncementDetailVideo, which also receives the
        /// whole item through ".".
        /// </summary>
        public static DataTemplate AnnouncementDetailVideoTemplate ()
        {
            return new DataTemplate(() => {
                var video = new AnnouncementDetailVideo();
                video.SetBinding(AnnouncementDetailVideo.CurrentAnnouncementProperty, ".");
                return video;
            });
        }

        /// <summary>
        /// This is the third variant, with AnnouncementDetailVideoHTML; each variant exposes its
        /// own CurrentAnnouncementProperty for the binding.
        /// </summary>
        public static DataTemplate AnnouncementDetailVideoHTMLTemplate ()
        {
            return new DataTemplate(() => {
                var result = new AnnouncementDetailVideoHTML();
                result.SetBinding(AnnouncementDetailVideoHTML.CurrentAnnouncementProperty, ".");

                return result;
            });
        }
        #endregion
    }
}
