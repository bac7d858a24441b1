namespace GarviNix.Utility
{
    /// <summary>
    /// The buttons whose use is counted.
    /// </summary>
    public enum ButtonType
    {
        ChangeRestoreDrive
    }

    /// <summary>
    /// Counts how often the user used a button, in the user profile (section ButtonClicks, a key
    /// for each button).
    /// </summary>
    public class ButtonClicks
    {
        private readonly Util util;

        public ButtonClicks(Util util)
        {
            this.util = util;
        }

        public void SetButtonClicks(ButtonType button)
        {
            string value = string.Empty;
            util.ReadUserProfile(util.APPDATA_PATH + util.IBCOMMON + "\\", util.IBWINIDRIVEINI, "ButtonClicks", button.ToString(), ref value);
            int count;
            int.TryParse(value, out count);
            util.WriteUserProfile(util.APPDATA_PATH + util.IBCOMMON + "\\", util.IBWINIDRIVEINI, "ButtonClicks", button.ToString(), (count + 1).ToString());
        }
    }

    public partial class Util
    {
        private ButtonClicks buttonClicks;

        public ButtonClicks ButtonClicks
        {
            get { return buttonClicks ?? (buttonClicks = new ButtonClicks(this)); }
        }
    }
}
