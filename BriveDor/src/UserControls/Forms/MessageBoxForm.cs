using System;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// The buttons a MessageBoxForm offers. OK and Ok are the same single button.
    /// </summary>
    public enum MessageBoxFormButtons
    {
        OK,
        Ok,
        YesNo,
        YesNoCancel,
        /// <summary>Upgrade (Yes) and Later (No).</summary>
        UpgradeLater,
        /// <summary>Upgrade (Yes) and Cancel.</summary>
        UpgradeCancel
    }

    /// <summary>
    /// Called when the link under a message is clicked.
    /// </summary>
    public delegate void MessageBoxLinkClickedHandler(object sender, EventArgs e);

    /// <summary>
    /// The product's message box: a message, its buttons, and optionally a link under the message
    /// or a "do not show again" check box (IsChecked after the box closes).
    /// </summary>
    public class MessageBoxForm : Form
    {
        private readonly Label lblMessage;
        private readonly LinkLabel lnkMessage;
        private readonly CheckBox chkDoNotShow;
        private readonly FlowLayoutPanel pnlButtons;
        private MessageBoxLinkClickedHandler linkHandler;

        public MessageBoxForm()
        {
            lblMessage = new Label();
            lnkMessage = new LinkLabel();
            chkDoNotShow = new CheckBox();
            pnlButtons = new FlowLayoutPanel();
            SuspendLayout();

            lblMessage.AutoSize = true;
            lblMessage.MaximumSize = new Size(380, 0);
            lblMessage.Location = new Point(20, 20);
            lblMessage.Name = "lblMessage";

            lnkMessage.AutoSize = true;
            lnkMessage.Name = "lnkMessage";
            lnkMessage.Visible = false;
            lnkMessage.LinkClicked += lnkMessage_LinkClicked;

            chkDoNotShow.AutoSize = true;
            chkDoNotShow.Name = "chkDoNotShow";
            chkDoNotShow.Visible = false;

            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.AutoSize = true;
            pnlButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlButtons.Name = "pnlButtons";

            Controls.Add(lblMessage);
            Controls.Add(lnkMessage);
            Controls.Add(chkDoNotShow);
            Controls.Add(pnlButtons);
            BackColor = Color.FromArgb(251, 253, 254);
            Font = new Font("Arial", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Name = "MessageBoxForm";
            Text = Util.ProductName;
            ResumeLayout(false);
            SetButtons(MessageBoxFormButtons.OK);
        }

        /// <summary>
        /// State of the "do not show again" box when the form closed.
        /// </summary>
        public bool IsChecked
        {
            get { return chkDoNotShow.Checked; }
        }

        /// <summary>
        /// Sets the message and the buttons by name: "OK", "YesNo", "YesNoCancel", "UpgradeLater",
        /// "UpgradeCancel"; a name followed by "CheckBox:text" (as in "YesNoCheckBox:Do not show
        /// this message again.") adds the check box with that text.
        /// </summary>
        public void SetMessage(string message, string buttons)
        {
            lblMessage.Text = message ?? string.Empty;
            string style = buttons ?? string.Empty;
            int pos = style.IndexOf("CheckBox:", StringComparison.OrdinalIgnoreCase);
            if (pos >= 0)
            {
                chkDoNotShow.Text = style.Substring(pos + "CheckBox:".Length);
                chkDoNotShow.Visible = true;
                style = style.Substring(0, pos);
            }
            MessageBoxFormButtons kind;
            if (!Enum.TryParse(style, true, out kind))
                kind = MessageBoxFormButtons.OK;
            SetButtons(kind);
        }

        private void SetButtons(MessageBoxFormButtons buttons)
        {
            pnlButtons.Controls.Clear();
            switch (buttons)
            {
                case MessageBoxFormButtons.YesNo:
                    AddButton(Word("YES", "Yes"), DialogResult.Yes);
                    AddButton(Word("NO", "No"), DialogResult.No);
                    break;
                case MessageBoxFormButtons.YesNoCancel:
                    AddButton(Word("YES", "Yes"), DialogResult.Yes);
                    AddButton(Word("NO", "No"), DialogResult.No);
                    AddButton(Word("CANCEL", "Cancel"), DialogResult.Cancel);
                    break;
                case MessageBoxFormButtons.UpgradeLater:
                    AddButton(Word("UPGRADE", "Upgrade"), DialogResult.Yes);
                    AddButton(Word("LATER", "Later"), DialogResult.No);
                    break;
                case MessageBoxFormButtons.UpgradeCancel:
                    AddButton(Word("UPGRADE", "Upgrade"), DialogResult.Yes);
                    AddButton(Word("CANCEL", "Cancel"), DialogResult.Cancel);
                    break;
                default:
                    AddButton(Word("OK", "Ok"), DialogResult.OK);
                    break;
            }
        }

        /// <summary>
        /// A button text from the message table, or the English word when the table has none.
        /// </summary>
        private static string Word(string key, string english)
        {
            string text = LocalizationUtility.GetLocalizedMessage(key);
            return string.IsNullOrEmpty(text) || text == key ? english : text;
        }

        private void AddButton(string text, DialogResult result)
        {
            CustomButton button = new CustomButton();
            button.Text = text;
            button.DialogResult = result;
            button.Size = new Size(93, 33);
            button.ForeColor = Color.White;
            button.Font = new Font("Arial", 13F, FontStyle.Bold, GraphicsUnit.Pixel);
            button.CornerRadius.All = 4;
            button.CustomStyle.NormalColor = CustomButtonColor.Default_Normal;
            button.CustomStyle.SelectionColor = CustomButtonColor.Default_Selection;
            button.CustomStyle.MouseHoverColor = CustomButtonColor.Default_MouseHover;
            button.CustomStyle.ClickColor = CustomButtonColor.Default_Click;
            button.Margin = new Padding(6, 0, 0, 0);
            // The buttons flow right to left, so the first one added (the default) is rightmost.
            pnlButtons.Controls.Add(button);
            if (pnlButtons.Controls.Count == 1)
                AcceptButton = button;
            if (result == DialogResult.Cancel || result == DialogResult.No || pnlButtons.Controls.Count == 1)
                CancelButton = button;
        }

        private void lnkMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (linkHandler != null)
                linkHandler(this, EventArgs.Empty);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ArrangeControls();
        }

        /// <summary>
        /// Stacks the message, the link, then the check box and the buttons, and sizes the form to
        /// fit them.
        /// </summary>
        private void ArrangeControls()
        {
            int width = Math.Max(420, lblMessage.PreferredSize.Width + 40);
            int y = lblMessage.Bottom + 12;
            if (lnkMessage.Visible)
            {
                lnkMessage.Location = new Point(20, y);
                y = lnkMessage.Bottom + 12;
            }
            Size buttons = pnlButtons.PreferredSize;
            width = Math.Max(width, buttons.Width + 40 + (chkDoNotShow.Visible ? chkDoNotShow.PreferredSize.Width + 20 : 0));
            y += 8;
            pnlButtons.Location = new Point(width - buttons.Width - 20, y);
            if (chkDoNotShow.Visible)
                chkDoNotShow.Location = new Point(20, y + (buttons.Height - chkDoNotShow.PreferredSize.Height) / 2);
            ClientSize = new Size(width, y + buttons.Height + 16);
        }

        private static DialogResult ShowForm(MessageBoxForm form)
        {
            using (form)
            {
                return form.ShowDialog();
            }
        }

        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxFormButtons.OK);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxFormButtons.OK);
        }

        public static DialogResult Show(string text, MessageBoxFormButtons buttons)
        {
            return Show(text, string.Empty, buttons);
        }

        /// <summary>
        /// Shows the message with its buttons and returns the one chosen; an empty caption shows
        /// the product name.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxFormButtons buttons)
        {
            MessageBoxForm form = new MessageBoxForm();
            form.lblMessage.Text = text ?? string.Empty;
            if (!string.IsNullOrEmpty(caption))
                form.Text = caption;
            form.SetButtons(buttons);
            return ShowForm(form);
        }

        /// <summary>
        /// Shows the message with an OK button and, when showLink is set, linkText as a link under
        /// it that calls linkClicked.
        /// </summary>
        public static DialogResult Show(string text, string linkText, bool showLink, MessageBoxLinkClickedHandler linkClicked)
        {
            MessageBoxForm form = new MessageBoxForm();
            form.lblMessage.Text = text ?? string.Empty;
            form.lnkMessage.Text = linkText ?? string.Empty;
            form.lnkMessage.Visible = showLink && !string.IsNullOrEmpty(linkText);
            form.linkHandler = linkClicked;
            return ShowForm(form);
        }
    }
}
