using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CommsLibrary;

namespace BaseGui
{
	public partial class DataLogger
	{
		/// <summary>
		/// History is only fetched from a source that is not currently logging. An XML connection
		/// that is logging falls through to the embedded or offline source below.
		/// </summary>
		public void GetOldData(string param, DateTime from, DateTime to)
		{
			int paramID = sqlCe.GetParamID(productID, param);
			DateTime mustSyncTo;
			// The out value is not used later in this method.
			sqlCe.GetLaserSyncTime(systemID, paramID, out mustSyncTo);
			// history is only requested while connected, and only for times before local logging started
			if (iSerial.connected && from < logStartTime)
			{
				if (connectionMode == ConnectionModes.XmlEthernet || connectionMode == ConnectionModes.XmlUsb)
				{
					if (!xmlPort.isLogging)
					{
						xmlPort.GetOldData(param, from, to);
						return;
					}
				}
				if (UsingEP())
				{
					embeddedLogger.GetOldData(param, from, to);
				}
				else if (connectionMode == ConnectionModes.Offline)
				{
					if (activeSource != null && !activeSource.RetryRequested)
					{
						activeSource.QueueRange(param, from, to);
					}
				}
			}
		}


		[System.Runtime.InteropServices.ComVisible(false)]
		public enum ConnectionModes
		{
			Online,
			Offline,
			Simulator,
			_Ethernet,
			Usb,
			XmlEthernet,
			XmlUsb,
			EthernetEP,
			UsbEP,
			PowerMeterOnly,
			_Modem,
			Disconnected,
			VcomEP,
			WarmStart,
			Ethernet = _Ethernet,
			// Names the mode switches and the connect cycle use for the members above
			// (GoOnline sets SearchingCOM, the cycle tests Serial; GoOnXml* set *Logger, the
			// cycle tests Xml*; ConnectToSimulator sets SimulatorOnly).
			Serial = Online,
			SearchingCOM = Online,
			EthernetLogger = XmlEthernet,
			UsbLogger = XmlUsb,
			SimulatorOnly = Simulator,
			// Further modes callers test for; no mode switch sets them.
			ConnectedCOM = WarmStart + 1,
			Vcom,
			RAP,
			USB,
			LocalInOut,
			XmlCom,
			FILE,
			Log,
			rs232Port1,
			serial,
			auto,
		}


		#region -------------------------------------------------------------------  Public data and logging delegates

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void NewDataDelegate(NewData newData);

		public delegate void DebugTextDelegate(NotificationDetails.Level level, string text);

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void ConnectionDelegate(bool connected, string port, int baudRate);

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void SerialNumberDelegate();

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void AccessLevelChangeDelegate();

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void ConnectionRefusedDelegate();

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void PowerMeterConnectionDelegate(bool connected, bool failedToOpen);
        #endregion

		[System.Runtime.InteropServices.ComVisible(false)]
		public delegate void NewConnectionDelegate(string sessionsQuery);


#if DUPLICATE // PendingItem stands twice; the struct in DataLogger.Eprom.cs is built (its users name Default/Kind1../Normal/WriteOnly)
		/// <summary>
		/// Holds one queued entry: its position, session phase, active flag and label.
		/// </summary>
		private class PendingItem
		{
			public int Index;
			public SessionPhase Phase;
			public SessionFlag Flag;
			public string Label;

			public enum SessionPhase
			{
				Phase0,
				Phase1,
				Phase2,
				Phase3,
				Phase4,
				Phase5,
				Phase6,
				Phase7,
			}

			public enum SessionFlag
			{
				Inactive,
				Active,
			}
		}
#endif


