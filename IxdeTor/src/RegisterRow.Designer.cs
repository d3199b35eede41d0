using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace IxdeTor
{
    partial class RegisterRow
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.column1 = new System.Windows.Forms.Label();
            this.column2 = new System.Windows.Forms.Label();
            this.column3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // column1
            // 
            this.column1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column1.Location = new System.Drawing.Point(0, 0);
            this.column1.Name = "column1";
            this.column1.Size = new System.Drawing.Size(70, 20);
            this.column1.TabIndex = 0;
            this.column1.Text = "label1";
            this.column1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // column2
            // 
            this.column2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column2.Location = new System.Drawing.Point(69, 0);
            this.column2.Name = "column2";
            this.column2.Size = new System.Drawing.Size(100, 20);
            this.column2.TabIndex = 1;
            this.column2.Text = "label1";
            this.column2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // column3
            // 
            this.column3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column3.Location = new System.Drawing.Point(168, 0);
            this.column3.Name = "column3";
            this.column3.Size = new System.Drawing.Size(80, 20);
            this.column3.TabIndex = 2;
            this.column3.Text = "label1";
            this.column3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RegisterRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.column3);
            this.Controls.Add(this.column2);
            this.Controls.Add(this.column1);
            this.Name = "RegisterRow";
            this.Size = new System.Drawing.Size(248, 20);
            this.Load += new System.EventHandler(this.RegisterRow_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RegisterRow_Paint);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
