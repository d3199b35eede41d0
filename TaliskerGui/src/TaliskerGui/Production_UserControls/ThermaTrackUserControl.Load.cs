using System;
using System.ComponentModel;
using BaseGui;
using lbafwscor;
using Microsoft.Win32;

namespace TaliskerGui.Production_UserControls
{
    public partial class ThermaTrackUserControl
    {
        /// <summary>
        /// Sets up the sweep worker, puts the last workbook path back in the text box and connects
        /// the Spiricon camera. Without the camera (its ActiveX is not registered, or it does not
        /// open) the sweep runs without peak positions and camera info cannot be recorded.
        /// </summary>
        private void ThermaTrackUserControl_Load(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            littleworker = new BackgroundWorker();
            littleworker.DoWork += new DoWorkEventHandler(SweepThread);
            littleworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(littleworker_Completed);

            regValue = Registry.GetValue(DataLogger.regKey, "TaliskerProductionToolPath", null);
            if (regValue != null)
                RecordFile_textBox.Text = regValue.ToString();

            try
            {
                spiriconCamera = new LbafwscorActiveX();
                spiriconCamera.OnNewFrame += new ILbafwscorActiveXEvents_OnNewFrameEventHandler(testclass_OnNewFrame);
                spiriconCamera.Open();
                spiriconCamera.Start();
                spiriconPresent = true;
            }
            catch (Exception)
            {
                spiriconPresent = false;
            }
            CameraInfo_checkBox.Enabled = spiriconPresent;
        }
    }
}
