/*
 * Holds one logged database parameter: its logging settings, the latest value and its time stamp,
 * and a spare copy of a value that was skipped over. Instances compare by parameter name, so lists
 * of them can be sorted by name.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace BaseGui
{
    [ComVisibleAttribute(false)]
	public class LogData: IComparable<LogData>   // to allow list sorting 
    {
		public enum DataType
		{
			Unkown		= -1,
			TypeString	=  0,
			TypeInt32   =  1,
			TypeInt64   =  2,
			TypeFloat   =  3
		};
        public int ParamID;		// the database paramID
		public AccessLevel accessLevel = AccessLevel.Unkown;
		public int latestDataID;
        public bool log;
		public bool defaultLog;	// DO NOT USE FOR LOGGING DECISIONS
        public string param;		// database parameter
		public SqlCeWrapper.ParamType paramType;
        public string description;
		public int interval;
		public int defaultInterval;	// DO NOT USE FOR LOGGING DECISIONS

		public DateTime timeStamp;
		public DataType dataType = DataType.Unkown;
		public string text;
		public float data;
		public bool dataValid;
		public bool assumedValue;
		public DateTime databaseTimeStamp;
		internal SqlCeWrapper.EntryKind DataState;
		public byte width = 0x00;

		public bool dataNotWritten;

			// for logging skipped over values:
		public DateTime skippedTimeStamp;
		public string skippedText;
		public float skippedData;
		public bool skippedDataValid;

		/// <summary>
		/// Starts ParamID and latestDataID at -1 rather than 0, with DataState set to AutoGen;
		/// dataType stays Unkown until a value type is assigned.
		/// </summary>
		public LogData()
		{
			this.ParamID = -1;
			this.latestDataID = -1;

			this.dataNotWritten = false;

			this.assumedValue = false;
			this.DataState = SqlCeWrapper.EntryKind.AutoGen;
			this.width = 0;

		}
        public int CompareTo (LogData other)
		{
			// Ordinal comparison goes by character codes, so it is case-sensitive and ignores
			// culture; a null param sorts before any string.
			return String.CompareOrdinal (this.param, other.param);
		}
	}
}
