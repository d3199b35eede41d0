/*
 * A dialog that collects a query, a description and a period for a data-logger parameter and saves
 * them through the main form's dataLogger.sqlCe. When the query box is read-only, OK saves the
 * entry straight away. Otherwise the entry is checked as a new remove parameter: it must not
 * already exist, and it must match a parameter that mainForm.GetParam knows. The user must also
 * confirm it. A successful save sets rereadParams and closes the form with DialogResult.OK, while
 * Cancel closes it through the button's own DialogResult.
 */
using System;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Net .Mail;
using System.Text .RegularExpressions;
using System.Windows.Forms;
using DraveLia;
using CommsLibrary;

namespace BaseGui
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ParameterForm : Form
    {
        public int paramID;
        /// <summary>
        /// Set after InitializeComponent; OkParamForm uses it for dataLogger, productID and
        /// GetParam.
        /// </summary>
        BaseGuiForm mainForm;

        private System.ComponentModel.IContainer components = null;
        private Label queryLabel;
        private Label descriptionLabel;
        private Label periodLabel;
        private Button okButton;
        private Button cancelButton;
        public TextBox queryTextBox;
        public TextBox descriptionTextBox;
        public MyNumericUpDown periodUpDown;

        public ParameterForm(BaseGuiForm baseGuiForm)
        {
            // Taken from the main form before the controls are built, so the dialog uses the
            // caller's font for its font-based auto-scaling.
            Font = baseGuiForm.Font;
            InitializeComponent();
            mainForm = baseGuiForm;
        }

        /// <summary>
        /// If the query or the description is empty, control falls through to the error message at
        /// the end and the dialog stays open.
        /// </summary>
        void OkParamForm(object sender, EventArgs e)
        {
            if (queryTextBox.Text != "")
            {
                if (descriptionTextBox.Text != "")
                {
                    // A read-only query means an existing entry is being changed, so it is saved
                    // upper-cased with no duplicate or known-parameter check.
                    if (queryTextBox.ReadOnly)
                    {
                        mainForm.dataLogger.sqlCe.SaveParam(mainForm.dataLogger.productID, queryTextBox.Text.ToUpper(), descriptionTextBox.Text, (int)periodUpDown.Value, true);
                    }
                    else
                    {
                        // We do not allow two params with the same label, but we allow two params with the same query, but do check that the addition is valid:
                        string s = queryTextBox.Text.ToUpper();
                        // Removes only one marker at each end, so "!ABC!" becomes "ABC".
                        if (s.StartsWith("!"))// if someone is adding a remove param, strip off the !
                        {
                            s = s.Substring(1, s.Length - 1);
                        }
                        if (s.EndsWith("!"))// if someone is adding a remove param, strip off the !
                        {
                            s = s.Substring(0, s.Length - 1);
                        }
                        // The duplicate check uses the stripped, upper-cased name, so "!ABC" and
                        // "ABC" count as the same entry.
                        if (mainForm.dataLogger.sqlCe.GetParamID(mainForm.dataLogger.productID, s) == -1)// if it is -1 that means it doesn't already exist
                        {
                            string newParam;
                            // For these four products, a query containing "~" gets the marker
                            // appended ("A~B" becomes "A~B!"). Any other query gets it prepended
                            // ("XYZ" becomes "!XYZ").
                            if (mainForm.dataLogger.productID == SqlCeWrapper.Products.OBIS_532 || mainForm.dataLogger.productID == SqlCeWrapper.Products.C18 || mainForm.dataLogger.productID == SqlCeWrapper.Products.G18 || mainForm.dataLogger.productID == SqlCeWrapper.Products.GenesisCX)
                            {
                                if (s.Contains("~"))// assume this field has already been formatted as required for this data logger
                                {
                                    newParam = s + "!";
                                }
                                else
                                {
                                    newParam = "!" + s;
                                }
                            }
                            else
                            {
                                newParam = "!" + s;
                            }
                            // check that this added remove parameter matches an already defined parameter, otherwise the remove is irrelevant
                            string rValue;
                            // GetParam must succeed, and the value it returns must not contain
                            // "not applicable" in any letter case. Otherwise the error at the else
                            // branch is shown.
                            if (mainForm.GetParam(newParam, out rValue) && !rValue.ToLower().Contains("not applicable"))
                            {
                                if (MessageBox.Show(this, "Are you sure you want to add \"" + rValue + "\" as a remove parameter?", "CH Gui", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Saves the stripped name s, not newParam, so the stored query
                                    // carries no "!" marker.
                                    mainForm.dataLogger.sqlCe.SaveParam(mainForm.dataLogger.productID, s, descriptionTextBox.Text, (int)periodUpDown.Value, true);
                                    // Force reload of params on manager form.
                                    mainForm.dataLogger.rereadParams = true;
                                }
                                else
                                {
                                    // No or Cancel in the confirmation box leaves this dialog open
                                    // with nothing saved.
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(this, "This is not a known parameter so is irrelevant to add as a remove parameter.  The remove parameters list is a negative list to parameters list, and is used to omit building in certain parameters", "CH Gui", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "A parameter of that name already exists in the list.  If you want to change it, select if from the list and press \"Edit\".", "CH Gui", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    // Reached by both the edit path and a confirmed add, so the manager form
                    // rereads its params in either case.
                    mainForm.dataLogger.rereadParams = true;
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
            }
            // otherwise report an error
            MessageBox.Show(this, "You have entered invalid paramter definition to add this parameter, please try again", "CH Gui", MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        /// <summary>
        /// Disposes the designer component container, when it exists, before the base form cleans
        /// up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the fixed-size dialog. The period field accepts 1 to 1000 and starts at 1, and
        /// OkParamForm casts its value to int. Enter triggers the OK button and Escape triggers
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.queryTextBox = new TextBox();
            this.queryLabel = new Label();
            this.descriptionTextBox = new TextBox();
            this.descriptionLabel = new Label();
            this.periodUpDown = new MyNumericUpDown();
            this.periodLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.periodUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // queryTextBox
            // 
            this.queryTextBox.Location = new Point(99, 13);
            this.queryTextBox.Name = StringLookup.dgf(111399);
            this.queryTextBox.Size = new Size(100, 20);
            this.queryTextBox.TabIndex = 0;
            // 
            // queryLabel
            // 
            this.queryLabel.AutoSize = true;
            this.queryLabel.Location = new Point(12, 16);
            this.queryLabel.Name = StringLookup.dgf(111412);
            this.queryLabel.Size = new Size(62, 13);
            this.queryLabel.TabIndex = 1;
            this.queryLabel.Text = StringLookup.dgf(111411);
            // 
            // descriptionTextBox
            // 
            this.descriptionTextBox.Location = new Point(99, 39);
            this.descriptionTextBox.Name = StringLookup.dgf(111367);
            this.descriptionTextBox.Size = new Size(100, 20);
            this.descriptionTextBox.TabIndex = 1;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new Point(12, 42);
            this.descriptionLabel.Name = StringLookup.dgf(111378);
            this.descriptionLabel.Size = new Size(60, 13);
            this.descriptionLabel.TabIndex = 1;
            this.descriptionLabel.Text = StringLookup.dgf(111385);
            // 
            // periodUpDown
            // 
            this.periodUpDown.Location = new Point(99, 66);
            this.periodUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.periodUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.periodUpDown.Name = StringLookup.dgf(111469);
            this.periodUpDown.Size = new Size(100, 20);
            this.periodUpDown.TabIndex = 2;
            this.periodUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // periodLabel
            // 
            this.periodLabel.AutoSize = true;
            this.periodLabel.Location = new Point(12, 68);
            this.periodLabel.Name = StringLookup.dgf(111474);
            this.periodLabel.Size = new Size(37, 13);
            this.periodLabel.TabIndex = 1;
            this.periodLabel.Text = StringLookup.dgf(111481);
            // 
            // okButton
            // 
            this.okButton.Location = new Point(206, 13);
            this.okButton.Name = StringLookup.dgf(111424);
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = StringLookup.dgf(111433);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OkParamForm);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(206, 42);
            this.cancelButton.Name = StringLookup.dgf(111444);
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = StringLookup.dgf(111449);
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // ParameterForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(292, 95);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.periodUpDown);
            this.Controls.Add(this.periodLabel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.queryLabel);
            this.Controls.Add(this.descriptionTextBox);
            this.Controls.Add(this.queryTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringLookup.dgf(113824);
            this.Text = StringLookup.dgf(113846);
            ((System.ComponentModel.ISupportInitialize)(this.periodUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
