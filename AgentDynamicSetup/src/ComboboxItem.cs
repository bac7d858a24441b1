/*
 * Holds a display text and an attached value for a list entry, which shows and sorts by that text.
 */
using System;

namespace AgentDynamicSetup
{
    public class ComboboxItem : IComparable
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }

        public int CompareTo(object obj)
        {
            return this.Text.CompareTo((obj as ComboboxItem).Text);
        }
    }
}