		/// <summary>
		/// Parses one notification, updates matching parameters in paramsList, then notifies
		/// listeners and saves the values while collecting.
		/// </summary>
		private void ProcessNotification(NotificationDetails e)
		{
			bool paramReceived = false; // know we've at least tried to update one parameter
			List<string> list = new List<string>();

			// split the comms string into its separate entries
			for (int start = 0, end;; start = end + 2)
			{
				// The next start skips two characters, so the separator is expected to be two
				// characters long. Text with no separator becomes a single entry.
				end = e.text.IndexOf(StringTable.dgf(128399), start);
				if (end < 0)
				{
					list.Add(e.text.Substring(start));
					break;
				}
				list.Add(e.text.Substring(start, end - start));
			}

			if (e.type == 'A')
			{
				paramReceived = true;
				// parameters we already know about should have their 'time stamps' updated - this way we know that the logger is logging
				foreach (LogData value in paramsList)
				{
					// Names with this prefix keep their own time stamp and are never marked as
					// assumed by an 'A' message.
					if (!value.param.StartsWith(StringTable.dgf(128394)))
					{
						value.timeStamp = e.sent;
						value.assumedValue = true;
					}
				}
			}

			// list is EXPLICITLY in alphabetical order
			if (paramsList.Count > 0)
			{
				// This cursor only moves forward while incoming names stay in order. Each name is
				// found without rescanning the list, unless a name sorts earlier than the cursor.
				LinkedListNode<LogData> parameter = paramsList.First;
				foreach (string str in list)
				{
					if (str.IndexOf('=') > 0)
					{
						if (!str.StartsWith(StringTable.dgf(128406)))
						{
							string[] arguments = str.Split('=');
							// Only entries with exactly one '=' are used. "a=b=c" splits into
							// three parts and is skipped.
							if (arguments.GetUpperBound(0) == 1)
							{
								// help parameter name comparisons be case consistent
								string argUp = arguments[0].ToUpper();
								// Both sides are upper-cased before the ordinal compare, so "abc"
								// and "ABC" land on the same node.
								if (String.CompareOrdinal(parameter.Value.param.ToUpper(), argUp) > 0)
								{
									// the list is sorted by param, so a name before the current node means starting from the beginning
									parameter = paramsList.First;
								}
								while (parameter != null && String.CompareOrdinal(parameter.Value.param.ToUpper(), argUp) < 0)
								{
									parameter = parameter.Next;
								}

								if (parameter != null && parameter.Value.param.ToUpper() == argUp)
								{
									// Values longer than 1024 characters are dropped, and the
									// parameter keeps its old time stamp and assumed flag.
									if (arguments[1].Length <= 1024)
									{
										// update existing parameter
										parameter.Value.text = arguments[1];
										// At this checksum level or above, a value may be a marker
										// for no data, or hex. Hex is tried first, with plain
										// parsing as the fallback.
										if (e.checkSum >= CheckSum.BkTrdSt)
										{
											if (parameter.Value.text == StringTable.dgf(128403))
											{
												parameter.Value.dataValid = false;
												parameter.Value.text = "";
											}
											else if (MyFloat.FromHex(parameter.Value.text, out parameter.Value.data))
												parameter.Value.dataValid = true;
											else
												parameter.Value.dataValid = MyFloat.TryParse(parameter.Value.text, out parameter.Value.data);
										}
										else
											parameter.Value.dataValid = MyFloat.TryParse(parameter.Value.text, out parameter.Value.data);

										// An Int64 parameter with this name suffix is never
										// treated as valid numeric data.
										if (parameter.Value.dataType == LogData.DataType.TypeInt64 && parameter.Value.param.EndsWith(StringTable.dgf(128409)))
											parameter.Value.dataValid = false;

										// we wish to detect whether this means we ARE using ints, or whether it should be a UINT64
										if (parameter.Value.dataType == LogData.DataType.TypeFloat && parameter.Value.dataValid)
										{
											bool mayBeInt = true;
											// check that it is a number first before starting conversion, and check that we don't have a comma that the int conversion will ignore
											foreach (char ch in parameter.Value.text)
											{
												if (ch == ',')
												{
													parameter.Value.dataValid = false;
													break;
												}
												if (!char.IsDigit(ch))
												{
													mayBeInt = false;
													break;
												}
											}
											// all digits - the value must convert back to the same text
											if (mayBeInt && parameter.Value.dataValid)
											{
												// This catches digit strings that don't round-trip
												// through the float. For example, "007" parses to 7,
												// formats back as "7", and is marked invalid.
												if (parameter.Value.data.ToString(StringTable.dgf(128484)) != parameter.Value.text)
													parameter.Value.dataValid = false;
											}
										}

										// leave this until the end once we know we have valid data
										parameter.Value.timeStamp = e.sent;
										// Clearing the assumed flag marks the value as really
										// received in this message, not carried over from an 'A'
										// update.
										parameter.Value.assumedValue = false;
										paramReceived = true;
									}
								}
								else
								{
									// A name such as "X:field" that isn't in the list is added as
									// a new field of "X", if "X" is found earlier in the list.
									if (arguments[0].IndexOf(':') > 0)
									{
										string frontPart = arguments[0].Split(':')[0];
										// look back through the list for the parameter this field belongs to
										LinkedListNode<LogData> descend = parameter;
										// This search compares names exactly, without
										// upper-casing, and only looks from the cursor backwards.
										while (descend != null && descend.Value.param != frontPart)
										{
											descend = descend.Previous;
										}
										// if we found an instance of what we were looking for, add this field with the same data type
										if (descend != null)
										{
											LogData data = new LogData();
											data.param = arguments[0];
											data.ParamID = -1;
											data.log = false;
											data.paramType = SqlCeWrapper.ParamType.Normal;
											data.timeStamp = e.sent;
											data.assumedValue = false;
											data.dataType = descend.Value.dataType;
											data.text = arguments[1];
											if (e.checkSum >= CheckSum.BkTrdSt)
											{
												if (data.text == StringTable.dgf(128403))
												{
													data.dataValid = false;
													data.text = "";
												}
												else if (MyFloat.FromHex(data.text, out data.data))
													data.dataValid = true;
												else
													data.dataValid = MyFloat.TryParse(data.text, out data.data);
											}
											else
												data.dataValid = MyFloat.TryParse(data.text, out data.data);

											// Inserting before the cursor keeps the new field in
											// front of the next larger name.
											paramsList.AddBefore(parameter, data);
										}
									}
									// need to start search from the beginning if order of alphabetical commands doesn't match this one
									parameter = paramsList.First;
								}
							}
						}
						else
						{
							// Entries with this prefix are only logged, never stored as
							// parameters.
							DebugText(NotificationDetails.Level.Info, StringTable.dgf(128487) + str + StringTable.dgf(128510) + e.sent.ToLongTimeString());
						}
					}
				}
			}

			if (paramReceived)
			{
				// The list time stamp moves only when at least one parameter was touched, either
				// by an 'A' message or by a matched value.
				paramsList.timeStamp = e.sent;
				if (newDataHandler != null)
					this.newDataHandler(paramsList);

				if (collectingData)
					WriteDataToDatabase();
			}
		}

		private void RaiseNewConnection(NotificationDetails e)
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call can't make it null.
			NewConnectionDelegate invoker = this.newConnectionHandler;
			if (invoker != null)
			{
				// This assumes the text has at least 9 characters. Anything shorter throws
				// ArgumentOutOfRangeException.
				string log = e.text.Substring(9);
				invoker(log);
			}
		}

		private void ReportMessage(string text)
		{
			DebugText(NotificationDetails.Level.Warning, text);
		}
    }


	public class NewData : LogDataList
	{
		public enum Type
		{
			NewDataAllParams,
			NewDataOneParam,
			OldDataOneParam,
			OldDataAllParams,
			NewDataOnePoint,
		}
		public Type type;
		public string param;
	}
}
