// Stand-in for Rox.Xamarin.Video.Portable: a video view that holds its source and playing state (it plays nothing).
using Xamarin.Forms;

namespace Rox.Xamarin.Video.Portable
{
    public class VideoView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoView), null, propertyChanged: autoStart);

        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoView), false, propertyChanged: autoStart);

        static readonly BindablePropertyKey IsPlayingPropertyKey = BindableProperty.CreateReadOnly(nameof(IsPlaying), typeof(bool), typeof(VideoView), false);

        public static readonly BindableProperty IsPlayingProperty = IsPlayingPropertyKey.BindableProperty;

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            private set { SetValue(IsPlayingPropertyKey, value); }
        }

        public void Start()
        {
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        static void autoStart(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (VideoView)bindable;
            if (view.AutoPlay && !string.IsNullOrEmpty(view.Source))
                view.Start();
        }
    }
}
