/*
 * Builds an overlay grid that is visible, and whose activity indicator runs, whenever a named bool
 * property on the given object is true. Both bindings resolve bindingPropertyName against _this;
 * ListPage passes itself with IsBusy. The indicator is followed by a label with the given text,
 * centered in the grid. If any step throws, the grid built so far is still returned.
 */
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    public static class LoadingGrid
    {
        public static BaseGrid createLoadingGrid(object _this, string bindingPropertyName, string ActivityIndicatorText)
        {
            BaseGrid loadingGrid = new BaseGrid();
            try
            {
                loadingGrid.BindingContext = _this;
                loadingGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(bindingPropertyName));
                BaseLabel baseLabel =
                    new BaseLabel()
                    {
                        Text = ActivityIndicatorText,
                    };
                // A dynamic resource, so the label's color follows later changes to the TextColor
                // resource.
                baseLabel.SetDynamicResource(Label.TextColorProperty, "TextColor");
                BaseActivityIndicator baseActivityIndicator = new BaseActivityIndicator();
                baseActivityIndicator.BindingContext = _this;
                baseActivityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(bindingPropertyName));
                BaseStackLayout baseStackLayout =
					new BaseStackLayout()
				    {
				        HorizontalOptions = LayoutOptions.CenterAndExpand,
				        VerticalOptions = LayoutOptions.CenterAndExpand
					};
                baseStackLayout.Children.Add(baseActivityIndicator);
                baseStackLayout.Children.Add(baseLabel);
                loadingGrid.Children.Add(baseStackLayout);
            }
            catch
            {
            }
            return loadingGrid;
        }
    }
}
