using System.Drawing;

namespace GarviNix.AppResource
{
    /// <summary>
    /// The colours the product's windows share.
    /// </summary>
    public static class AppColors
    {
        /// <summary>
        /// Background of the windows and panels (the designers' 251, 253, 254).
        /// </summary>
        public static readonly Color APP_BACKGRND = Color.FromArgb(251, 253, 254);
    }
}
