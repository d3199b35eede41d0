#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using Microsoft.Win32;
using CommsLibrary;

namespace BaseGui
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class DataLogger
	{
		/// <summary>
		/// Thread-safe method of raising text on the system for debugging puposes
		/// </summary>
		private DebugTextDelegate debugTextHandler;
		public event DebugTextDelegate OnDebugText
        {
            add
            {
                DebugTextDelegate debugTextDelegate = this.debugTextHandler;
                DebugTextDelegate debugTextDelegate2;
                do
                {
                    debugTextDelegate2 = debugTextDelegate;
                    // Lock-free subscribe: build a new combined delegate and swap it in only if
                    // the field still holds the value that was read, otherwise retry with the
                    // newer value, so concurrent add/remove calls never lose a subscriber.
                    DebugTextDelegate value2 = (DebugTextDelegate)Delegate.Combine(debugTextDelegate2, value);
                    // CompareExchange returns the value that was in the field; if it differs from
                    // the snapshot, another thread changed the list and the loop runs again.
                    debugTextDelegate = Interlocked.CompareExchange<DebugTextDelegate>(ref this.debugTextHandler, value2, debugTextDelegate2);
                }
                while ((object)debugTextDelegate != (object)debugTextDelegate2);
            }

            remove
            {
                DebugTextDelegate debugTextDelegate = this.debugTextHandler;
                DebugTextDelegate debugTextDelegate2;
                do
                {
                    debugTextDelegate2 = debugTextDelegate;
                    // Same compare-and-swap retry as add; removing a handler that was never added
                    // leaves the list unchanged.
                    DebugTextDelegate value2 = (DebugTextDelegate)Delegate.Remove(debugTextDelegate2, value);
                    debugTextDelegate = Interlocked.CompareExchange<DebugTextDelegate>(ref this.debugTextHandler, value2, debugTextDelegate2);
                }
                while ((object)debugTextDelegate != (object)debugTextDelegate2);
            }
        }

		public void DebugText(NotificationDetails.Level level, string text)
		{
			if (debugTextHandler != null)
				debugTextHandler(level, text);
		}

		public const string regKey = "HKEY_CURRENT_USER\\Software\\Solrovio\\SolrovioGui";
		// Database setting holding the systemID whose heartbeat this program enabled.
		public const string INTERNET_CONTROL = "savedHearbeatId";
		public const string oldRegKey1 = "HKEY_LOCAL_MACHINE\\Software\\Solrovio\\AviaGui";
		public const string oldRegKey2 = "HKEY_CURRENT_USER\\Software\\Solrovio\\AviaGui";
		/// <summary>
		/// The GUI's own key, where the command prompt keeps its logging settings.
		/// </summary>
		public const string guiRegKey = regKey;
		/// <summary>
		/// Folder of the device's web server holding the logged history (per serial number, then
		/// per parameter). The device's real folder name is not in this tree.
		/// </summary>
		public const string oldDataPath = "/OldData/";

		public ConnectionModes connectionMode = ConnectionModes.Disconnected;

		internal ConnectionModes CurrentConnectionMode
		{
			get { return connectionModeState; }
			private set { connectionModeState = value; }
		}
		
		public SqlCeWrapper sqlCe = new SqlCeWrapper();

		//These properties define if or how the program should connect, and are set as preferences.
		ConnectionModes connectionModeState = ConnectionModes.Disconnected;
		int OfflineSystemId = -1;
		SqlCeWrapper.Products OfflineProductId = SqlCeWrapper.Products.none;
		string OfflineName = "";
		internal int lastSerialNumberIndex = -1;
		internal string lastConnectionString = "";
		public NewData paramsList;
		/// <summary>
		/// How often should a query to the laser be sent to see if the EP bit is high?
		/// <para> Only take action as defined in the dataSetup class </para>
		/// </summary>
		public int periodEP=1;
		/// <summary>
		/// How often will we check the laser for latest data, while being we are actively looking for the EP bit?
		/// </summary>
		public int periodNonEP=5;
		/// <summary>
		/// How often will we save non-EP data snapshots to the database? If set to 0, don't record database data.
		/// </summary>
		public int databasePeriod=0;
		/// <summary>
		/// Should old data be purged from the database?
		/// <para> Don't purge data the first time around, when all tables are created </para>
		/// </summary>
		public bool purgeOldData = true;
		/// <summary>
		/// If there's any possibility of loss of contact between Database and laser beyond this time, reconnect to the laser
		/// </summary>
		public int connectionTimeout = 25;

		//These properties are populated by various database reads upon connection
		public SqlCeWrapper.Products productID = SqlCeWrapper.Products.none;
		public string productDescription = "";
        string cachedProductName = "";
        
        public int systemID=-1;
		/// <summary>
		/// Product-specific ID that defines how to read the EPROM of the device
		/// </summary>
		public SqlCeWrapper.EpromMaps epromMapID;

		/// <summary>
		/// Instruct data logger to reconnect the database when this is set
		/// </summary>
		public bool reconnect = false;
		bool connectionInProgress = false;

		Thread logThread;
		public bool runLogThread = true;
		public bool logThreadRunning = false;
		public bool collectingData = true;
		/// <summary>
		/// Set to false to avoid additional ack messages
		/// </summary>
		public bool collectingDataAck = false;
		public int pauseLog = 0;
		public int pausePurge = 0;//Pause purge process by the same amount as log process
        public DateTime logStartTime;
		private NewDataDelegate newDataHandler;
		public event NewDataDelegate newDataEvent
		{
			add
			{
				NewDataDelegate newDataDelegate = this.newDataHandler;
				NewDataDelegate newDataDelegate2;
				do
				{
					newDataDelegate2 = newDataDelegate;
					NewDataDelegate value2 = (NewDataDelegate)Delegate.Combine(newDataDelegate2, value);
					// Same lock-free compare-and-swap pattern as OnDebugText, so the UI and worker
					// threads can subscribe at any time.
					newDataDelegate = Interlocked.CompareExchange<NewDataDelegate>(ref this.newDataHandler, value2, newDataDelegate2);
				}
				while (newDataDelegate != newDataDelegate2);
			}
			remove
			{
				NewDataDelegate newDataDelegate = this.newDataHandler;
				NewDataDelegate newDataDelegate2;
				do
				{
					newDataDelegate2 = newDataDelegate;
					NewDataDelegate value2 = (NewDataDelegate)Delegate.Remove(newDataDelegate2, value);
					newDataDelegate = Interlocked.CompareExchange<NewDataDelegate>(ref this.newDataHandler, value2, newDataDelegate2);
				}
				while (newDataDelegate != newDataDelegate2);
			}
		}
		
		
        private ConnectionDelegate connectionHandler;
		public event ConnectionDelegate connectionEvent
		{
			add
			{
				ConnectionDelegate connectionDelegate = this.connectionHandler;
				ConnectionDelegate connectionDelegate2;
				do
				{
					connectionDelegate2 = connectionDelegate;
					ConnectionDelegate value2 = (ConnectionDelegate)Delegate.Combine(connectionDelegate2, value);
					connectionDelegate = Interlocked.CompareExchange<ConnectionDelegate>(ref this.connectionHandler, value2, connectionDelegate2);
				}
				while (connectionDelegate != connectionDelegate2);
			}
			remove
			{
				ConnectionDelegate connectionDelegate = this.connectionHandler;
				ConnectionDelegate connectionDelegate2;
				do
				{
					connectionDelegate2 = connectionDelegate;
					ConnectionDelegate value2 = (ConnectionDelegate)Delegate.Remove(connectionDelegate2, value);
					connectionDelegate = Interlocked.CompareExchange<ConnectionDelegate>(ref this.connectionHandler, value2, connectionDelegate2);
				}
				while (connectionDelegate != connectionDelegate2);
			}
		}

        private SerialNumberDelegate serialNumberHandler;
		public event SerialNumberDelegate serialNumberEvent
		{
			add
			{
				SerialNumberDelegate serialNumberDelegate = this.serialNumberHandler;
				SerialNumberDelegate serialNumberDelegate2;
				do
				{
					serialNumberDelegate2 = serialNumberDelegate;
					SerialNumberDelegate value2 = (SerialNumberDelegate)Delegate.Combine(serialNumberDelegate2, value);
					serialNumberDelegate = Interlocked.CompareExchange<SerialNumberDelegate>(ref this.serialNumberHandler, value2, serialNumberDelegate2);
				}
				while (serialNumberDelegate != serialNumberDelegate2);
			}
			remove
			{
				SerialNumberDelegate serialNumberDelegate = this.serialNumberHandler;
				SerialNumberDelegate serialNumberDelegate2;
				do
				{
					serialNumberDelegate2 = serialNumberDelegate;
					SerialNumberDelegate value2 = (SerialNumberDelegate)Delegate.Remove(serialNumberDelegate2, value);
					serialNumberDelegate = Interlocked.CompareExchange<SerialNumberDelegate>(ref this.serialNumberHandler, value2, serialNumberDelegate2);
				}
				while (serialNumberDelegate != serialNumberDelegate2);
			}
		}

        private NewConnectionDelegate newConnectionHandler;
		public event NewConnectionDelegate newConnectionEvent
		{
			add
			{
				NewConnectionDelegate newConnectionDelegate = this.newConnectionHandler;
				NewConnectionDelegate newConnectionDelegate2;
				do
				{
					newConnectionDelegate2 = newConnectionDelegate;
					NewConnectionDelegate value2 = (NewConnectionDelegate)Delegate.Combine(newConnectionDelegate2, value);
					newConnectionDelegate = Interlocked.CompareExchange<NewConnectionDelegate>(ref this.newConnectionHandler, value2, newConnectionDelegate2);
				}
				while (newConnectionDelegate != newConnectionDelegate2);
			}
			remove
			{
				NewConnectionDelegate newConnectionDelegate = this.newConnectionHandler;
				NewConnectionDelegate newConnectionDelegate2;
				do
				{
					newConnectionDelegate2 = newConnectionDelegate;
					NewConnectionDelegate value2 = (NewConnectionDelegate)Delegate.Remove(newConnectionDelegate2, value);
					newConnectionDelegate = Interlocked.CompareExchange<NewConnectionDelegate>(ref this.newConnectionHandler, value2, newConnectionDelegate2);
				}
				while (newConnectionDelegate != newConnectionDelegate2);
			}
		}
		
        public string serialNumber = "";
        /// <summary>
        /// First char, second val, '.', third val
        /// </summary>
        public string softwareVersionString = "";
		public float softwareVersion = -1;
		public string softwareVersionSuffix = "";
		internal AviaSimulator simulator = null;
		public LaserSerialPort serialPort;
        public string portName= CommsLibrary.Properties.Settings.Default.defaultCommPort;
        //These properties are populated by a thread to define what data the laser is generating.
        public DateTime connectTime = new DateTime(1900,1,1);
		public DateTime connectAttemptTime = System.DateTime.Now;
		public DateTime logThreadTime = System.DateTime.Now;
		//These variables allow the program to see the data that the laser sends every .5 seconds
		public CommandPrompt commandPrompt = null;//All the data from one packet
		public string ktAll = "";
		/// <summary>
		/// 1 Jan 1900 is earlier than any real packet time.
		/// </summary>
		public DateTime ktAllTime = new DateTime(1900, 1, 1);
		TimeSpan timeOffset = new TimeSpan(0);

		internal string helpText = "";
		bool useHelpQueryValue = false;
		public bool UseHelpQuery
		{
			get { return useHelpQueryValue; }
			private set { useHelpQueryValue = value; }
		}
		
		public XmlDataLogger xmlPort = null;
		public IpPort ipPort;
		public VcomPort vcomPort;
		public string IPAddress = Properties.Settings.Default.defaultIPAddress;
		private PowerMeterConnectionDelegate powerMeterChanged;
		public event PowerMeterConnectionDelegate powerMeterConnectionEvent
		{
			add
			{
				PowerMeterConnectionDelegate powerMeterConnectionDelegate = this.powerMeterChanged;
				PowerMeterConnectionDelegate powerMeterConnectionDelegate2;
				do
				{
					powerMeterConnectionDelegate2 = powerMeterConnectionDelegate;
					PowerMeterConnectionDelegate value2 = (PowerMeterConnectionDelegate)Delegate.Combine(powerMeterConnectionDelegate2, value);
					powerMeterConnectionDelegate = Interlocked.CompareExchange<PowerMeterConnectionDelegate>(ref this.powerMeterChanged, value2, powerMeterConnectionDelegate2);
				}
				while (powerMeterConnectionDelegate != powerMeterConnectionDelegate2);
			}
			remove
			{
				PowerMeterConnectionDelegate powerMeterConnectionDelegate = this.powerMeterChanged;
				PowerMeterConnectionDelegate powerMeterConnectionDelegate2;
				do
				{
					powerMeterConnectionDelegate2 = powerMeterConnectionDelegate;
					PowerMeterConnectionDelegate value2 = (PowerMeterConnectionDelegate)Delegate.Remove(powerMeterConnectionDelegate2, value);
					powerMeterConnectionDelegate = Interlocked.CompareExchange<PowerMeterConnectionDelegate>(ref this.powerMeterChanged, value2, powerMeterConnectionDelegate2);
				}
				while (powerMeterConnectionDelegate != powerMeterConnectionDelegate2);
			}
		}
        private ConnectionRefusedDelegate connectionRefusedHandler;
		public event ConnectionRefusedDelegate connectionRefusedEvent
		{
			add
			{
				ConnectionRefusedDelegate connectionRefusedDelegate = this.connectionRefusedHandler;
				ConnectionRefusedDelegate connectionRefusedDelegate2;
				do
				{
					connectionRefusedDelegate2 = connectionRefusedDelegate;
					ConnectionRefusedDelegate value2 = (ConnectionRefusedDelegate)Delegate.Combine(connectionRefusedDelegate2, value);
					connectionRefusedDelegate = Interlocked.CompareExchange<ConnectionRefusedDelegate>(ref this.connectionRefusedHandler, value2, connectionRefusedDelegate2);
				}
				while (connectionRefusedDelegate != connectionRefusedDelegate2);
			}
			remove
			{
				ConnectionRefusedDelegate connectionRefusedDelegate = this.connectionRefusedHandler;
				ConnectionRefusedDelegate connectionRefusedDelegate2;
				do
				{
					connectionRefusedDelegate2 = connectionRefusedDelegate;
					ConnectionRefusedDelegate value2 = (ConnectionRefusedDelegate)Delegate.Remove(connectionRefusedDelegate2, value);
					connectionRefusedDelegate = Interlocked.CompareExchange<ConnectionRefusedDelegate>(ref this.connectionRefusedHandler, value2, connectionRefusedDelegate2);
				}
				while (connectionRefusedDelegate != connectionRefusedDelegate2);
			}
		}

		
		EmbeddedDataLogger embeddedLogger = null;
		private DataSyncManager activeSource;
		private bool accessPending;
		private DummySerial dataBuffer = new DummySerial();

		/// <summary>
		/// Reads the embedded logger, which the constructor always creates.
		/// </summary>
		internal bool embeddedConnected { get { return embeddedLogger.IsUsingFlash; } }

		/// <summary>
		/// Allow laser to pass in characters valid for sending and receiving numbers
		/// </summary>
		public ISerial iSerial;

		/// <summary>
		/// Should we force the EPROM to refresh?
		/// </summary>
		public bool forceReadEprom = false;
		private DateTime lastEpromReadTime = new DateTime(0);
		private int cycleCounter = 0;

		/// <summary>
		/// Allow the program to force the logger to read through the entire parameter list
		/// </summary>
		public bool rereadParams = false;

		/// <summary>
		/// This flag defines if the current time stamp should be written in on next packet
		/// </summary>
		public bool writeAllDataToDatabase=false;
		public bool eepromDescriptionThreadRunning = false;
		public bool acceleratEeepromDescriptionThread = false;

		private bool needsDataRewrite = false;
		/// <summary>
		/// Ask the user for the sync now boolean from the Blog
		/// </summary>
		public bool syncBlogNow = false;
		public bool useMacQuery = true;

		AccessLevel accessLevelState = AccessLevel.Customer;
		AccessLevel previousAccessLevel = AccessLevel.Customer;
		public AccessLevel accessLevel
		{
			get { return accessLevelState; }
			internal set
			{
				accessLevelState = value;
				// Every assignment raises the event, even when the level is unchanged.
				SetAccessLevelChangeEvent();
			}
		}

        static AccessLevelChangeDelegate accessLevelChangeHandler;
		public static event AccessLevelChangeDelegate accessLevelChangeEvent
		{
			add
			{
				AccessLevelChangeDelegate accessLevelChangeDelegate = accessLevelChangeHandler;
				AccessLevelChangeDelegate accessLevelChangeDelegate2;
				do
				{
					accessLevelChangeDelegate2 = accessLevelChangeDelegate;
					AccessLevelChangeDelegate value2 = (AccessLevelChangeDelegate)Delegate.Combine(accessLevelChangeDelegate2, value);
					// The handler is static, so every DataLogger instance shares one subscriber
					// list for access-level changes.
					accessLevelChangeDelegate = Interlocked.CompareExchange<AccessLevelChangeDelegate>(ref accessLevelChangeHandler, value2, accessLevelChangeDelegate2);
				}
				while (accessLevelChangeDelegate != accessLevelChangeDelegate2);
			}
			remove
			{
				AccessLevelChangeDelegate accessLevelChangeDelegate = accessLevelChangeHandler;
				AccessLevelChangeDelegate accessLevelChangeDelegate2;
				do
				{
					accessLevelChangeDelegate2 = accessLevelChangeDelegate;
					AccessLevelChangeDelegate value2 = (AccessLevelChangeDelegate)Delegate.Remove(accessLevelChangeDelegate2, value);
					accessLevelChangeDelegate = Interlocked.CompareExchange<AccessLevelChangeDelegate>(ref accessLevelChangeHandler, value2, accessLevelChangeDelegate2);
				}
				while (accessLevelChangeDelegate != accessLevelChangeDelegate2);
			}
		}

		public TimeSpan purgeThreshold = new TimeSpan(0);
		/// <summary>
		/// Starts 5 minutes after construction time, in UTC.
		/// </summary>
		private DateTime lastPurgeTime = DateTime.UtcNow.AddMinutes(5);
		/// <summary>
		/// A named mutex is shared by name across processes on the machine, not just within this
		/// instance.
		/// </summary>
		private Mutex instanceMutex = new Mutex(false, "uploadMutex");

		//The sync thread has all the mutex-based synchronization around the database and the blog
		public bool runSyncThread = true;
		public bool syncThreadRunning = false;
		public static bool connectedToIntranet=false;

		//These properties allow us to save measurements from a power meter, and a thread that syncs this data upon request
		public bool usePowerMeter = false;
		public string powerMeterPort = "COM3";//Laser power meter port
		/// <summary>
		/// The type of power meter we are using (powerMax, etc)
		/// </summary>
		public DraveLia.PowerMeter.types powerMeterType = DraveLia.PowerMeter.types.Other;
		public string powerMeterChannel = "S";//Laser power meter channel
		public string powerMeterNewLine = "\r";//Laser power meter newline
		public DraveLia.PowerMeter powerMeter;
		public bool usePowerMeterPeriod = false;
		public float powerMeterPeriod = 1f;
		public bool useUSBPowerMeter = false;
		public DraveLia.USBPowerMeter USBpowerMeter;

		/// <summary>
		/// The OPO (optical parametric oscillator) on its own serial port; the GUI sets its baud
		/// rate, then its port through OPOPort.
		/// </summary>
		public OPOSerialPort OPO = new OPOSerialPort("COM1");
		/// <summary>
		/// Moves the OPO link to this port and opens it; it counts as connected once it answers.
		/// </summary>
		public string OPOPort
		{
			get { return OPO.PortName; }
			set
			{
				OPO.Close();
				OPO.PortName = value;
				OPO.Open();
			}
		}
		/// <summary>
		/// Last peak wavelength text from the spectrometer.
		/// </summary>
		public string SpectrometerReading = "";

		/// <summary>
		/// Status text for a data download: every parameter's latest text, one per line.
		/// </summary>
		public string asz
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				if (paramsList != null)
					foreach (LogData logData in paramsList)
						sb.Append(logData.param + "\t" + logData.text + "\r\n");
				return sb.ToString();
			}
		}

		private bool gettingLatestDataValue = false;
		private List<PendingItem> pendingItems = new List<PendingItem>();

		/// <summary>
		/// Allow public access to the getting latest data bool, but not allow a set
		/// </summary>
		public bool gettingLatestData
		{
			get { return gettingLatestDataValue; }
			private set { gettingLatestDataValue = value; }
		}

		public DataLogger()
		{
			serialPort=new LaserSerialPort(portName);
			// 10 is the starting minimum gap between queries.
			serialPort.minTimeBetweenQueries = 10;//Make query rate as fast as possible up front, then change down the road
			iSerial = serialPort;
			serialPort.notificationEvent += ProcessNotifications;
			serialPort.onError += new SerialCom.OnErrorDelegate(ReportMessage);

            // Registry values are cast straight to int, so anything other than a DWORD value under
            // these names throws InvalidCastException in the constructor.
            object regVal = Microsoft.Win32.Registry.GetValue(regKey, "LoggerDBPeriod", null);
            // Migration order: the current key wins; otherwise the old machine-wide key, then the
            // old per-user key, and whatever is found is copied to the current key so later runs
            // read it from there.
            if (regVal == null)
            {
                //NOTE: This DataLogger code reads the old location and writes/updates the new location, so that entries in the old key are no longer used and they can be deleted in the future.
                regVal = Microsoft.Win32.Registry.GetValue(oldRegKey1, "LoggerDBPeriod", null);
                if (regVal == null)
                    regVal = Microsoft.Win32.Registry.GetValue(oldRegKey2, "LoggerDBPeriod", null);
                if (regVal != null)
                    Microsoft.Win32.Registry.SetValue(regKey, "LoggerDBPeriod", regVal);
            }
            if (regVal != null)
                databasePeriod = (int)regVal;
			xmlPort = new XmlDataLogger(this);
			ipPort = new IpPort();
			vcomPort = new VcomPort();

			embeddedLogger = new EmbeddedDataLogger(this);
			// The serial, IP and virtual ports each feed both this logger and the embedded logger,
			// so a notification from any link reaches both.
			serialPort.notificationEvent += embeddedLogger.SerialPort_OnNotification;
			ipPort.notificationEvent += this.ProcessNotifications;
			ipPort.notificationEvent += embeddedLogger.SerialPort_OnNotification;

			vcomPort.notificationEvent += this.ProcessNotifications;
			vcomPort.notificationEvent += embeddedLogger.SerialPort_OnNotification;

			regVal = Microsoft.Win32.Registry.GetValue(regKey, "PowerMeterPeriod", null);
            if (regVal == null)
            {
                //NOTE: This DataLogger code reads the old location and writes/updates the new location, so that entries in the old key are no longer used and they can be deleted in the future.
                regVal = Microsoft.Win32.Registry.GetValue(regKey, "PowerMeterPeriod", null);
                if (regVal == null)
                    regVal = Microsoft.Win32.Registry.GetValue(oldRegKey1, "PowerMeterPeriod", null);
                if (regVal == null)
                    regVal = Microsoft.Win32.Registry.GetValue(oldRegKey2, "PowerMeterPeriod", null);
                if (regVal != null)
                    Microsoft.Win32.Registry.SetValue(regKey, "PowerMeterPeriod", regVal);
            }
			// "PowerMeterPeriod" is the power meter period's on/off flag, which the main window
			// loads into usePowerMeterPeriod; it is only moved to the new key here.
			regVal = Microsoft.Win32.Registry.GetValue(regKey, "QueryTime", null);
			if (regVal != null)
			{
				// Same rule for the EP query period: 0 becomes 1.
				this.periodEP = (int)regVal;
				if (this.periodEP == 0)
					this.periodEP = 1;
			}
			regVal = Microsoft.Win32.Registry.GetValue(regKey, "LoggerPurgeBool", null);
			if (regVal != null)
			{
				// Any nonzero value turns purging on; only 0 turns it off.
				if ((int)regVal == 0)
					this.purgeOldData = false;
				else
					this.purgeOldData = true;
			}
			regVal = Microsoft.Win32.Registry.GetValue(regKey, "WriteAllDataToDatabase", null);
			if (regVal != null)
			{
				// Only exactly 1 enables writing all data; any other stored value disables it.
				if ((int)regVal == 1)
					this.writeAllDataToDatabase = true;
				else
					this.writeAllDataToDatabase = false;
			}
			regVal = Microsoft.Win32.Registry.GetValue(regKey, "LogPurgeThreshold", null);
			if (regVal != null)
				this.purgeThreshold = new TimeSpan((int)regVal, 0, 0, 0);
			else
				this.purgeThreshold = new TimeSpan(30, 0, 0, 0);//Default purge threshold of 30 days
		}
		/// <summary>
		/// Starts three threads: logging, link monitoring (above-normal priority) and the sync loop
		/// (lowest priority). runLogThread is set first so the log thread does not exit on its
		/// first check.
		/// </summary>
		public void Open()
		{
			this.runLogThread = true;
			logThread = new Thread(LogThreadBody);
			logThread.Name = "Log thread";
			logThread.Start();
			Thread thread = new Thread(MonitorSerialLink);
			thread.Priority = ThreadPriority.AboveNormal;
			thread.Start();
			thread = new Thread(RunSyncLoop);
			thread.Name = "PowerMeter thread";
			thread.Priority = ThreadPriority.Lowest;
			thread.Start();

			// The simulator is started only after the threads that consume its data are running.
			if (simulator != null)
				simulator.Start();
		}
		/// <summary>
		/// A meter is created on first use and reused afterwards. Its settings are reapplied only
		/// while it is not connected, so changes to port, channel, newline or type take effect on
		/// the next open after a disconnect.
		/// </summary>
		public void OpenPowerMeter()
		{
			if (powerMeter == null)
				powerMeter = new DraveLia.PowerMeter(powerMeterPort);
			if (!powerMeter.connected)
			{
				// Closing first lets an existing meter be reopened with new port settings.
				powerMeter.Close();
				powerMeter.PortName = powerMeterPort;
				powerMeter.channel = powerMeterChannel;
				powerMeter.NewLine = powerMeterNewLine;
				powerMeter.type = powerMeterType;
				powerMeter.Open();

				//Read here, at the same spot where the name/value is bound to the powerMeter
				DraveLia.PowerMeter.types type = powerMeter.type;
				float powerOffset;
				// The offset setting name combines the meter type and the id, for example a type
				// name followed by " powerOffset for " and the id. It is read after Open so that
				// the id of the meter that actually connected is used.
				string powerOffsetString = type.ToString() + " powerOffset for " + powerMeter.id;
				if (sqlCe.ReadSetting(powerOffsetString, out powerOffset))
				{
					powerMeter.powerOffset = powerOffset;
				}
				// Listeners are told only when the open succeeded; a failed open raises no event.
				if (powerMeter.connected)
				{
					if (powerMeterChanged != null)
						powerMeterChanged(true, false);
				}
			}
		}
		public void ClosePowerMeter()
		{
			if (powerMeter != null)
			{
				if (powerMeter.IsOpen)
					powerMeter.Close();
			}
			// Listeners are told the meter is disconnected even when no meter was ever created.
			if (powerMeterChanged != null)
				powerMeterChanged(false, false);
		}
		public void Stop(bool waitForThreads)
		{
			// Checksums are switched off on every link before the threads are told to stop.
			this.serialPort.UseChecksums = CheckSum.NoChecksums;
			this.ipPort.UseChecksums = CheckSum.NoChecksums;
			this.vcomPort.UseChecksums = CheckSum.NoChecksums;

			this.runLogThread = false;
			this.runSyncThread = false;
			this.serialPort.attemptConnection = false;
			// The disconnect event is raised before waiting for threads, so the UI updates at
			// once.
			if (this.connectionHandler != null)
				this.connectionHandler(false, this.iSerial.PortName, this.iSerial.BaudRate);

			if (this.simulator != null)
				this.simulator.Stop();
			if (waitForThreads)
			{
				// Waits at most about 20 one-second sleeps for both threads to report they have
				// stopped, then continues anyway.
				int count = 0;
				while (this.logThreadRunning || this.syncThreadRunning)
				{
					if (count++ >= 20)
						break;
					Thread.Sleep(1000);
				}
			}

			// The power meter is closed last, after the threads have stopped or the wait has run
			// out.
			ClosePowerMeter();
		}
		
		/// <summary>
		/// Set the new data event. In user, set the enum to initialized to force update
		/// after initial connections
		/// </summary>
		/// <param name="type"></param>
		public void SetNewDataEvent(NewData.Type type)
		{
			if (this.newDataHandler != null)
			{
				NewData nd = new NewData();
				nd.type = type;
				newDataHandler(nd);
			}
		}
		/// <summary>
		/// Set the new data event
		/// </summary>
		/// <param name="newData"></param>
		public void SetNewDataEvent(NewData newData)
		{
			if (this.newDataHandler != null)
				newDataHandler(newData);
		}
		public void SetNewDataEvent(LogData logData)
		{
			// Only raises the access-level event when the level has changed since the last data
			// packet, so listeners are not notified on every packet.
			if (accessLevel != previousAccessLevel)
			{
				//This function may try to update the GUI while plugged into the test jig, so we must block it in
				//this manner. Once we're finished the jig, the accessLevel will be updated again, and we'll re-enable.
				SetAccessLevelChangeEvent();	
				this.previousAccessLevel = accessLevel;                                                        
			}
			if (newDataHandler != null)//The event needs to exist for there to be a point to this function
			{
				NewData newData = new NewData();
				newData.type = NewData.Type.NewDataOnePoint;
				newData.param = logData.param;
				
				newData.AddLast(logData);
				newData.timeStamp = logData.timeStamp;
				newDataHandler(newData);
				// The same NewData object is cleared right after the handlers return, so a handler
				// that keeps the data must copy it before returning.
				newData.Clear();
			}
		}
		public void SetConnectionEvent()
		{
			if (connectionHandler != null)
				connectionHandler(this.iSerial.connected, this.iSerial.PortName, this.iSerial.BaudRate);
		}
		public static void SetAccessLevelChangeEvent()
		{
			if (accessLevelChangeHandler != null)
				accessLevelChangeHandler();
		}
		internal bool CanHandleQuery(string e)
		{
			// False when no sync source is active.
			return activeSource != null && activeSource.HasPending(e);
		}
		internal bool QueryReady{ get { return activeSource != null && activeSource.RetryRequested; } }
		internal bool IsQueryPending(string e)
		{
			// False when there is no embedded logger.
			return embeddedLogger != null && embeddedLogger.QueryPending(e);
		}
	}
}
#pragma warning restore 1591
