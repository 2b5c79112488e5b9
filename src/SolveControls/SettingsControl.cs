/*
 * Draws a two-column list of settings: the left half of each row shows the setting key, painted by
 * hand, and the right half hosts an editor control that AddSetting creates to suit the setting's
 * type. Items and Controls are kept in the same order, so row i, Items[i] and Controls[i] all
 * refer to one setting; mouse clicks, focus changes and layout rely on that. Editing a control
 * writes the new value straight back into its Setting through the control's Tag and selects its
 * row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrireRen.Objects.Settings;

namespace BrireRen.SolveControls
{
  public class SettingsControl : UserControl
  {
    /// <summary>
    /// RowHeight falls back to DefaultRowHeight when set outside the range MinimumRowHeight to
    /// MaximumRowHeight.
    /// </summary>
    public const int DefaultRowHeight = 30;
    public const int MinimumRowHeight = 10;
    public const int MaximumRowHeight = 50;
    public const int WidthPadding = 6;
    public const int NoneSelected = -1;

    public SettingsControl()
    {
      InitializeComponent();
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.UserPaint, true);
    }

    #region From Component Designer Generated Code

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // SettingsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "SettingsControl";
      this.Size = new System.Drawing.Size(174, 165);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SettingsControl_MouseDown);
      this.SizeChanged += new System.EventHandler(this.SettingsControl_SizeChanged);
      this.ResumeLayout(false);
    }

    #endregion

    #region Public Properties

    List<Setting> items = new List<Setting>();
    [Description("The items.")]
    [Category("Data")]
    public List<Setting> Items
    {
      get
      {
        return items;
      }
    }

    /// <summary>
    /// Row bounds from the last paint, used to hit-test mouse clicks.
    /// </summary>
    List<Rectangle> itemRectangles = new List<Rectangle>();
    int rowHeight = DefaultRowHeight;
    [Category("Appearance")]
    [Description("The height of each row.")]
    public int RowHeight
    {
      get
      {
        return rowHeight;
      }
      // Out-of-range values reset to the default instead of clamping, e.g. 60 gives 30, not 50.
      set
      {
        if (value < MinimumRowHeight || value > MaximumRowHeight)
        {
          rowHeight = DefaultRowHeight;
        }
        else
        {
          rowHeight = value;
        }
      }
    }

    /// <summary>
    /// NoneSelected (-1) means no row. Setting the index does not repaint, so callers invalidate
    /// afterwards.
    /// </summary>
    int selectedIndex = NoneSelected;
    [Description("The index of the currently selected item.")]
    [Category("Data")]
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

    [Description("The currently selected item.")]
    [Category("Data")]
    public Setting SelectedItem
    {
      get
      {
        if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
        {
          return Items[SelectedIndex];
        }
        return null;
      }
    }

    #endregion

    /// <summary>
    /// OnPaint fills ClientRectangle first, so erasing the background here would only be painted
    /// over.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Overridden to prevent flickering.
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Brush backBrush = new SolidBrush(SystemColors.Window);
      Pen myPen = new Pen(SystemColors.Control);
      Brush myBrush;

      Font myFont = new Font(FontFamily.GenericSansSerif, 12.0f);
      StringFormat format = new StringFormat();
      format.LineAlignment = StringAlignment.Center;
      format.Alignment = StringAlignment.Near;

      int yPos = 0;
      e.Graphics.FillRectangle(backBrush, ClientRectangle);
      // Shifts drawing by the scroll offset; itemRectangles stay in unscrolled coordinates, which
      // the mouse handler accounts for.
      e.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1,
                                      AutoScrollPosition.X, AutoScrollPosition.Y);
      itemRectangles.Clear();
      for (int i = 0; i < Items.Count; i++)
      {
        e.Graphics.DrawLine(myPen, 0, yPos, Width, yPos);
        Point firstPoint = new Point(0, yPos);
        Size fullSize = new Size(Width, RowHeight);
        Size halfSize = new Size(Width / 2, RowHeight);
        Rectangle rect = new Rectangle(firstPoint, fullSize);
        itemRectangles.Add(rect);
        Rectangle indRect = new Rectangle(firstPoint, halfSize);
        myBrush = new SolidBrush(SystemColors.ControlText);

        // Only the key half of the selected row is highlighted; the editor half belongs to the
        // child control.
        if (i == SelectedIndex)
        {
          using (Brush highlightBrush = new SolidBrush(SystemColors.Highlight))
            e.Graphics.FillRectangle(highlightBrush, indRect);
          e.Graphics.DrawRectangle(SystemPens.ActiveBorder, indRect);
          myBrush.Dispose();
          myBrush = new SolidBrush(SystemColors.HighlightText);
        }

        e.Graphics.DrawString(Items[i].KeyString(), myFont, myBrush, indRect, format);
        myBrush.Dispose();

        yPos += RowHeight;
      }
      e.Graphics.DrawLine(myPen, 0, yPos, Width, yPos);
      e.Graphics.DrawLine(myPen, Width / 2, 0, Width / 2, yPos);
      backBrush.Dispose();
      myPen.Dispose();
      myFont.Dispose();
      format.Dispose();
    }

    /// <summary>
    /// Finds the focused editor's position among Controls and selects the row at that index,
    /// relying on Controls matching Items by index.
    /// </summary>
    private void ctrl_GotFocus(object sender, EventArgs e)
    {
      int counter = 0;
      foreach (Control ctrl in Controls)
      {
        if (ctrl == sender)
        {
          SelectedIndex = counter;
          break;
        }
        counter++;
      }
      Invalidate();
    }

    private void SettingsControl_MouseDown(object sender, MouseEventArgs e)
    {
      // A click outside every row clears the selection.
      SelectedIndex = NoneSelected;
      int index = 0;
      foreach (Rectangle rect in itemRectangles)
      {
        // Subtracting the scroll offset, which is zero or negative, maps the click into the
        // unscrolled space of itemRectangles. A hit also focuses that row's editor.
        if (rect.Contains(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y))
        {
          SelectedIndex = index;
          Controls[index].Focus();
          break;
        }
        index++;
      }
      Invalidate();
    }

    /// <summary>
    /// Adds the setting and its editor at the same index, then reruns the layout so the new control
    /// takes the right half of its row. Booleans and lists get drop-down lists, files a FilePicker,
    /// passwords a masked text box, and every other type a plain text box. Each editor carries its
    /// Setting in Tag and reports edits to SettingControl_Change.
    /// </summary>
    public void AddSetting(Setting setting)
    {
      Items.Add(setting);
      Control ctrl;
      switch (setting.ValueType)
      {
        case SettingType.Boolean:
          ctrl = new ComboBox();
          ((ComboBox)ctrl).Items.Add(true);
          ((ComboBox)ctrl).Items.Add(false);
          ((ComboBox)ctrl).SelectedItem = (bool)setting.Value;
          ((ComboBox)ctrl).DropDownStyle = ComboBoxStyle.DropDownList;
          ((ComboBox)ctrl).SelectedIndexChanged += new EventHandler(this.SettingControl_Change);
          break;
        case SettingType.File:
          ctrl = new FilePicker();
          ((FilePicker)ctrl).Extension = ((SettingFile)setting.Value).Extension;
          ((FilePicker)ctrl).Value = setting.ValueString();
          ((FilePicker)ctrl).ValueChanged += new EventHandler(this.SettingControl_Change);
          break;
        case SettingType.List:
          ComboBox list = new ComboBox();
          list.Items.AddRange(((SettingList)setting.Value).ToArray());
          list.SelectedItem = setting.ValueString();
          list.DropDownStyle = ComboBoxStyle.DropDownList;
          list.SelectedIndexChanged += new EventHandler(this.SettingControl_Change);
          ctrl = list;
          break;
        case SettingType.Password:
          ctrl = new TextBox();
          ((TextBox)ctrl).PasswordChar = '*';
          ctrl.Text = setting.ValueString();
          ctrl.TextChanged += new EventHandler(this.SettingControl_Change);
          break;
        case SettingType.String:
        case SettingType.Integer:
        default:
          ctrl = new TextBox();
          ctrl.Text = setting.ValueString();
          ctrl.TextChanged += new EventHandler(this.SettingControl_Change);
          break;
      }
      ctrl.GotFocus += new EventHandler(ctrl_GotFocus);
      // Each control gets its own font, which ClearSettings disposes.
      ctrl.Font = new Font(FontFamily.GenericSansSerif, 12.0f);
      ctrl.Tag = setting;

      SuspendLayout();
      Controls.Add(ctrl);
      ResumeLayout();
      SettingsControl_SizeChanged(this, EventArgs.Empty);

      // The check is on the exact type, so only plain text boxes get their text preselected.
      if (ctrl.GetType() == typeof(TextBox))
      {
        ((TextBox)ctrl).SelectionStart = 0;
        ((TextBox)ctrl).SelectionLength = ctrl.Text.Length;
      }
    }

    /// <summary>
    /// Selects the row of the edited control, then converts its content back into the setting by
    /// type. File and List settings are updated inside their value objects rather than replaced.
    /// </summary>
    private void SettingControl_Change(object sender, EventArgs e)
    {
      SelectedIndex = NoneSelected;
      int index = 0;
      foreach (Control ctrl in Controls)
      {
        if (ctrl == sender)
        {
          SelectedIndex = index;
          break;
        }
        index++;
      }
      Invalidate();
      Setting setting = (Setting)((Control)sender).Tag;
      switch (setting.ValueType)
      {
        case SettingType.Boolean:
          ComboBox boolComboBox = (ComboBox)sender;
          setting.Value = (bool)boolComboBox.SelectedItem;
          break;
        case SettingType.File:
          ((SettingFile)setting.Value).Path = ((FilePicker)sender).Value;
          break;
        case SettingType.List:
          ComboBox listComboBox = (ComboBox)sender;
          ((SettingList)setting.Value).SelectedIndex = listComboBox.SelectedIndex;
          break;
        // Text that does not parse, such as '12a' or an empty box, restores InitialValue, while
        // the box keeps the typed text.
        case SettingType.Integer:
          try
          {
            setting.Value = Int32.Parse(((Control)sender).Text);
          }
          catch (Exception)
          {
            setting.Value = setting.InitialValue;
          }
          break;
        case SettingType.String:
        default:
          setting.Value = ((Control)sender).Text;
          break;
      }
      Invalidate();
    }

    /// <summary>
    /// Returns the first setting with that key. When none matches, it returns a new empty String
    /// setting that is not in Items, so the result is never null.
    /// </summary>
    public Setting GetSetting(string name)
    {
      Setting returnValue = new Setting();
      foreach (Setting setting in Items)
      {
        if (setting.KeyString() == name)
        {
          returnValue = setting;
          break;
        }
      }
      return returnValue;
    }

    /// <summary>
    /// Controls are copied out before the collection is cleared so each can be disposed afterwards,
    /// along with the font AddSetting gave it.
    /// </summary>
    public void ClearSettings()
    {
      Items.Clear();
      Control[] removed = new Control[Controls.Count];
      Controls.CopyTo(removed, 0);
      Controls.Clear();
      foreach (Control ctrl in removed)
      {
        ctrl.Font.Dispose();
        ctrl.Dispose();
      }
      Invalidate();
    }

    /// <summary>
    /// Places editor i in the right half of row i. x is Width/2 + 6 and the width is Width/2 - 12,
    /// so a control width of 174 gives x 93 and width 75, with y at i * RowHeight.
    /// </summary>
    private void SettingsControl_SizeChanged(object sender, EventArgs e)
    {
      int yPos = 0;

      for (int i = 0; i < Items.Count; i++)
      {
        Point firstPoint = new Point(Width / 2 + WidthPadding, yPos);
        Size halfSize = new Size(Width / 2 - WidthPadding * 2, RowHeight);

        Controls[i].SuspendLayout();
        Controls[i].Location = firstPoint;
        Controls[i].Size = halfSize;
        Controls[i].ResumeLayout();

        yPos += RowHeight;
      }
      Invalidate();
    }
  }
}
