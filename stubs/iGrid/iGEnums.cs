// Stand-in for the commercial iGrid.NET control (TenTec.Windows.iGridLib), which no registry serves.
// It holds only what BrireRen calls: see README.md.
using System;

namespace TenTec.Windows.iGridLib
{
    public enum iGControlPaintAppearance { Flat3D }
    public enum iGBorderStyle { Flat }
    public enum iGBool { NotSet, True, False }
    public enum iGCellType { Text, Check }
    public enum iGContentAlignment { MiddleLeft, MiddleCenter }
    public enum iGEditResult { Default, Cancel }

    [Flags]
    public enum iGCellTypeFlags { None = 0, NoTextEdit = 1, HasEllipsisButton = 2 }

    public class iGRequestEditEventArgs : EventArgs
    {
        public readonly int RowIndex, ColIndex;
        public bool DoDefault = true;
        public iGRequestEditEventArgs(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
    }

    public class iGBeforeCommitEditEventArgs : EventArgs
    {
        public readonly int RowIndex, ColIndex;
        public readonly string NewText;
        public iGEditResult Result = iGEditResult.Default;
        public iGBeforeCommitEditEventArgs(int rowIndex, int colIndex, string newText) { RowIndex = rowIndex; ColIndex = colIndex; NewText = newText; }
    }

    public class iGAfterCommitEditEventArgs : EventArgs
    {
        public readonly int RowIndex, ColIndex;
        public iGAfterCommitEditEventArgs(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
    }

    public class iGTextBoxKeyUpEventArgs : EventArgs
    {
        public readonly int RowIndex, ColIndex;
        public readonly System.Windows.Forms.Keys KeyValue;
        public iGTextBoxKeyUpEventArgs(int rowIndex, int colIndex, System.Windows.Forms.Keys keyValue) { RowIndex = rowIndex; ColIndex = colIndex; KeyValue = keyValue; }
    }
}
