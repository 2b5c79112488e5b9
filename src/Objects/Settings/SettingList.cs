using System.Collections.Generic;

namespace BrireRen.Objects.Settings
{
    /// <summary>
    /// The choices of a list setting and the index of the chosen one; SelectedItem is null while
    /// nothing is chosen.
    /// </summary>
    public class SettingList : List<string>
    {
        private int selectedIndex = -1;
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
            }
        }

        public string SelectedItem
        {
            get
            {
                if (selectedIndex >= 0 && selectedIndex < Count)
                {
                    return this[selectedIndex];
                }
                return null;
            }
        }
    }
}
