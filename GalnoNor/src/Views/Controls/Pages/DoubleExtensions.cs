/*
 * Clamps a double to [min, max]: 5.0.Clamp(0, 3) is 3; when min exceeds max, max always wins.
 */
using System;
using System.Linq;

namespace GalnoNor.Views.Controls.Pages
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
