/*
 * Carries a single IsVisible flag about scanning, built with the parameterless TCPMessage
 * constructor.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class ScanningVisibilityStatus : TCPMessage
    {
        public bool IsVisible { get; set; }

        public ScanningVisibilityStatus(bool isVisible)
        {
            IsVisible = isVisible;
        }
    }


}
