using System.Drawing;
using System.Globalization;
using System.Resources;

namespace AdvanceBackup.Properties
{
    /// <summary>
    /// The SQL Server screen's pictures (Resources.resx), by name.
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
                    resourceMan = new ResourceManager("AdvanceBackup.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static Bitmap pause_btn
        {
            get { return (Bitmap)ResourceManager.GetObject("pause_btn", resourceCulture); }
        }

        public static Bitmap play_btn
        {
            get { return (Bitmap)ResourceManager.GetObject("play_btn", resourceCulture); }
        }
    }
}
