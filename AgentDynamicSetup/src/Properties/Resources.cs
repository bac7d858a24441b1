using System.Drawing;
using System.IO;

namespace AgentDynamicSetup.Properties
{
    /// <summary>
    /// The program's art, embedded from the Resources folder (blank placeholders).
    /// </summary>
    internal class Resources
    {
        internal static Icon AgentIcon
        {
            get { return new Icon(GetStream("AgentIcon.ico")); }
        }

        internal static Bitmap GalromexLogo
        {
            get { return new Bitmap(GetStream("GalromexLogo.png")); }
        }

        private static Stream GetStream(string name)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream("AgentDynamicSetup.Resources." + name);
        }
    }
}
