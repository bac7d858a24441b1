using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GarviNix.Localization;
using GarviNix.Utility;

namespace UserControls.Utility
{
    /// <summary>
    /// Texts and localized images for the WinForms screens. Texts come from the message table of
    /// LocalizationResourceManager (the MKeys constants); a key without a text is returned as it
    /// is. Images come from this library's resources.
    /// </summary>
    public static class LocalizationUtility
    {
        /// <summary>
        /// The text of a message key in the chosen language; the key itself when it has none.
        /// </summary>
        public static string GetLocalizedMessage(string key)
        {
            return LocalizationResourceManager.GetLocalizedMessage(key);
        }

        /// <summary>
        /// The text of a label, menu or tooltip key; the same table as GetLocalizedMessage.
        /// </summary>
        public static string GetLocalizationString(string key)
        {
            return LocalizationResourceManager.GetLocalizedMessage(key);
        }

        /// <summary>
        /// A localized image (visual-help pictures, icons with text in them) by its resource name;
        /// null when the library holds none of that name.
        /// </summary>
        public static object GetLocalizationObject(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            return Properties.Resources.ResourceManager.GetObject(key, LocalizationResourceManager.Instance.CurrentCulture);
        }

        /// <summary>
        /// Gives every control of the tree a text from the message table when the table has one
        /// under the control's name in capitals (lblBackupLocation reads LBLBACKUPLOCATION); "{0}"
        /// in a text stands for the product name. Controls without such a key keep their text.
        /// The whole tree is laid out right to left for a right-to-left language.
        /// </summary>
        public static void RenderControls(Control control)
        {
            if (control == null)
                return;
            CultureInfo culture = LocalizationResourceManager.Instance.CurrentCulture;
            control.RightToLeft = culture != null && culture.TextInfo.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
            RenderControl(control);
        }

        private static void RenderControl(Control control)
        {
            string text = TextFor(control.Name);
            if (text != null)
                control.Text = text;

            ListView listView = control as ListView;
            if (listView != null)
            {
                foreach (ColumnHeader column in listView.Columns)
                {
                    string header = TextFor(column.Name);
                    if (header != null)
                        column.Text = header;
                }
            }
            if (control.ContextMenuStrip != null)
                RenderContextMenuControls(control.ContextMenuStrip);
            foreach (Control child in control.Controls)
                RenderControl(child);
        }

        /// <summary>
        /// Gives the menu's items (and their sub-items) their texts by name, as RenderControls does
        /// for controls.
        /// </summary>
        public static void RenderContextMenuControls(ToolStrip menu)
        {
            if (menu == null)
                return;
            RenderItems(menu.Items);
        }

        private static void RenderItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                string text = TextFor(item.Name);
                if (text != null)
                    item.Text = text;
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null && dropDown.HasDropDownItems)
                    RenderItems(dropDown.DropDownItems);
            }
        }

        /// <summary>
        /// The summary headings written at the end of backup and restore logs, by their keys.
        /// </summary>
        public static Dictionary<string, string> GetLogSummaryKeys()
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            foreach (string key in new[] { "BKP_OPSUMMARY", "REST_OPSUMMARY" })
                keys[key] = GetLocalizedMessage(key);
            return keys;
        }

        /// <summary>
        /// The table's text for a control name, or null when it has none.
        /// </summary>
        private static string TextFor(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            LocalizationResourceManager manager = LocalizationResourceManager.Instance;
            string text = manager.resourceManager.GetString(name.ToUpperInvariant(), manager.CurrentCulture);
            if (text == null)
                return null;
            return text.Replace("{0}", Util.ProductName);
        }
    }
}
