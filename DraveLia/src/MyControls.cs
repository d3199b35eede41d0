using System;
using System.Windows.Forms;

namespace DraveLia
{
    public class MyNumericUpDown : NumericUpDown
    {
    }

    public class MyCheckBox : CheckBox
    {
    }

    /// <summary>
    /// Combo box that can be filled from any thread.
    /// </summary>
    public class MyComboBox : ComboBox
    {
        public void AddItem(object item)
        {
            if (InvokeRequired)
            {
                if (!IsDisposed)
                    Invoke(new Action<object>(AddItem), new object[] { item });
            }
            else
                Items.Add(item);
        }
    }
}
