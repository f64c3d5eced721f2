/*
 * Stacks a SimpleListViewAndActivityIndicator and a LoadingGridControl in one grid cell, the
 * loading control added second so it lies on top. It also offers helpers that act on the inner
 * list view. RemoveItem and CountItems pass that list view's ItemsSource and ItemType to
 * SpecificForProject, so both depend on those being set.
 */
using Xamarin.Forms;
namespace GalnoNor.NewControls
{
    public class ListViewAndActivityIndicator : BaseGrid
    {
        public SimpleListViewAndActivityIndicator simpleListViewAndActivityIndicator;
        public LoadingGridControl loading;
        public ListViewAndActivityIndicator()
        {
            try
            {
                simpleListViewAndActivityIndicator = new SimpleListViewAndActivityIndicator();
                loading = new LoadingGridControl();
                Children.Add(simpleListViewAndActivityIndicator);
                Children.Add(loading);
            }
            catch
            {
            }
        }
        public void RemoveItem(object o)
        {
            try
            {
                SpecificForProject.deleteItem(simpleListViewAndActivityIndicator.listView.ItemsSource, o, simpleListViewAndActivityIndicator.listView.ItemType);
            }
            catch
            {
            }

        }
        /// <summary>
        /// Unlike the other members, this has no try block, so an exception from the helper reaches
        /// the caller.
        /// </summary>
        public int CountItems()
        {
            return SpecificForProject.countObservableCollection(this.simpleListViewAndActivityIndicator.listView.ItemsSource, this.simpleListViewAndActivityIndicator.listView.ItemType);
        }

        public void ListViewHeader(Label label)
        {
            try
            {
                this.simpleListViewAndActivityIndicator.listView.Header = label;
            }
            catch
            {

            }
        }
    }
}
