using System;
using System.Collections.ObjectModel;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// An e-mail address offered for the scheduler's notifications.
    /// </summary>
    public class EmailData
    {
        public EmailData(string emailText)
        {
            EmailText = emailText;
        }

        public string EmailText { get; set; }

        public override string ToString()
        {
            return EmailText;
        }
    }

    public static class EmailHelper
    {
        /// <summary>
        /// Inserts the address in alphabetical order (ignoring case).
        /// </summary>
        public static void AddSorted(this ObservableCollection<EmailData> list, EmailData item)
        {
            int index = 0;
            while (index < list.Count && string.Compare(list[index].EmailText, item.EmailText, StringComparison.OrdinalIgnoreCase) < 0)
                index++;
            list.Insert(index, item);
        }
    }
}
