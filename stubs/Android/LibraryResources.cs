// Stand-in for the Android resource classes of the libraries the app's Resource.UpdateIdValues renumbers (PCLStorage, RoxVideo, SQLite.Net's Android platform, Xamarin.Forms.Platform.Android): each holds the ids it is given.
using System.Dynamic;

namespace PCLStorage
{
    /// <summary>
    /// Each resource group is an ExpandoObject that accepts any id assigned to it, unlike generated
    /// Resource classes, whose nested classes declare fixed int fields.
    /// </summary>
    public class Resource
    {
        public static dynamic String = new ExpandoObject();
    }
}

namespace RoxVideo
{
    public class Resource
    {
        public static dynamic Animation = new ExpandoObject();
        public static dynamic Attribute = new ExpandoObject();
        public static dynamic Boolean = new ExpandoObject();
        public static dynamic Color = new ExpandoObject();
        public static dynamic Dimension = new ExpandoObject();
        public static dynamic Drawable = new ExpandoObject();
        public static dynamic Id = new ExpandoObject();
        public static dynamic Integer = new ExpandoObject();
        public static dynamic Interpolator = new ExpandoObject();
        public static dynamic Layout = new ExpandoObject();
        public static dynamic String = new ExpandoObject();
        public static dynamic Style = new ExpandoObject();
        public static dynamic Styleable = new ExpandoObject();
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class Resource
    {
        public static dynamic String = new ExpandoObject();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class Resource
    {
        public class Attribute
        {
            public static int actionBarSize;
        }
    }
}
