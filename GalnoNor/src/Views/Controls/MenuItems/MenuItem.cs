/*
 * Builds a tappable side-menu entry as a Frame whose content depends on MenuType: an icon, label
 * and count badge for Category and SubCategory, or a label between two separator lines for
 * LineTextLine. The three-argument constructor lays out the visuals. Each other constructor runs
 * it first, then attaches a tap gesture whose Command either runs a given action or opens a page.
 * Page-opening commands create the page by reflection, show it as the master-detail detail or push
 * it, and then close the menu. Execute runs that same command without a tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalnoNor.Views.Controls.AbsoluteLayouts;
using GalnoNor.Views.Controls.Shapes;
using GalnoNor.Views.Controls.Labels;
using GalnoNor.Views.Controls.Pages;

namespace GalnoNor.Views.Controls.MenuItems
{
	public class MenuItem : Frame
	{
        /// <summary>
        /// label is created for every menu type, but badge and categoryImage exist only for
        /// Category and SubCategory, so the Badge properties below must not be used on a
        /// LineTextLine item.
        /// </summary>
        private MenuItemLabel label;
        private Badge badge;
        private Image categoryImage;

        private TapGestureRecognizer tgr;
        private Command command;

        /// <summary>
        /// The stored count is copied into BadgeText once in the constructor, so setting it later
        /// does not change what the badge shows.
        /// </summary>
        public int BadgeNumber { get; set; }
        public string BadgeText { get { return badge.Text; } set { badge.Text = value; } }
        public bool BadgeIsVisible { get { return badge.IsVisible; } set { badge.IsVisible = value; } }


        /// <summary>
        /// Default, DropDown and Title share the values of Category, SubCategory and LineTextLine,
        /// so a case for one also matches its alias.
        /// </summary>
        public enum MenuType : byte {  Category, SubCategory, LineTextLine, Default = Category, DropDown = SubCategory, Title = LineTextLine  }
        private MenuType menuType;

        /// <summary>
        /// Modal and Popup both equal PushModal, so either one opens the page with PushModalAsync.
        /// </summary>
        public enum PageOpeningType : byte { Push, PushModal, NavigationPage, Modal = PushModal, Popup = PushModal  }


        /// <summary>
        /// Content is assigned only after the whole layout is built, so an exception in any step is
        /// swallowed and leaves the frame with no content.
        /// </summary>
        public MenuItem(string text, MenuType menuType, int badgeNumber = 0)
		{
            try { 
                View itemLayout = null;

                SetDynamicResource(BackgroundColorProperty, "MasterPageMenuItemBackgroundColor");

                switch (menuType)
                {
                    case MenuType.Category:
                    case MenuType.SubCategory:
                        CornerRadius = 5;
                        Padding = 5;
                        Margin = 0;
                        this.menuType = menuType;
                        categoryImage = new Image();
                        categoryImage.Margin = new Thickness(5, 0, 0, 0);

                        switch (menuType)
                        {
                            case MenuType.Category:
                                categoryImage.Source = "categoryimageicon.png";
                                break;
                            case MenuType.SubCategory:
                                categoryImage.Source = "subcategoryimageicon.png";
                                // Sub-categories get a 15-unit left margin, while categories keep
                                // a margin of 0.
                                Margin = new Thickness(15, 0, 0, 0);
                            break;
                        }

                        label = new MenuItemLabel(text);
                        label.Margin = new Thickness(3, 0, 0, 0);

                        label.VerticalOptions = LayoutOptions.CenterAndExpand;

                        badge = new Badge(25, Device.GetNamedSize(NamedSize.Medium, typeof(Label))-2);
                        BadgeNumber = badgeNumber;
                        BadgeText = BadgeNumber.ToString();
                        // A zero count hides the badge: badgeNumber 3 shows "3", while the default
                        // 0 shows nothing.
                        if (BadgeNumber == 0)
                        {
                            BadgeIsVisible = false;
                        }

                        itemLayout = new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { categoryImage, label, badge}
                        };

                    break;
                    case MenuType.LineTextLine:
                        // Uses the three columns from setupGrid: the left line goes in column 0
                        // (50 wide), the label in column 1 (sized to its text), and the right line
                        // in column 2 (the rest of the width).
                        itemLayout = new Grid();
                        setupGrid(itemLayout);
                        var leftLine = new ValvolioLine();
                        leftLine.HeightRequest = 2;
                        leftLine.VerticalOptions = LayoutOptions.Center;
                        Grid.SetColumn(leftLine, 0);
                        Grid.SetRow(leftLine, 0);

                        label = new MenuItemLabel(text);
                        label.Text = text;
                        label.VerticalOptions = LayoutOptions.Center;
                        Grid.SetColumn(label, 1);
                        Grid.SetRow(label, 0);

                        var rightline = new ValvolioLine();
                        rightline.HeightRequest = 2;
                        rightline.VerticalOptions = LayoutOptions.Center;
                        Grid.SetColumn(rightline, 2);
                        Grid.SetRow(rightline, 0);

                    (itemLayout as Grid).Children.Add(leftLine);
                        (itemLayout as Grid).Children.Add(label);
                        (itemLayout as Grid).Children.Add(rightline);


                        Margin = 0;
                        Padding = 0;
                    break;
                }


                Content = itemLayout;
            }catch
            {

            }

        }

        /// <summary>
        /// Runs the layout constructor first, then wraps the action in a Command fired by taps or
        /// by Execute.
        /// </summary>
        public MenuItem(string text, Action action, MenuType menuType = MenuType.Category, int badgeNumber=0) : this(text, menuType, badgeNumber)
        {
            try { 
                tgr = new TapGestureRecognizer();
                command = new Command(action);
                tgr.Command = command;
                GestureRecognizers.Add(tgr);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Each tap creates a fresh page through contentPageType's parameterless constructor, makes
        /// it the detail of App.valvolioMDPage inside a ValvolioNavigationPage, and hides the menu.
        /// A type that is not a ContentPage or lacks such a constructor throws inside the try, so
        /// the tap does nothing.
        /// </summary>
        public MenuItem(string text, Type contentPageType, MenuType menuType = MenuType.Category, int badgeNumber = 0) : this(text,  menuType, badgeNumber)
        {
            tgr = new TapGestureRecognizer();
            command = new Command((t) =>
            {
                try { 
                    var page = (ContentPage)Activator.CreateInstance(contentPageType);

                    App.valvolioMDPage.Detail = new ValvolioNavigationPage(page);
                    App.valvolioMDPage.IsPresented = false;
                }
                catch
                {

                }
            });
            tgr.Command = command;
            GestureRecognizers.Add(tgr);
        }

        /// <summary>
        /// The page constructor receives exactly objects[0] to objects[3]; extra elements are
        /// ignored, and an array shorter than four throws inside the try, so nothing opens.
        /// PageOpeningType chooses between pushing on this item's Navigation, replacing the
        /// master-detail detail, or pushing modally, and the menu is hidden in all three cases.
        /// </summary>
        public MenuItem(string text, Type contentPageType, Object[] objects, MenuType menuType = MenuType.Category, PageOpeningType pageOpeningType = PageOpeningType.NavigationPage, int badgeNumber = 0) : this(text,  menuType, badgeNumber)
        {
            tgr = new TapGestureRecognizer();
            command = new Command((t) =>
            {
                try { 
                    var page = (ContentPage)Activator.CreateInstance(contentPageType, new Object[] { objects[0], objects[1], objects[2], objects[3]});
                    switch (pageOpeningType)
                    {
                        // The push calls are not awaited, so the menu is hidden without waiting
                        // for the push to complete.
                        case PageOpeningType.Push: Navigation.PushAsync(page); break;
                        case PageOpeningType.NavigationPage: App.valvolioMDPage.Detail = new ValvolioNavigationPage(page); break;
                        case PageOpeningType.PushModal: Navigation.PushModalAsync(page); break;
                    }
                    App.valvolioMDPage.IsPresented = false;
                }
                catch
                {

                }
                
            });
            tgr.Command = command;
            GestureRecognizers.Add(tgr);
        }

        /// <summary>
        /// command is set only by the action and page-type constructors, so an item built with the
        /// three-argument constructor has no command to run.
        /// </summary>
        public void Execute()
        {
            command.Execute(null);
        }



        /// <summary>
        /// Splits the trimmed text into a red first letter and a black remainder, so " Home " gives
        /// red "H" and black "ome". Text of two characters or fewer stays one uncolored span, and
        /// null gives one empty span.
        /// </summary>
        private FormattedString getFirstLetterTextColorfulForFormattedString(string Text)
        {
            var formattedstring = new FormattedString();
            try
            {
                if (Text == null)
                {
                    formattedstring.Spans.Add(new Span { Text = "" });

                }
                else if (Text != null)
                {
                    Text = Text.Trim();
                    if (Text.Length > 2)
                    {
                        formattedstring.Spans.Add(new Span { Text = Text.Substring(0, 1), ForegroundColor = Color.Red });
                        formattedstring.Spans.Add(new Span { Text = Text.Substring(1), ForegroundColor = Color.Black });
                    }
                    else
                    {
                        formattedstring.Spans.Add(new Span { Text =  Text  });
                    }
                }
            }
            catch
            {

            }
            return formattedstring;
        }

        /// <summary>
        /// Replaces the given label's FormattedText with the colored first-letter version of Text.
        /// </summary>
        private void setFirstLetterTextColorfulLabel(ref Label label, string Text)
        {
            label.FormattedText = getFirstLetterTextColorfulForFormattedString(Text);

        }

        /// <summary>
        /// Expects a Grid passed as a View and adds columns of 50, Auto and Star plus one row 30
        /// high, matching the positions the LineTextLine layout assigns.
        /// </summary>
        private void setupGrid(View grid) {
            var column1 = new ColumnDefinition { Width = 50 };
            var column2 = new ColumnDefinition { Width = GridLength.Auto };
            var column3 = new ColumnDefinition { Width = GridLength.Star };
            var row = new RowDefinition { Height = 30 };

            (grid as Grid).ColumnDefinitions.Add(column1);
            (grid as Grid).ColumnDefinitions.Add(column2);
            (grid as Grid).ColumnDefinitions.Add(column3);

            (grid as Grid).RowDefinitions.Add(row);
        }
    }


}
