using System;
using System.Windows.Forms;

namespace BrireRen.Forms
{
    /// <summary>
    /// Lists the items under the given title; OK returns the chosen one as SelectedObject.
    /// </summary>
    public partial class SelectForm : Form
    {
        public SelectForm(object[] items, string title)
        {
            InitializeComponent();
            Text = title;
            lstItems.Items.AddRange(items);
            if (items.Length > 0)
            {
                lstItems.SelectedIndex = 0;
            }
        }

        public object SelectedObject
        {
            get { return lstItems.SelectedItem; }
        }
    }
}
