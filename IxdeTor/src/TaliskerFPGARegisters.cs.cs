/*
 * Shows a register table from a CurveTableControl beside 13 error-flag labels, each lit by one bit
 * of the first register. Load builds the labels, subscribes to the table's data-change event and
 * runs a first refresh. Each refresh hands loggerRef to the table, rebuilds it and requests a
 * hardware read, and the change handler recolours the labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxdeTor
{
    public class TaliskerFPGARegisters : UserControl
    {
        private System.ComponentModel.IContainer components;
        private GroupBox ErrorFlags_groupBox;
        private CurveTableControl FPGA_curveTableControl;
        private Button RefreshRegs_button;
        private Label[] Flags;

        /// <summary>
        /// Entry i names bit i of the error register.
        /// </summary>
        private string[] FlagDescription = new string[13]{"REGEN_DIVISOR","AOM_DELAY","AOM_LENGTH","AOM_BURST_HOLDOFF","FREQ_COUNTER","EOM_MUXTGAC","EOM_TDAC","EOM_SIGTG","EOM_TDBD","EOM_MUXTGBD","EOM_SIGTD","MAXTGFAULT","DISABLEPOCKELSLATCH"};
        public BaseGui.DataLogger loggerRef;

        public TaliskerFPGARegisters()
        {
            InitializeComponent();
            // Overrides the DynamicUpdate value set in InitializeComponent.
            FPGA_curveTableControl.DynamicUpdate = false;
        }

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
            this.ErrorFlags_groupBox = new GroupBox();
            this.FPGA_curveTableControl = new CurveTableControl();
            this.RefreshRegs_button = new Button();
            this.SuspendLayout();
            // 
            // ErrorFlags_groupBox
            // 
            this.ErrorFlags_groupBox.Location = new Point(260, 20);
            this.ErrorFlags_groupBox.Name = "ErrorFlags_groupBox";
            this.ErrorFlags_groupBox.Size = new Size(113, 263);
            this.ErrorFlags_groupBox.TabIndex = 0;
            this.ErrorFlags_groupBox.TabStop = false;
            this.ErrorFlags_groupBox.Text = "Error Flags";
            // 
            // FPGA_curveTableControl
            // 
            this.FPGA_curveTableControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.FPGA_curveTableControl.Column1FixedAt = 40;
            this.FPGA_curveTableControl.CurveNumber = 0;
            this.FPGA_curveTableControl.CurvePoints = 32;
            this.FPGA_curveTableControl.DynamicUpdate = true;
            this.FPGA_curveTableControl.HeadingsFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.FPGA_curveTableControl.Location = new Point(10, 20);
            this.FPGA_curveTableControl.Name = "FPGA_curveTableControl";
            this.FPGA_curveTableControl.RowType = CurveTableControl.RowTypeSelections.RegisterRow;
            this.FPGA_curveTableControl.Size = new Size(229, 319);
            this.FPGA_curveTableControl.TabIndex = 1;
            // 
            // RefreshRegs_button
            // 
            this.RefreshRegs_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.RefreshRegs_button.Location = new Point(260, 316);
            this.RefreshRegs_button.Name = "RefreshRegs_button";
            this.RefreshRegs_button.Size = new Size(113, 23);
            this.RefreshRegs_button.TabIndex = 2;
            this.RefreshRegs_button.Text = "Refresh";
            this.RefreshRegs_button.UseVisualStyleBackColor = true;
            this.RefreshRegs_button.Click += new EventHandler(this.RefreshRegs_button_Click);
            // 
            // TaliskerFPGARegisters
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.RefreshRegs_button);
            this.Controls.Add(this.FPGA_curveTableControl);
            this.Controls.Add(this.ErrorFlags_groupBox);
            this.Name = "TaliskerFPGARegisters";
            this.Size = new Size(387, 357);
            this.Load += new EventHandler(this.TaliskerFPGARegisters_Load);
            this.ResumeLayout(false);
        }

        private void TaliskerFPGARegisters_Load(object sender, EventArgs e)
        {
            Flags = new Label[13];
            for(int i=0;i<Flags.Length;i++)
            {
                Flags[i] = new Label();
                Flags[i].Text = FlagDescription[i];
                Flags[i].ForeColor = Color.LightGray;
                Flags[i].AutoSize = true;
                Flags[i].MaximumSize = new Size(ErrorFlags_groupBox.Width - 4,18);
                Flags[i].TabIndex = i;
                Flags[i].Name = "FPGAErrorFlagNumber" + i.ToString();
                Flags[i].Enabled=true;
                Flags[i].Visible=true;
                // Labels are stacked 18 pixels apart from y = 20, so the 13th lands at y = 236,
                // inside the 263-pixel group box.
                Flags[i].Location = new Point(3,i*18+20);
                Flags[i].Show();
            }

            ErrorFlags_groupBox.Controls.AddRange(Flags);
            FPGA_curveTableControl.PlotableDataChangeEvent +=new CurveTableControl.PlotableDataChange(FPGA_curveTableControl_PlotableDataChangeEvent);
            // Runs after the subscription above, so the handler is already attached when data from
            // this first read arrives.
            RefreshRegs_button_Click(this, new EventArgs());
         }       
    
        private void FPGA_curveTableControl_PlotableDataChangeEvent(object sender, EventArgs e)
        {
        
            //need to read the error flags and fill the check boxes
            int errorRegister = (int)FPGA_curveTableControl.y_axis[0];
            {
                int Flag;
                for (int i = 0; i < Flags.Length; i++)
                {
                    // Bit i is tested with 2^i; for example, a register value of 5 sets bits 0 and
                    // 2, so REGEN_DIVISOR and AOM_BURST_HOLDOFF turn black and the rest stay light
                    // gray.
                    Flag = (int)Math.Pow(2,i);
                    if ((errorRegister & Flag) == 0)
                    {
                        Flags[i].ForeColor = Color.LightGray;
                    }
                    else
                    {
                        Flags[i].ForeColor = Color.Black;
                    }
                }
            }         
        }

        public void RefreshRegs_button_Click(object sender, EventArgs e)
        {
            // The logger is passed in on every refresh, so a loggerRef assigned after Load takes
            // effect on the next click.
            FPGA_curveTableControl.reference = loggerRef;
            FPGA_curveTableControl.RegenerateTable();
            FPGA_curveTableControl.ForceHardwareRetrieve();
        }
    }
}
