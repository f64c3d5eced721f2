/*
 * Grid subclass with an empty constructor and no members of its own.
 */
using Plugin.Share.Abstractions;
using Plugin.Share;
using Xamarin.Forms;
using GalnoNor.Models;
using GalnoNor.Core;
using GalnoNor.Services;


namespace GalnoNor.NewControls
{
    public class BaseGrid : Grid
    {
        public BaseGrid()
        {
        }
    }
}
