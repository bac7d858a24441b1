/*
 * Marks which of a rectangle's four corners are flagged and turns those flags into WPF corner
 * radii. IsCornerCtrlCorner holds the four flags. Its TypeConverter lets XAML set it from four
 * comma-separated booleans in top-left, top-right, bottom-right, bottom-left order, which
 * ConvertFrom parses and ConvertTo and ToString write back in that same order.
 * IsCornerCtrlCornerToRadiusConverter is a one-way binding converter that reads two radii packed
 * into its parameter. It gives flagged corners the inner radius and all other corners the outer
 * one.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;

namespace BriveDor.Views.CustomControls.TimerControl
{
    /// <summary>
    /// The binding parameter packs two radii into one integer: the outer radius in the bits above
    /// the low byte and the inner radius in the low byte.
    /// </summary>
    [ValueConversion(typeof(IsCornerCtrlCorner), typeof(CornerRadius))]
    public class IsCornerCtrlCornerToRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentNullException();

            if (!(value is IsCornerCtrlCorner))
                throw new ArgumentException();

            // The parameter is read first as a decimal integer and, failing that, as hexadecimal
            // after a 0x or 0X prefix, so "2564" and "0x0A04" give the same value.
            string str = (string)parameter;

            if (!Int32.TryParse(str, out int iValue))
            {
                if (str[0] != '0' || (str[1] != 'x' && str[1] != 'X') ||
                    !Int32.TryParse(str.Substring(2), NumberStyles.HexNumber, null, out iValue))
                    throw new ArgumentException();
            }

            // Example: 0x0A04 gives iOuter 10 and iInner 4, so each corner whose flag is true gets
            // radius 4 and every other corner gets 10.
            int iOuter = iValue >> 8;
            int iInner = iValue & 0xFF;

            IsCornerCtrlCorner ccc = (IsCornerCtrlCorner)value;

            // CornerRadius takes its values in top-left, top-right, bottom-right, bottom-left
            // order, which is the order the flags are read here.
            return new CornerRadius(
                ccc.TopLeft == true ? iInner : iOuter,
                ccc.TopRight == true ? iInner : iOuter,
                ccc.BottomRight == true ? iInner : iOuter,
                ccc.BottomLeft == true ? iInner : iOuter);
        }
        /// <summary>
        /// Only source-to-target binding works, because any write back through this converter
        /// throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Not Implemented.");
        }
    }

    /// <summary>
    /// Lets the struct be written as a string of four comma-separated booleans, for example in a
    /// XAML attribute.
    /// </summary>
    public class IsCornerCtrlCornerConverter : TypeConverter
    {
        public IsCornerCtrlCornerConverter()
        {
        }

        /// <summary>
        /// Only strings are accepted, and the base class is not consulted, so every other source
        /// type is refused.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext typeDescriptorContext, Type sourceType)
        {
            return sourceType == Type.GetType("System.String");
        }
        public override bool CanConvertTo(ITypeDescriptorContext typeDescriptorContext, Type destinationType)
        {
            return destinationType == Type.GetType("System.String");
        }
        public override object ConvertFrom(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, object source)
        {
            // Check whether the source value is null and throw exception if true
            if (source == null)
                throw new ArgumentNullException();

            // Parse the four-value string and throw exception if not parseable
            string[] astr = ((string)source).Split(',');

            // Exactly four parts are required, so "True,False" or a fifth value throws instead of
            // filling in defaults.
            if (astr.Count() != 4)
                throw new ArgumentException();

            bool[] a = new bool[4];

            // Each part must parse with Boolean.TryParse, which accepts True or False in any
            // letter case; a value such as 1 or yes throws.
            for (int i = 0; i < astr.Count(); i++)
                if (!Boolean.TryParse(astr[i], out a[i]))
                    throw new ArgumentException();

            // The parts map by position to top-left, top-right, bottom-right and bottom-left, the
            // same order ConvertTo writes, so a converted value reads back unchanged.
            return new IsCornerCtrlCorner(a[0], a[1], a[2], a[3]);
        }
        public override object ConvertTo(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, object value, Type destinationType)
        {
            // Check whether the value is null and throw exception if true
            if (value == null)
                throw new ArgumentNullException();

            // Check whether the value is an IsCornerCtrlCorner and throw exception if false
            if (!(value is IsCornerCtrlCorner))
                throw new ArgumentException();

            // Convert the IsCornerCtrlCorner to the four-value string
            IsCornerCtrlCorner ccc = (IsCornerCtrlCorner)value;

            return ccc.TopLeft.ToString() + "," + ccc.TopRight.ToString() + "," + ccc.BottomRight.ToString() + "," + ccc.BottomLeft.ToString();
        }
    }

    /// <summary>
    /// This attribute ties the struct to IsCornerCtrlCornerConverter, which is what lets an
    /// attribute string such as "True,False,False,True" set a property of this type.
    /// </summary>
    [TypeConverter(typeof(IsCornerCtrlCornerConverter))]
    public struct IsCornerCtrlCorner : IEquatable<IsCornerCtrlCorner>
    {
        //Constructors
        public IsCornerCtrlCorner(bool uniformCtrlCorner)
        {
            // Sets all four corners to the same flag; a default struct value has every flag false.
            this.rotateTopLeft = this.rotateTopRight = this.rotateBottomRight = this.rotateBottomLeft = uniformCtrlCorner;
        }
        public IsCornerCtrlCorner(bool topLeft, bool topRight, bool bottomRight, bool bottomLeft)
        {
            this.rotateTopLeft = topLeft;
            this.rotateTopRight = topRight;
            this.rotateBottomRight = bottomRight;
            this.rotateBottomLeft = bottomLeft;
        }

        //Public instance properties
        bool rotateBottomLeft;
        public bool BottomLeft { set { rotateBottomLeft = value; } get { return rotateBottomLeft; } }

        bool rotateTopLeft;
        public bool TopLeft { set { rotateTopLeft = value; } get { return rotateTopLeft; } }

        bool rotateBottomRight;
        public bool BottomRight { set { rotateBottomRight = value; } get { return rotateBottomRight; } }

        bool rotateTopRight;
        public bool TopRight { set { rotateTopRight = value; } get { return rotateTopRight; } }

        //Equality and inequality operators
        public static bool operator !=(IsCornerCtrlCorner ccc1, IsCornerCtrlCorner ccc2)
        {
            // The result is true when any single corner flag differs. It is the exact negation of
            // ==, and both Equals overloads defer to ==.
            return ccc1.rotateTopLeft != ccc2.rotateTopLeft ||
                ccc1.rotateTopRight != ccc2.rotateTopRight ||
                ccc1.rotateBottomRight != ccc2.rotateBottomRight ||
                ccc1.rotateBottomLeft != ccc2.rotateBottomLeft;
        }
        public static bool operator ==(IsCornerCtrlCorner ccc1, IsCornerCtrlCorner ccc2)
        {
            return ccc1.rotateTopLeft == ccc2.rotateTopLeft &&
                ccc1.rotateTopRight == ccc2.rotateTopRight &&
                ccc1.rotateBottomRight == ccc2.rotateBottomRight &&
                ccc1.rotateBottomLeft == ccc2.rotateBottomLeft;
        }
        public bool Equals(IsCornerCtrlCorner cornerCtrlCorner)
        {
            return this == cornerCtrlCorner;
        }
        public override bool Equals(object obj)
        {
            // A boxed value of any other type, or null, is never equal.
            return obj is IsCornerCtrlCorner && this == (IsCornerCtrlCorner)obj;
        }
        public override int GetHashCode()
        {
            // Each flag sets its own bit (top-left bit 12, top-right bit 8, bottom-right bit 4,
            // bottom-left bit 0), so all 16 combinations hash differently; top-left plus
            // bottom-left gives 0x1001, which is 4097.
            return (rotateTopLeft ? (1 << 12) : 0) |
                        (rotateTopRight ? (1 << 8) : 0) |
                        (rotateBottomRight ? (1 << 4) : 0) |
                        (rotateBottomLeft ? (1 << 0) : 0);
        }
        public override string ToString()
        {
            // Produces the same text as the type converter's ConvertTo, so the result can be fed
            // back through ConvertFrom.
            return rotateTopLeft.ToString() + "," + rotateTopRight.ToString() + "," + rotateBottomRight.ToString() + "," + rotateBottomLeft.ToString();
        }
    }
}
