/*
 * Stacks a list view over an activity indicator in a one-column grid. The list takes the remaining
 * height, and the indicator gets a row of ai.RowHeight.
 */
using Xamarin.Forms;
using Xamarin;

namespace GalnoNor.NewControls
{
    public class SimpleListViewAndActivityIndicator:BaseGrid
    {
        public BaseActivityIndicator ai;
        public BaseListView listView;
        public SimpleListViewAndActivityIndicator()
        {
			listView=new BaseListView();
			ai=new BaseActivityIndicator();
			// The indicator runs while IsPost on the list view is true.
			ai.BindingContext=listView;
			ai.SetBinding(ActivityIndicator.IsRunningProperty, "IsPost", BindingMode.OneWay);
			
			ColumnDefinition cd1=new ColumnDefinition(){Width=new GridLength(1,GridUnitType.Star)};
			ColumnDefinitions.Add(cd1);
			
			RowDefinition rd1=new RowDefinition(){Height=new GridLength(1,GridUnitType.Star)};
			RowDefinition rd2=new RowDefinition(){Height=ai.RowHeight};
			RowDefinitions.Add(rd1);RowDefinitions.Add(rd2);
			
			Children.Add(listView,0,0);
			Children.Add(ai,0,1);
        }
    }
}
