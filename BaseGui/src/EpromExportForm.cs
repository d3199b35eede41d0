/*
 * Modal dialog that asks which snapshots to export (Latest, All, or one timestamp from the combo
 * box) and where the output goes. OK and Cancel only set DialogResult and close, and the choice
 * controls are public.
 */
using System;
using System.Windows.Forms;

namespace BaseGui {
  /// <summary>
  /// Exports EEPROM Data to Excel
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)] 
  public partial class EpromExportForm : Form {
    private EpromToolForm epromToolForm;

    public EpromExportForm(EpromToolForm parent) {
      Font = parent.Font;
      InitializeComponent();
      epromToolForm = parent;
    }
    private void cancelButtonClicked(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void specificRadioCheckedChanged(object sender, EventArgs e) {
      // The timestamp list can be used only while Specific is checked.
      timeStampComboBox.Enabled = specificRadioButton.Checked;
    }

    private void okButtonClicked(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
      Close();
    }

  }
}
