/*
 * Navigation page whose bar colors follow the PageActionBarBackgroundColor and
 * PageActionBarTextColor resources. Around a content page it animates only that root: appearing
 * fades in from transparent while growing from 90% to full size over 250 ms, and disappearing
 * fades out while shrinking to 90% over 500 ms. A carousel root gets the colors but no animation.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Pages
{
    public class ValvolioNavigationPage : NavigationPage
    {
        public ValvolioNavigationPage(ContentPage contentPage) : base(contentPage)
        {
            contentPage.Appearing += ContentPage_Appearing;
            contentPage.Disappearing += ContentPage_Disappearing;
            this.SetDynamicResource(BarBackgroundColorProperty, "PageActionBarBackgroundColor");
            this.SetDynamicResource(BarTextColorProperty, "PageActionBarTextColor");
        }

        public ValvolioNavigationPage(CarouselPage carouselPage) : base(carouselPage)
        {
            this.SetDynamicResource(BarBackgroundColorProperty, "PageActionBarBackgroundColor");
            this.SetDynamicResource(BarTextColorProperty, "PageActionBarTextColor");
        }

        /// <summary>
        /// Resetting to 1 first makes the fade-out start from full view even if the appearing
        /// animation was cut short.
        /// </summary>
        void ContentPage_Disappearing(object sender, System.EventArgs e)
        {
            ((ContentPage)sender).Opacity = 1;
            ((ContentPage)sender).Scale = 1;
            ((ContentPage)sender).FadeTo(0, length: 500, easing: Easing.Linear);
            ((ContentPage)sender).ScaleTo(0.90, length: 500, easing: Easing.Linear);
        }

        /// <summary>
        /// Neither task is awaited, so the fade and the scale run side by side.
        /// </summary>
        void ContentPage_Appearing(object sender, System.EventArgs e)
        {
            ((ContentPage)sender).Opacity = 0;
            ((ContentPage)sender).Scale = 0.90;
            ((ContentPage)sender).FadeTo(1, length: 250, easing: Easing.Linear);
            ((ContentPage)sender).ScaleTo(1, length: 250, easing: Easing.Linear);
        }
    }
}
