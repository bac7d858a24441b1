/*
 * Integer rectangle given by its edges, with width and height derived by subtraction.
 */
using System.Runtime.Versioning;
using System.Security;

namespace LordeRex.Win32ApiHelpers
{
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width
        {
            get
            {
                // Right minus Left, so edges at 10 and 110 give 100. Reversed edges give a
                // negative width.
                return Right - Left;
            }
        }

        public int Height
        {
            get
            {
                return Bottom - Top;
            }
        }
    }
}
