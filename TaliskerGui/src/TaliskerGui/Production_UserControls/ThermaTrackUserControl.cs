using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using BaseGui;
using Microsoft.Office.Interop.Excel;
using DraveLia;
using lbafwscor;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace TaliskerGui.Production_UserControls
{
    /// <summary>
    /// This user control is used to control the Thermatrack module focus & compensation stepper.
    /// It uses a background worker object to sweep the stepper, on each step it reads the current
    /// stepper position and if the Power meter is present it reads the power meter value
    /// and if a Spiricon camera is present it records the peak position of the camera.  This data is then
    /// logged to an Excel file together with charts and, if requested, the camera images.
    /// </summary>
    /// 
    public partial class ThermaTrackUserControl : UserControl
    {
        /// <summary>
        /// Mirrors the DIB layout: a 40-byte header followed by 256 four-byte palette entries, 1064
        /// bytes before the pixels. testclass_OnNewFrame fills it field by field rather than
        /// marshalling it as a block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFO
        {
            public BITMAPINFOHEADER header;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public RGBQUAD[] paletteArray;

            public BITMAP pixelData;
        }
        /// <summary>
        /// With Pack = 1 the fields add up to nine 4-byte and two 2-byte values, 9 × 4 + 2 × 2 = 40
        /// bytes, the size of a standard BITMAPINFOHEADER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFOHEADER
        {
            [MarshalAs(UnmanagedType.U4)]
            public Int32 biSize;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biWidth;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biHeight;

            [MarshalAs(UnmanagedType.U2)]
            public Int16 biPlanes;

            [MarshalAs(UnmanagedType.U2)]
            public Int16 biBitCount;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biCompression;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biSizeImage;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biXPelsPerMeter;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biYPelsPerMeter;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biClrUsed;

            [MarshalAs(UnmanagedType.U4)]
            public Int32 biClrImportant;
        }
        /// <summary>
        /// Field order blue, green, red, reserved follows the DIB palette entry, four bytes each.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAP
        {
            /// <summary>
            /// testclass_OnNewFrame allocates a full array of this size for every frame; the pixels
            /// it displays come from activeXByteArray instead.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000000)]
            public byte[] bitMapData;
        };

        private delegate void ScreenUpdateDelegate(List<double> stepperList, List<double> extPowerList);
        private delegate void ExcelFileUpdate();
        private delegate void BitMapRefresh(Byte[] passedArray, RGBQUAD[] palette, Int32 width, Int32 height);

        //Public DataLogger object used to communicate with all the physical devices.
        public DataLogger logger;

        //System Timer variable used for creating delays.
        private System.Windows.Forms.Timer littleStepperclock = new System.Windows.Forms.Timer(); 

        //Background worker object used for sweeping the stepper.
        private BackgroundWorker littleworker;

        //Variables and list used for writing data to an Excel file.
        private ScreenUpdateDelegate ScreenUpdate;
        private ExcelFileUpdate UpdateExcelFile;
        private BitMapRefresh DoBitMapRefresh;
        private Microsoft.Office.Interop.Excel.Application excelApp;
        Workbook workbook;
        Worksheet worksheet;
        private string data;
        private object misValue = System.Reflection.Missing.Value;
        private string excelFilename;
        private string excelFilepath;
        Chart powerChart;
        Chart peakChart;
        
        //Lists for spire curve data
        private List<double> extPowerList = new List<double>();
        private List<double> stepperList = new List<double>();
        /// <summary>
        /// Milliseconds allowed for each stepper move, 30000 ms = 30 s. This becomes the stepper
        /// timer's interval when a sweep starts.
        /// </summary>
        private const int StepperSettleTime = 30000;

        //Variables associated with the stepper sweep
        private int sweepMax = 3000;
        private int sweepMin = 0;
        private int sweepSteps = 100;
        private int sweepTimeout = 30;
        /// <summary>
        /// Set on the UI thread by the timer Tick and read by the worker thread. ResetStepperTimer
        /// clears it for each step.
        /// </summary>
        private bool stepperTimerExpired = false;
        /// <summary>
        /// Shared between the UI thread and the worker. Setting it starts the loop, and clearing it
        /// (Stop button, timeout or completion) ends both the wait loop and the sweep loop.
        /// </summary>
        private bool sweeping = false;
        private bool sweepUp = false;
        private Object regValue;

        //Variables for camera byte streaming.
        private LbafwscorActiveX spiriconCamera;
        private int[] activeXArray; 
        private byte[] activeXByteArray;
        private byte[] interimByteArray;
        private bool spiriconPresent = true;
        private Bitmap imageToDisplay;
        private Image[] images;

        //Designer controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox ThermaTrackSweep_groupBox;
        private System.Windows.Forms.Button Sweep_button;
        private System.Windows.Forms.TextBox RecordFile_textBox;
        private System.Windows.Forms.Label label12;
        private DraveLia.GraphControl Stepper_GraphControl;
        private System.Windows.Forms.Button Browse_button;
        private System.Windows.Forms.CheckBox CameraInfo_checkBox;
        private System.Windows.Forms.PictureBox Image_pictureBox;
        
        [Description("Set or get the upper limit of the Thermatrack sweep")]
        public int SweepMax
        {
            set { this.sweepMax = value; }
            get { return this.sweepMax; }
        }
        [Description("Set or get the lower limit of the Thermatrack sweep")]
        public int SweepMin
        {
            set { this.sweepMin = value; }
            get { return this.sweepMin; }
        }
        [Description("Set or get the Thermatrack step size during sweep")]
        public int SweepSteps
        {
            set { this.sweepSteps = value; }
            get { return this.sweepSteps; }
        }
        [Description("Set or Get the timeout (in seconds) the code waits for the Thermatrack stepper\r"+                 
                "to arrive at the target position during sweep")]
        public int SweepTimeout
        {
            set { this.sweepTimeout = value; }
            get { return this.sweepTimeout; }
        }
        [Description("If true the sweep starts from the SweepMin position and increments by the SweepStep size to the SweepMax position\r"+
            "If false the sweepstarts from the SweepMax position and decrements by the SweepStep size to the SweepMin position")]
        public bool SweepUp
        {
            set { this.sweepUp = value; }
        }
         
        public ThermaTrackUserControl()
        {
            InitializeComponent();
            CameraInfo_checkBox.Checked = false;
            try
            {
                // Excel is started once per control and kept hidden. If this fails, excelApp stays
                // null and RecordExcelFile refuses to start a recording.
                excelApp = new ApplicationClass();

            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("This tool may not function without MS Excel installed on the system.", "MS Excel Warning", 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            // The delegates are built once here so the worker can marshal Excel, graph and image
            // updates onto the UI thread with Invoke.
            UpdateExcelFile = new ExcelFileUpdate(WriteStuffToExcel);
            ScreenUpdate = new ScreenUpdateDelegate(ScreenRefresh);
            DoBitMapRefresh = new BitMapRefresh(BitMapRefreshRoutine);
        }
        
        /// <summary>
        /// Background worker object for sweeping the stepper.  Reads the current stepper position and, if present,
        /// current power meter power reading and camera peak position.
        /// </summary>
        /// 
        private void SweepThread(object sender, DoWorkEventArgs e)
        {
            // Spins until the serial link reports connected, with no delay or timeout, so the
            // sweep does not start while the link is down.
            do {} while (!logger.iSerial.connected);

            float stepVal = 0;
            float powerVal = 0;
            float peakX = 0;
            float peakY = 0;

            int startVal;
            int endVal;

            if (sweepUp == true)
            {
                startVal = sweepMin;
                endVal = sweepMax;
            }
            else
            {
                startVal = sweepMax;
                endVal = sweepMin;
            }
            // One slot per step. With the defaults, (3000 - 0) / 100 + 1 = 31 slots. A step is
            // stored at index (count - sweepMin) / sweepSteps, so position 0 goes to slot 0 and 3000 to slot
            // 30.
            images = new Image[((sweepMax - sweepMin) / sweepSteps) + 1]; 
    
            // count advances at the end of the body, up or down by sweepSteps depending on
            // sweepUp. The loop also ends as soon as sweeping is cleared.
            for (int count = startVal; (sweepUp ? count <= endVal : count >= endVal) && sweeping; )
            {
                // Send command to the Thermatrack module to change the stepper position
                if (logger != null)
                    logger.iSerial.SendCommand("PTSTEPPOS=" + count);
                // Restarts the 30 s limit for this move only, so the timeout applies to each step,
                // not to the whole sweep.
                ResetStepperTimer();

                // Wait till stepper stops moving.
                while (sweeping == true && (int)stepVal != count && stepperTimerExpired == false )
                {
                    // Polls every 100 ms. The target counts as reached when the reported position,
                    // truncated to int, equals count. On entry stepVal still holds the previous
                    // step's reading.
                    System.Threading.Thread.Sleep(100);
                    logger.iSerial.GetParam("?PTSTEPPOS", out stepVal);
                }
                if (stepperTimerExpired)
                {
                    // After a timeout this step's readings are still recorded below.
                    // StopDataRunRecording clears sweeping, so the loop exits once this step is
                    // done.
                    System.Windows.Forms.MessageBox.Show("Thermatrack stepper failed to reach position : " + count);
                    StopDataRunRecording();
                }
                
                // Read the power if controller present.
                if (logger.usePowerMeter == true && logger.powerMeter != null)
                {
                    // The wired power meter takes precedence over the USB one. If neither is
                    // usable, powerVal keeps the last value read, or 0 before any reading.
                    logger.powerMeter.ReadPower(ref powerVal);
                }
                else if (logger.useUSBPowerMeter == true && logger.USBpowerMeter != null && logger.USBpowerMeter.connected == true)
                {
                    logger.USBpowerMeter.GetMeasurement();
                    logger.USBpowerMeter.ReadPower(ref powerVal);
                }
                
                // Read the peak location if camera present 
                if (spiriconPresent == true)
                {
                    // Without the camera, peakX and peakY stay at 0. They are only written out
                    // when camera info is recorded.
                    peakX = (float)spiriconCamera.QuantPeakLocX;
                    peakY = (float)spiriconCamera.QuantPeakLocY;
                }
                
                // build strings for output to log files and screen
                if (CameraInfo_checkBox.Checked == true)
                {
                    // data is the whole sheet as tab-separated text, header line included. Each
                    // step appends one row and WriteStuffToExcel repastes all of it at A1, so
                    // sheet row n + 1 holds step n.
                    data = data + stepVal + "\t" + powerVal + "\t" + peakX + "\t" + peakY + "\r\n";
                    images[(count - sweepMin) / sweepSteps] = Image_pictureBox.Image; //Assign image to point in array.
                    // Images are saved next to the workbook as Image<index>.bmp. The sheet macro
                    // rebuilds that name as column A / 100, so the two agree only while positions
                    // are exact multiples of 100 and the step is 100.
                    images[(count - sweepMin) / sweepSteps].Save(excelFilepath + "\\Image" + (count / sweepSteps).ToString() + ".bmp", ImageFormat.Bmp);
                }
                else
                    data = data + stepVal + "\t" + powerVal + "\r\n";
                
                // Only the plotted list gets 0 in place of infinity or NaN. The text row above
                // already holds the raw value.
                if (double.IsInfinity(powerVal) || double.IsNaN(powerVal))
                    extPowerList.Add(0);
                else
                    extPowerList.Add(powerVal);
                
                stepperList.Add(stepVal);
                // Update the Excel spreadsheet
                try 
                {
                    // Clipboard calls need an STA thread, which the BackgroundWorker thread is
                    // not, so the Excel update is marshalled to the UI thread. Failures are
                    // swallowed so one bad write does not stop the sweep.
                    this.Invoke(UpdateExcelFile);
                }
                catch (Exception) 
                {
                }
                // The graph receives every point collected so far on each step.
                this.Invoke(ScreenUpdate,new object[2] { stepperList, extPowerList });

                if (sweepUp == false)
                    count -= sweepSteps;
                else
                    count += sweepSteps;
            }
        }
        
        /// <summary>
        /// BackWorker object is done, so put the control back to its initial state.
        /// </summary>
        /// 
        private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // StopDataRunRecording does nothing once sweeping is false, so finishing after a Stop
            // or a timeout does not save and close the workbook a second time.
            StopDataRunRecording();
            Sweep_button.BackColor = SystemColors.Control;
            Sweep_button.UseVisualStyleBackColor = true;
            Sweep_button.Text = "Start Sweep";
            Sweep_button.Enabled = true;
            // Sweep_button_Click adds this handler on every start. Removing it here keeps handlers
            // from stacking up over repeated sweeps.
            littleStepperclock.Tick -= new EventHandler(littleStepperclock_Tick);
        }
        private void littleStepperclock_Tick(object sender, System.EventArgs e)
        {
            // Runs on the UI thread through the message loop. Only the worker reads the flag.
            stepperTimerExpired = true;
        }
        /// <summary>
        /// Helper routine that builds the Excel file
        /// </summary>
        /// 
        private void StopDataRunRecording()
        {
            // Only the first call per sweep does the work. sweeping is cleared straight away, so
            // later calls from the button, timeout or completion fall through.
            if ((sweeping == true))
            {
                try
                {
                    sweeping = false;
                    // Rows 2 to 32 are the 31 data rows of the default sweep, with the header in
                    // row 1 left out. Sorting ascending on column A puts a downward sweep into
                    // increasing position order for the chart.
                    Range cell = worksheet.get_Range("A2", "B32");
                    cell.Sort(cell.Columns[1, misValue], XlSortOrder.xlAscending, misValue, misValue, XlSortOrder.xlAscending, misValue, XlSortOrder.xlAscending, XlYesNoGuess.xlNo, misValue, misValue, XlSortOrientation.xlSortColumns, XlSortMethod.xlPinYin, XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal);
                    powerChart.SetSourceData(cell, XlRowCol.xlColumns);
                    Series serial1Series = (Series)powerChart.SeriesCollection(1);
                    serial1Series.Name = "Power(W)";
                    if (CameraInfo_checkBox.Checked == true)
                    {
                        Range cell2 = worksheet.get_Range("A2", "D32");
                        // A2:D32 brings in the power column B as the first series. It is deleted
                        // so that X and Y become series 1 and 2.
                        peakChart.SetSourceData(cell2, XlRowCol.xlColumns);
                        Series powerSeries = (Series)peakChart.SeriesCollection(1);
                        powerSeries.Delete();
                        Series spire1Series = (Series)peakChart.SeriesCollection(1);
                        spire1Series.Name = "X";
                        Series spire2Series = (Series)peakChart.SeriesCollection(2);
                        spire2Series.Name = "Y";
                        // The macro finds this picture control by the name visibleImage, so the
                        // name must stay in step with the VBA text.
                        Microsoft.Office.Interop.Excel.Shape shp = worksheet.Shapes.AddOLEObject("Forms.Image.1", misValue, misValue, misValue, misValue, misValue, misValue, 400, 320, 380, 380);
                        shp.Name = "visibleImage";
                        try 
                        {
                            //Add excel buttons 
                            Microsoft.Office.Interop.Excel.Shape shpButton = worksheet.Shapes.AddFormControl(Microsoft.Office.Interop.Excel.XlFormControl.xlButtonControl, 260, 550, 100, 25);
                            shpButton.TextFrame.Characters().Text = "previous Image";
                            Microsoft.Office.Interop.Excel.Shape shpButton2 = worksheet.Shapes.AddFormControl(Microsoft.Office.Interop.Excel.XlFormControl.xlButtonControl, 260, 600, 100, 25);
                            shpButton2.TextFrame.Characters().Text = "next Image";
                            
                            Microsoft.Vbe.Interop.VBComponent oModule;
                            // Adding a module through VBProject throws when Excel does not allow
                            // programmatic access to the VBA project. The catch then leaves the
                            // file with the buttons but without their macros.
                            oModule = workbook.VBProject.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
                            // counter is a row offset where row = counter + 1, so counter 1 is row
                            // 2, the first data row. prevImage never goes below counter 1, and
                            // nextImage stops at counter 31 (row 32) or at a row whose column B is
                            // empty. Each move selects A:E of the row and loads the image named
                            // from column A / 100.
                            String code = "Dim counter As Integer\r\nSub prevImage()\r\n" +
                                          "If counter = 0 Then\r\n\tcounter = 1\r\nEnd If\r\ncounter = counter - 1 \r\n" +
                                          "If counter <> 0 Then\r\n\tRange(\"A\" & LTrim(Str(counter + 1)) & \":E\" & LTrim(Str(counter + 1))).Select\r\n" +
                                          "\tWith ActiveSheet.OLEObjects(\"visibleImage\")\r\n\t\t.Object.Picture = LoadPicture(ThisWorkbook.Path & \"\\Image\" & " +
                                          "LTrim(Str(Range(\"A\" & LTrim(Str(counter + 1))).Value / 100)) & \".bmp\")\r\n\tEnd With\r\nElse counter = counter + 1\r\nEnd If\r\nEnd sub\r\n" +
                                          "\r\nSub nextImage()\r\ncounter = counter + 1 \r\n" + 
                                          "If counter <> 32 And Range(\"B\" & LTrim(Str(counter + 1))).Value <> Empty Then\r\n\tRange(\"A\" & LTrim(Str(counter + 1)) & \":E\" & LTrim(Str(counter + 1))).Select\r\n" +
                                          "\tWith ActiveSheet.OLEObjects(\"visibleImage\")\r\n\t\t.Object.Picture = LoadPicture(ThisWorkbook.Path & \"\\Image\" & " +
                                          "LTrim(Str(Range(\"A\" & LTrim(Str(counter + 1))).Value / 100)) & \".bmp\")\r\n\tEnd With\r\nElse counter = counter - 1\r\nEnd If\r\nEnd sub";

                            oModule.CodeModule.AddFromString(code);
                            
                            //Attach buttons to code.
                            shpButton2.OnAction = "nextImage";
                            shpButton.OnAction = "prevImage";
                        }
                        catch (Exception) 
                        {
                            System.Windows.Forms.MessageBox.Show("Your system's Excel application is not correctly configured to create the Production Excel file. \r\n" +
                                "The file has been created but is not fully functional.\r\n\r\nPlease refer to http://support.microsoft.com/kb/282830", "Production File warning", 
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        }
                    }
                }
                catch (Exception eeee)
                {
                    System.Windows.Forms.MessageBox.Show("A problem occurred while creating the Production Excel file : \r\n\r\n" + eeee.Message, "Production File error",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                finally
                {
                    // The finally saves and closes the workbook even when the chart or macro setup
                    // above failed.
                    workbook.Save();
                    workbook.Close(false, misValue, misValue);
                    Sweep_button.BackColor = SystemColors.Control;
                    Sweep_button.UseVisualStyleBackColor = true;
                    Sweep_button.Text = "Sweep";
                    sweeping = false;
                }
            }
        }
        /// <summary>
        /// Method used to populate a Bitmap with image data stored in a static file.
        /// </summary>
        /// 
        private void testclass_OnNewFrame_DUMMY()
        {
            // Test path that loads a fixed file instead of a camera frame.
            Bitmap originalImage = new Bitmap(@"c:\Temp\Images\RedLaserLight.bmp", false);
            MemoryStream aMemoryStream = new MemoryStream();
            originalImage.Save(aMemoryStream,ImageCodecInfo.GetImageEncoders()[0],null);
            // ToArray still returns the contents after Close, so the bytes can be taken after the
            // stream is closed.
            aMemoryStream.Close();
            byte[] aByteArray = aMemoryStream.ToArray();
            MemoryStream anotherMemoryStream = new MemoryStream();
            anotherMemoryStream.Write(aByteArray, 0, aByteArray.Length);
            anotherMemoryStream.Position = 0;
            // A Bitmap built from a stream needs that stream for its lifetime, so
            // anotherMemoryStream is left open.
            Bitmap anotherOriginalImage = new Bitmap(anotherMemoryStream);
            Image_pictureBox.Image = resizeImage(anotherOriginalImage, new Size(100, 100));
        }
        /// <summary>
        /// Method used to populate a Bitmap with image data taken from the camera over the OnNewFrame event.
        /// </summary>
        /// 
        private void testclass_OnNewFrame()
        {
            // The camera Bitmap property is an int array. Ints 0 to 9 hold the header fields, ints
            // 10 onward hold the palette, and the pixel bytes follow. 10 + 256 = 266 ints = 1064
            // bytes, the offset where the pixels start.
            BITMAPINFO bminfo = new BITMAPINFO();
            // header object with image info
            bminfo.header = new BITMAPINFOHEADER();
            // image color palette
            bminfo.paletteArray = new RGBQUAD[256];
            // image data
            bminfo.pixelData = new BITMAP();
            bminfo.pixelData.bitMapData = new byte[1000000];
            
            Object activeXBitmap = new Object();
            // get the byte stream from the camera
            activeXBitmap = spiriconCamera.Bitmap;
            // initialise the int array from the camera
            activeXArray = new int[((Int32[])activeXBitmap).Length];
            // put the int array from the camera into the local int array
            activeXArray = (Int32[])activeXBitmap;
            // populate the header struct from the int array
            bminfo.header.biSize = activeXArray[0];
            bminfo.header.biWidth = activeXArray[1];
            // A negative height in a DIB header marks a top-down image. Math.Abs gives the Bitmap
            // constructor the positive height it requires.
            bminfo.header.biHeight = Math.Abs(activeXArray[2]);
            bminfo.header.biPlanes = (Int16)activeXArray[3];
            // Forced to 8 bits to match the Format8bppIndexed bitmap built in
            // BitMapRefreshRoutine.
            bminfo.header.biBitCount = (Int16)8;
            bminfo.header.biCompression = activeXArray[4];
            bminfo.header.biSizeImage = activeXArray[5];
            bminfo.header.biXPelsPerMeter = activeXArray[6];
            bminfo.header.biYPelsPerMeter = activeXArray[7];
            bminfo.header.biClrUsed = activeXArray[8];
            bminfo.header.biClrImportant = activeXArray[9];
            int count = 10;
            // populate the 256 element color palette from the int array
            for (int i = 0; i < 255; i++)
            {
                byte[] buf = new byte[4];
                buf = BitConverter.GetBytes(activeXArray[count]);
                // The lowest byte of each palette int goes to red, the next to green and the next
                // to blue. The top byte is ignored.
                bminfo.paletteArray[i].rgbRed = buf[0];
                bminfo.paletteArray[i].rgbGreen = buf[1];
                bminfo.paletteArray[i].rgbBlue = buf[2];
                count++;
            }
            // convert the int array into a byte array
            interimByteArray = new byte[((Int32[])activeXBitmap).Length * 4];
            for (int i = 0; i < ((Int32[])activeXBitmap).Length; i++)
            {
                byte[] buf = new byte[4];
                buf = BitConverter.GetBytes(activeXArray[i]);
                interimByteArray[i * 4] = buf[0];
                interimByteArray[i * 4 + 1] = buf[1];
                interimByteArray[i * 4 + 2] = buf[2];
                interimByteArray[i * 4 + 3] = buf[3];
            }
            // shift the bytearray by 1064 elements which is the size of the info in the struct
            activeXByteArray = new byte[((Int32[])activeXBitmap).Length * 4 - 1064];
            // The result holds only pixel bytes, length × 4 - 1064 of them.
            for (int i = 0; i < interimByteArray.Length - 1064; i++)
            {
                activeXByteArray[i] = interimByteArray[i + 1064];
            }
            // plug the data into the bitmap and update the control
            this.Invoke(DoBitMapRefresh, new object[4] { activeXByteArray, bminfo.paletteArray, bminfo.header.biWidth, bminfo.header.biHeight });
        }
        /// <summary>
        /// Method used to create the Excel file with its header line and charts and save it to the selected file.
        /// </summary>
        /// 
        private bool RecordExcelFile()
        {
            // data is reset here and becomes the full sheet text for the whole sweep. The header
            // row has four columns with camera info and two without, each followed by a tab.
            data = "";
            // Setup the excel file header line based on present devices.
            if (CameraInfo_checkBox.Checked)
            {
                data = data + "Stepper Position" + "\t"  + "External Power Meter" + "\t" + "Peak X position" + "\t" + "Peak Y position" + "\t" + "\r\n";
            }
            else
                data = data + "Stepper Position" + "\t" + "External Power Meter" + "\t" + "\r\n";
            // start excel
            if (excelApp != null)
            {
                excelApp.Visible = false;
                // Alerts are off so SaveAs over an existing file does not prompt. The overwrite
                // was already confirmed in Sweep_button_Click.
                excelApp.DisplayAlerts = false;

                workbook = excelApp.Workbooks.Add(XlWBATemplate.xlWBATWorksheet);
                worksheet = (Worksheet)workbook.ActiveSheet;

                // Pasting tab-separated text at A1 splits it into cells, one column per tab and
                // one row per line. This replaces whatever the user had on the clipboard.
                Clipboard.Clear();
                Clipboard.SetText(data);
                worksheet.Paste(worksheet.Cells[1, 1], false);

                worksheet.Columns.AutoFit();

                ChartObjects chartobjs = (ChartObjects)worksheet.ChartObjects(System.Type.Missing);
                //create the power chart object
                ChartObject powerChartObj = chartobjs.Add(400, 10, 750, 300);
                powerChart = powerChartObj.Chart;
                //Get Y axis reference and enter text to specify axis
                Axis powerValueAxis = (Axis)powerChart.Axes(XlAxisType.xlValue, XlAxisGroup.xlPrimary);
                powerValueAxis.HasTitle = true;
                powerValueAxis.AxisTitle.Text = "Power(W)";
                //Get X axis reference and enter text to specify axis
                Axis powerCategoryAxis = (Axis)powerChart.Axes(XlAxisType.xlCategory, XlAxisGroup.xlPrimary);
                powerCategoryAxis.HasTitle = true;
                powerCategoryAxis.AxisTitle.Text = "Stepper Position";
                //set the type of chart
                powerChart.ChartType = XlChartType.xlXYScatterSmooth;

                if (CameraInfo_checkBox.Checked == true)
                {
                    //create the peak chart object
                    ChartObject peakChartObj = chartobjs.Add(800, 320, 350, 380);
                    peakChart = peakChartObj.Chart;
                    //Get Y axis reference and enter text to specify axis
                    Axis peakValueAxis = (Axis)peakChart.Axes(XlAxisType.xlValue, XlAxisGroup.xlPrimary);
                    peakValueAxis.HasTitle = true;
                    peakValueAxis.AxisTitle.Text = "X-Y Position";
                    //Get X axis reference and enter text to specify axis
                    Axis peakCategoryAxis = (Axis)peakChart.Axes(XlAxisType.xlCategory, XlAxisGroup.xlPrimary);
                    peakCategoryAxis.HasTitle = true;
                    peakCategoryAxis.AxisTitle.Text = "Stepper Position";
                    //set the type of chart
                    peakChart.ChartType = XlChartType.xlXYScatterSmooth;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("ERROR: EXCEL couldn't be started!");
                return false;
            }
            //if there is something in the textbox for save file name, save to the filename contained in the textbox.
            if (RecordFile_textBox.Text != null)
            {
                try
                {
                    // Saved in the Excel 97-2003 format, which matches the .xls name and keeps the
                    // image-browsing module added at the end.
                    workbook.SaveAs(RecordFile_textBox.Text,
                    XlFileFormat.xlExcel8, null, null, false, false,
                        XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlLocalSessionChanges,
                            null, null, null, null);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show(RecordFile_textBox.Text + " is currently inaccessible", "Excel File error",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1,
                        System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
            //if there is nothing in the textbox, give alert dialog.
	        else
            {
		        System.Windows.Forms.MessageBox.Show("Please select or create a file to save the data.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Method that does the actual writing of data during thermatrack sweep to the Excel file.
        /// </summary>
        /// 
        private void WriteStuffToExcel()
        {
            // Repastes the entire text every step, overwriting the earlier rows with the same
            // content, then saves the workbook.
            Clipboard.Clear();
            Clipboard.SetText(data);
            worksheet.Paste(worksheet.Cells[1, 1], false);
            workbook.Save();
        }
        /// <summary>
        /// Method used to find where the user wishes data to be saved to.
        /// </summary>
        /// 
        private void Browse_button_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            // Starts the dialog in the folder of the current path: C:\data\run.xls gives C:\data,
            // with the file name and its backslash removed.
            if (RecordFile_textBox.Text != "")
            {
                //split file name out of text box.
                string possibleFilePath = RecordFile_textBox.Text;
                string[] pathBits = possibleFilePath.Split('\\');
                string justTheFile = pathBits[pathBits.Length - 1];
                //Strip out the filename & the \
                int separatorIndex = RecordFile_textBox.Text.IndexOf(justTheFile) - 1;
                saveFileDialog1.InitialDirectory = separatorIndex >= 0 ? RecordFile_textBox.Text.Remove(separatorIndex) : System.Environment.CurrentDirectory;
            }
            else
                saveFileDialog1.InitialDirectory = System.Environment.CurrentDirectory;

            saveFileDialog1.Filter = "Excel files (*.xls)|*.xls";
            saveFileDialog1.FilterIndex = 1;
            // Overwriting is checked later in Sweep_button_Click, so the dialog does not ask.
            saveFileDialog1.OverwritePrompt = false;
            saveFileDialog1.RestoreDirectory = true;
            //open a text file for saving information selected by the user, the text file is tab delimited.
            if ((saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK))
            {
                //if file exists go to that file else create new text file for storing of info.  If file exists, create 
                //marker in the saved data to show new data.
                if (saveFileDialog1.FileName != "")
                {
                    RecordFile_textBox.Text = saveFileDialog1.FileName;
                    RecordFile_textBox.SelectionStart = RecordFile_textBox.Text.Length;
                    RecordFile_textBox.ScrollToCaret();

                }
            }
        }
        /// <summary>
        /// Method that kicks off the thermatrack stepper sweep.
        /// </summary>
        private void Sweep_button_Click(object sender, EventArgs e)
        {
            // do not run without a logger object
            if (logger == null)
                return;
            
            // Clear the thermatrack sweep graph and the print the x & y labels
            Stepper_GraphControl.xMax = 3000;
            Stepper_GraphControl.xMin = 0;
            // The plot area is fixed at 0 to 3000 on x and 0 to 20 W on y, whatever SweepMin and
            // SweepMax are set to.
            Stepper_GraphControl.SetArea(0, 3000, 0, 20);
            Stepper_GraphControl.ClearPoints();
            Stepper_GraphControl.Invalidate();

            if (sweeping == false)
            {
                if (littleworker.IsBusy) return;
                // Clear the data arrays
                stepperList.Clear();
                extPowerList.Clear();

                // Check if the file exists, checkinf for overwrite of data.
                DialogResult confirmation = DialogResult.Yes;
                string possibleFilePath = RecordFile_textBox.Text;
                string[] pathBits = possibleFilePath.Split('\\');
                excelFilename = pathBits[pathBits.Length - 1];
                // excelFilepath is the folder of the workbook. The camera images are written
                // there, and the sheet macro loads them from ThisWorkbook.Path.
                int separatorIndex = RecordFile_textBox.Text.IndexOf(excelFilename) - 1;
                excelFilepath = separatorIndex >= 0 ? RecordFile_textBox.Text.Remove(separatorIndex) : System.Environment.CurrentDirectory;
                if (File.Exists(RecordFile_textBox.Text))
                    confirmation = MessageBox.Show(this, excelFilename + " already exists. Do you want to overwrite this file with new data ?",
                                                    "File Exists Warning", MessageBoxButtons.YesNo);

                // Only names ending in .xls or .XLS start a sweep. RecordExcelFile runs only when
                // the extension passes.
                if (confirmation == DialogResult.Yes)
                {
                    // kick off the data recording
                    if ((excelFilename.EndsWith(".XLS") || excelFilename.EndsWith(".xls")) && RecordExcelFile())
                    {
                         // Set the local registry keys to remember last entered values and setup sweep.
                        Registry.SetValue(DataLogger.regKey, "TaliskerProductionToolPath", RecordFile_textBox.Text);
                      
                        Sweep_button.BackColor = Color.LightCoral;
                        Sweep_button.Text = "Stop Sweep";
                        sweeping = true;

                        // The timer is started before its Tick handler is attached. Every step
                        // uses the same 30 s interval.
                        littleStepperclock.Interval = StepperSettleTime;
                        littleStepperclock.Start();
                        littleStepperclock.Tick += new EventHandler(littleStepperclock_Tick);

                        littleworker.RunWorkerAsync();
                    }
                }
            }
            else
            {
                // Stopping from the button saves and closes the workbook at once. The worker then
                // leaves its loop because sweeping is false.
                StopDataRunRecording();
                Sweep_button.BackColor = SystemColors.Control;
                Sweep_button.UseVisualStyleBackColor = true;
                Sweep_button.Text = "Sweep";
                sweeping = false;
            }
        }
        /// <summary>
        /// Delegate for updating the graph of data collected during sweep.
        /// </summary>
        /// 
        private void ScreenRefresh(List<double> stepperList, List<double> extPowerList)
        {
            // You need to check if we need to cater for invoking - and if we do, call invoke, not the delegate.
            if (this.InvokeRequired)
            {
                // This is called through Invoke from the worker, so it runs on the UI thread and
                // takes the else branch.
                ScreenUpdate = new ScreenUpdateDelegate(ScreenRefresh);
                this.Invoke(ScreenUpdate);
            }
            else
            {

                try
                {
                    // AddPoints errors are swallowed so a drawing failure does not interrupt the
                    // sweep.
                    Stepper_GraphControl.AddPoints(stepperList, extPowerList, GraphControl.LineStyle.Dot, Color.Yellow, "");
                }
                catch (Exception) { }

                Stepper_GraphControl.SetArea(0, 3000, 0, 20);
                Stepper_GraphControl.title = "Output Power(W) v Stepper Position";
                Stepper_GraphControl.Invalidate();
            }
        }
        /// <summary>
        /// Delegate for updating the Spiricon bitmap from data collected during sweep.
        /// </summary>
        /// 
        private void BitMapRefreshRoutine(Byte[] passedArray, RGBQUAD[] palette, Int32 width, Int32 height)
        {
            // Runs on the UI thread through Invoke, because it sets the PictureBox image.
            imageToDisplay = ConvertArrayToBitmap(passedArray, palette, width, height, PixelFormat.Format8bppIndexed);
            Image_pictureBox.Image = resizeImage(imageToDisplay, new Size(500, 500));
        }
        /// <summary>
        /// Method to convert the raw bitmap data from the camera into a viewable bitmap.
        /// </summary>
        /// 
        private Bitmap ConvertArrayToBitmap(Byte[] data, RGBQUAD[] palette, Int32 width, Int32 height, PixelFormat format)
        {
            // data is copied straight to Scan0 as one block. It must be laid out with the bitmap's
            // stride (width rounded up to a multiple of 4 for 8 bpp, e.g. 642 gives 644) and be no
            // longer than stride × height.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, format);
            // lock the bits in the bitmap and update them with the pixeldata
            System.Drawing.Imaging.BitmapData imageData = bitmap.LockBits(
                new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            System.Runtime.InteropServices.Marshal.Copy(data, 0, imageData.Scan0, data.Length);
            bitmap.UnlockBits(imageData);
            // add the colors to the small palette provided in the standard spiricon header in passed array 
            System.Drawing.Imaging.ColorPalette pal = bitmap.Palette;
            for (int i = 0; i < 256; i++)
                pal.Entries[i] = System.Drawing.Color.FromArgb(palette[i].rgbRed, palette[i].rgbGreen, palette[i].rgbBlue);
            bitmap.Palette = pal;
            //return the bitmap to the delegate subroutine
            return bitmap;
        }
        /// <summary>
        /// Resizes the bitmap so that the magnification level is acceptable
        /// </summary>
        /// 
        private static Image resizeImage(Image imgToResize, Size size)
        {
            // Scales by the smaller of the two ratios to keep the aspect ratio inside size.
            // Example: 640 × 480 into 500 × 500 gives ratios 0.78125 and 1.0417, so 0.78125 is
            // used and the result is 500 × 375. Sizes are truncated to int.
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);
            
            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage((Image)b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return (Image)b;
        }
        /// <summary>
        /// Restarts the timer that limits how long the stepper may take to reach its position
        /// </summary>
        /// 
        private void ResetStepperTimer()
        {
            // Stop then Start restarts the interval from zero, so each step gets the full 30 s.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ResetStepperTimer));
                return;
            }
            stepperTimerExpired = false;
            littleStepperclock.Stop();
            littleStepperclock.Start();
        }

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.ThermaTrackSweep_groupBox = new System.Windows.Forms.GroupBox();
            this.Image_pictureBox = new System.Windows.Forms.PictureBox();
            this.CameraInfo_checkBox = new System.Windows.Forms.CheckBox();
            this.Browse_button = new System.Windows.Forms.Button();
            this.RecordFile_textBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.Sweep_button = new System.Windows.Forms.Button();
            this.Stepper_GraphControl = new DraveLia.GraphControl();
            this.ThermaTrackSweep_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Image_pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // ThermaTrackSweep_groupBox
            // 
            this.ThermaTrackSweep_groupBox.Controls.Add(this.Image_pictureBox);
            this.ThermaTrackSweep_groupBox.Controls.Add(this.CameraInfo_checkBox);
            this.ThermaTrackSweep_groupBox.Controls.Add(this.Browse_button);
            this.ThermaTrackSweep_groupBox.Controls.Add(this.RecordFile_textBox);
            this.ThermaTrackSweep_groupBox.Controls.Add(this.label12);
            this.ThermaTrackSweep_groupBox.Controls.Add(this.Sweep_button);
            this.ThermaTrackSweep_groupBox.Location = new System.Drawing.Point(14, 690);
            this.ThermaTrackSweep_groupBox.Name = "ThermaTrackSweep_groupBox";
            this.ThermaTrackSweep_groupBox.Size = new System.Drawing.Size(912, 118);
            this.ThermaTrackSweep_groupBox.TabIndex = 3;
            this.ThermaTrackSweep_groupBox.TabStop = false;
            this.ThermaTrackSweep_groupBox.Text = "ThermaTrack Sweep";
            // 
            // Image_pictureBox
            // 
            this.Image_pictureBox.Location = new System.Drawing.Point(6, 62);
            this.Image_pictureBox.Name = "Image_pictureBox";
            this.Image_pictureBox.Size = new System.Drawing.Size(53, 50);
            this.Image_pictureBox.TabIndex = 22;
            this.Image_pictureBox.TabStop = false;
            this.Image_pictureBox.Visible = false;
            // 
            // CameraInfo_checkBox
            // 
            this.CameraInfo_checkBox.AutoSize = true;
            this.CameraInfo_checkBox.Location = new System.Drawing.Point(773, 34);
            this.CameraInfo_checkBox.Name = "CameraInfo_checkBox";
            this.CameraInfo_checkBox.Size = new System.Drawing.Size(119, 17);
            this.CameraInfo_checkBox.TabIndex = 21;
            this.CameraInfo_checkBox.Text = "Record camera info";
            this.CameraInfo_checkBox.UseVisualStyleBackColor = true;
            // 
            // Browse_button
            // 
            this.Browse_button.Location = new System.Drawing.Point(671, 31);
            this.Browse_button.Name = "Browse_button";
            this.Browse_button.Size = new System.Drawing.Size(75, 23);
            this.Browse_button.TabIndex = 20;
            this.Browse_button.Text = "Browse";
            this.Browse_button.UseVisualStyleBackColor = true;
            this.Browse_button.Click += new System.EventHandler(this.Browse_button_Click);
            // 
            // RecordFile_textBox
            // 
            this.RecordFile_textBox.Location = new System.Drawing.Point(84, 33);
            this.RecordFile_textBox.Name = "RecordFile_textBox";
            this.RecordFile_textBox.Size = new System.Drawing.Size(561, 20);
            this.RecordFile_textBox.TabIndex = 19;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(21, 36);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 13);
            this.label12.TabIndex = 18;
            this.label12.Text = "Record to:";
            // 
            // Sweep_button
            // 
            this.Sweep_button.Location = new System.Drawing.Point(376, 73);
            this.Sweep_button.Name = "Sweep_button";
            this.Sweep_button.Size = new System.Drawing.Size(166, 23);
            this.Sweep_button.TabIndex = 0;
            this.Sweep_button.Text = "Start Sweep";
            this.Sweep_button.UseVisualStyleBackColor = true;
            this.Sweep_button.Click += new System.EventHandler(this.Sweep_button_Click);
            // 
            // Stepper_GraphControl
            // 
            this.Stepper_GraphControl.BlackBackground = true;
            this.Stepper_GraphControl.Location = new System.Drawing.Point(14, 17);
            this.Stepper_GraphControl.Name = "Stepper_GraphControl";
            this.Stepper_GraphControl.ShowGrid = true;
            this.Stepper_GraphControl.Size = new System.Drawing.Size(912, 657);
            this.Stepper_GraphControl.TabIndex = 7;
            // 
            // ThermaTrackUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Stepper_GraphControl);
            this.Controls.Add(this.ThermaTrackSweep_groupBox);
            this.Name = "ThermaTrackUserControl";
            this.Size = new System.Drawing.Size(940, 820);
            this.Load += new System.EventHandler(this.ThermaTrackUserControl_Load);
            this.ThermaTrackSweep_groupBox.ResumeLayout(false);
            this.ThermaTrackSweep_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Image_pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }            
}
