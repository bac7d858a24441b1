using System.Drawing;
using System.Globalization;
using System.Resources;

namespace UserControls.Properties
{
    /// <summary>
    /// The library's pictures (Resources.resx), by name.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("UserControls.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static Icon form_icon
        {
            get { return (Icon)ResourceManager.GetObject("form_icon", resourceCulture); }
        }

        public static Bitmap ide_btn_small_clk
        {
            get { return (Bitmap)ResourceManager.GetObject("ide_btn_small_clk", resourceCulture); }
        }

        public static Bitmap ide_btn_small_nor
        {
            get { return (Bitmap)ResourceManager.GetObject("ide_btn_small_nor", resourceCulture); }
        }

        public static Bitmap ide_main_dragresize
        {
            get { return (Bitmap)ResourceManager.GetObject("ide_main_dragresize", resourceCulture); }
        }

        public static Bitmap pic_Close_Image
        {
            get { return (Bitmap)ResourceManager.GetObject("pic_Close_Image", resourceCulture); }
        }

        public static Bitmap popup_screen_logo1
        {
            get { return (Bitmap)ResourceManager.GetObject("popup_screen_logo1", resourceCulture); }
        }
    }
}
