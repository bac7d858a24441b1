using System.ComponentModel;

namespace UserControls.Utility
{
    /// <summary>
    /// Radius of each corner of a rounded shape, in pixels. Setting All sets the four corners.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CornerRadius
    {
        private int all;

        public int All
        {
            get { return all; }
            set { all = value; TopLeft = TopRight = BottomLeft = BottomRight = value; }
        }

        public int TopLeft { get; set; }
        public int TopRight { get; set; }
        public int BottomLeft { get; set; }
        public int BottomRight { get; set; }

        public override string ToString()
        {
            return TopLeft + ", " + TopRight + ", " + BottomRight + ", " + BottomLeft;
        }
    }
}
