using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// The loading overlay as a control: a spinner and a text in the middle, shown and spinning
    /// while ParentContentPage is busy. It stays hidden until ParentContentPage is set, so an
    /// overlay nobody wires up never covers the page.
    /// </summary>
    public class LoadingGridControl : BaseGrid
    {
        public BaseActivityIndicator ai;
        public BaseLabel label;
        private ContentPage parentContentPage;

        public ContentPage ParentContentPage
        {
            get { return parentContentPage; }
            set
            {
                parentContentPage = value;
                // The page is the binding source, whatever BindingContext the overlay inherits.
                SetBinding(IsVisibleProperty, new Binding("IsBusy", source: value));
                ai.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy", source: value));
            }
        }

        public string ActivityIndicatorText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public LoadingGridControl()
        {
            IsVisible = false;
            ai = new BaseActivityIndicator();
            label = new BaseLabel();
            label.SetDynamicResource(Label.TextColorProperty, "TextColor");
            BaseStackLayout baseStackLayout =
                new BaseStackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
            baseStackLayout.Children.Add(ai);
            baseStackLayout.Children.Add(label);
            Children.Add(baseStackLayout);
        }
    }
}
