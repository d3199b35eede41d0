/*
 * RunConnectionCycle sets up the link to the logged device, or to stored data when offline, and
 * reports the outcome. It clears the per-connection state, installs the transport that matches
 * CurrentConnectionMode, and then loops: it opens the link, tries other USB or Ethernet links when
 * that fails, picks a checksum and detects the product. Afterwards it opens or closes the power
 * meter, resolves the serial number and systemID, and calls connectionHandler. Each change of
 * iSerial is a mutex handoff: the old transport's mutex is held, the new one's is taken, the old
 * is closed, iSerial is swapped, and both are released.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.IO.Ports;

using CommsLibrary;
using DraveLia;

namespace BaseGui {
	public partial class DataLogger
	{
		/// <summary>
		/// Returns once productID is nonzero or the loop's other exit conditions occur. It returns
		/// early if the serial number is still an empty string, and in that case it stops
		/// runLogThread.
		/// </summary>
		private void RunConnectionCycle() {
			productID = 0;
			productDescription = "";
			cachedProductName = "";
			systemID = -1;
            // These fields are cleared on every cycle, so nothing from a previous device carries
            // over into detection or the database lookups below.
            epromMapID = SqlCeWrapper.EpromMaps.Null;
			reconnect = false;
            needsDataRewrite = false;

            timeOffset = new TimeSpan(0);

            // systemID was just set to -1, so in Offline mode this test holds unless
            // OfflineSystemId is also -1. If the mutex cannot be taken, the transport is left as
            // it was and the loop below uses the current iSerial.
            if ((connectionMode != CurrentConnectionMode || (connectionMode == ConnectionModes.Offline && OfflineSystemId != systemID))
                    && iSerial.GetMutex()) {
				
				ISerial tmpIserial = iSerial;
				ISerial newIserial = iSerial;

                iSerial.Close();

				connectionMode = CurrentConnectionMode;

				if(connectionMode == ConnectionModes.Offline) {
					productID = OfflineProductId;
					systemID = OfflineSystemId;
					productDescription = null;
					// The description comes first from the latest stored text value of the
					// "productDescription" parameter for this system. It falls back to the product
					// table when there is no such parameter, no data, or no valid text.
					int productDescriptionID = sqlCe.GetParamID(productID, "productDescription");
					if(productDescriptionID >= 0) {
						SqlCeWrapper.LatestData latest = sqlCe.GetLatestData(systemID, productDescriptionID);
						if(latest != null)
                        {
                            if (latest.textValid)
							    productDescription = sqlCe.GetString(latest.dataTextID);
						}
					}
					if(productDescription == null)
						productDescription = sqlCe.GetProductDescription(productID);
					
					serialNumber = OfflineName;

					// dataBuffer serves stored data from sqlCe through the ISerial interface, so
					// the rest of the code treats offline data like a live link.
					newIserial = dataBuffer;
					dataBuffer.CurrentProduct = productID;
					dataBuffer.DeviceId = systemID;
					dataBuffer.Database = sqlCe;
				}
				else if(connectionMode == ConnectionModes.Serial)
					newIserial = serialPort;
				else if(connectionMode == ConnectionModes.XmlEthernet) {
					xmlPort.IPAddress = IPAddress;
					newIserial = xmlPort;
				}
				else if(connectionMode == ConnectionModes.XmlUsb) {
					xmlPort.IPAddress = CommsLibrary.SolrovioUsb.DataLoggerRNDIS;
					newIserial = xmlPort;
				}
				else if(connectionMode == ConnectionModes.EthernetEP) {
					ipPort.IPAddress = IPAddress;
					newIserial = ipPort;
				}
				else if(connectionMode == ConnectionModes.UsbEP) {
					ipPort.IPAddress = CommsLibrary.SolrovioUsb.DataLoggerRNDIS;
					newIserial = ipPort;
				}
				else if (connectionMode == ConnectionModes.VcomEP) {
					newIserial = vcomPort;
				}
				else if (connectionMode == ConnectionModes.PowerMeterOnly) {
                    ShowSimulator(false);
					simulator.Open();
					newIserial = simulator;
					// Setting productID here, and a nonzero OfflineProductId above, makes the
					// connect loop below skip.
					productID = SqlCeWrapper.Products.PowerMeterOnly;
					serialNumber = "none";
				}
                else if (simulator != null)
                    newIserial = simulator;
				
				// If the new transport's mutex is busy, the old transport stays as iSerial in its
				// closed state.
				if(tmpIserial != newIserial) {
					if(newIserial.GetMutex()) {
						tmpIserial.Close();
						iSerial = newIserial;
						tmpIserial.ReleaseMutex();
						newIserial.ReleaseMutex();
					}
					else
						tmpIserial.ReleaseMutex();
				}
				else
					tmpIserial.ReleaseMutex();
			}
			
			// The loop also exits when the selected mode changes during an attempt, so a mode the
			// user picks is never overwritten by a fallback.
			while(runLogThread == true && productID == 0 && reconnect == false && CurrentConnectionMode == connectionMode) {

				// attempt to connect to laser
				if(iSerial.GetMutex()) {
					ISerial tmpIserial = iSerial;
					ISerial newIserial = iSerial;

					iSerial.Close();

					serialPort.PortName = portName;
					
					// Attempts are spaced at least one second apart. For example, 300 ms after the
					// last attempt it sleeps 700 ms. A negative gap, as after a clock change,
					// skips the sleep.
					TimeSpan tsDiff = (DateTime.Now - connectAttemptTime);
					
					if(tsDiff.TotalMilliseconds >= 0 && tsDiff.TotalMilliseconds < 1000)
						System.Threading.Thread.Sleep(1000 - (int)tsDiff.TotalMilliseconds);

                    connectAttemptTime = DateTime.Now;

					// The fallbacks below can leave xmlPort or ipPort pointing at the RNDIS
					// address, so the address for the current mode is set again on each attempt.
					if(connectionMode == ConnectionModes.XmlUsb)
						xmlPort.IPAddress = CommsLibrary.SolrovioUsb.DataLoggerRNDIS;
					else if(connectionMode == ConnectionModes.XmlEthernet)
						xmlPort.IPAddress = IPAddress;
					else if(connectionMode == ConnectionModes.UsbEP)
						ipPort.IPAddress = CommsLibrary.SolrovioUsb.DataLoggerRNDIS;
					else if(connectionMode == ConnectionModes.EthernetEP)
						ipPort.IPAddress = IPAddress;
					
					iSerial.Open();
					
					if(!iSerial.connected && CurrentConnectionMode == connectionMode) {
						// USB-type modes that fail try every link the unit may show up as: a CDC
						// ACM or Solrovio USB COM port, then vcom, then the RNDIS address over
						// ipPort, and last over xmlPort. connectionMode is changed to whichever
						// one answers.
						if(connectionMode == ConnectionModes.XmlUsb || connectionMode == ConnectionModes.UsbEP || connectionMode == ConnectionModes.VcomEP) {
							// Each candidate COM port gets only 2 attempts, so scanning many ports
							// stays short. The original limit is restored after the scan.
							int origNumConnectionAttempts = serialPort.maxConnectionAttempts;
							serialPort.maxConnectionAttempts = 2;
							foreach(CommsLibrary.ComPortInfo port in CommsLibrary.ComPortInfo.GetComPortsInfo()) {
								if(port.Description.Contains("CDC ACM") || port.Description.Contains("Solrovio USB")) {
									serialPort.PortName = port.Name;
									serialPort.Open();
									if(serialPort.connected) {
										newIserial = serialPort;
										break;
									}
								}
							}
							serialPort.maxConnectionAttempts = origNumConnectionAttempts;

							// Try for comport-emulation
							if(!newIserial.connected) {
								ipPort.Close();
								vcomPort.Open();

								if(vcomPort.connected) {
                                    connectionMode = ConnectionModes.VcomEP;
                                    newIserial = vcomPort;
                                }
								else {
									vcomPort.Close();
									ipPort.IPAddress = CommsLibrary.SolrovioUsb.DataLoggerRNDIS;
									ipPort.Open();

									if(ipPort.connected) {
                                        connectionMode = ConnectionModes.UsbEP;
                                        newIserial = ipPort;
                                    }
									else {
										ipPort.Close();
										xmlPort.IPAddress = CommsLibrary.SolrovioUsb.DataLoggerRNDIS;
										xmlPort.Open();

										if(xmlPort.connected) {
											connectionMode = ConnectionModes.XmlUsb;
											newIserial = xmlPort;
										}
									}
								}
							}
						}
						else if(connectionMode == ConnectionModes.XmlEthernet || connectionMode == ConnectionModes.EthernetEP) {
							ipPort.IPAddress = IPAddress;
							ipPort.Open();

							if(ipPort.connected) {
                                connectionMode = ConnectionModes.EthernetEP;
                                newIserial = ipPort;
                            }
							else if(CurrentConnectionMode == connectionMode) {
								ipPort.Close();
								xmlPort.IPAddress = IPAddress;
								xmlPort.Open();
                                if (xmlPort.connected) {
                                    connectionMode = ConnectionModes.XmlEthernet;
                                    newIserial = xmlPort;
                                }
							}
						}
					}
					
					// newIserial differs from iSerial only when a fallback link answered.
					if(tmpIserial != newIserial) {
						
						if(newIserial.GetMutex()) {
							tmpIserial.Close();
							iSerial = newIserial;
							tmpIserial.ReleaseMutex();
							newIserial.ReleaseMutex();
						}
						else
							tmpIserial.ReleaseMutex();
					}
					else
						tmpIserial.ReleaseMutex();
				}
				
				if(!iSerial.connected) {
					CheckConnectionRefused();
				}

				if(iSerial.connected) {
					softwareVersionString = "";
					softwareVersionSuffix = "";
					softwareVersion = -1;

					UseHelpQuery = false;

					if(iSerial.GetMutex()) {
						int echokey = 0;
						// Only when AFK reads back as 0 is AFK1 sent and a checksum negotiated.
						// The read-back of UseChecksums shows whether a setting took, so the order
						// is Crc16, then Crc8, then Plain. xmlPort keeps its checksum setting.
						if(iSerial.GetParam("AFK", out echokey) && echokey == 0) {
							iSerial.SendCommand("AFK1");
						
							//set to autochecksum
							if(iSerial == serialPort) {
								serialPort.UseChecksums = CheckSum.Crc16;
								if(serialPort.UseChecksums != CheckSum.Crc16) {
									serialPort.UseChecksums = CheckSum.Crc8;
									if(serialPort.UseChecksums != CheckSum.Crc8)
										serialPort.UseChecksums = CheckSum.Plain;
								}
							}
							else if(iSerial == ipPort) {
								ipPort.UseChecksums = CheckSum.Crc16;
								if(ipPort.UseChecksums != CheckSum.Crc16) {
									ipPort.UseChecksums = CheckSum.Crc8;
									if(ipPort.UseChecksums != CheckSum.Crc8)
										ipPort.UseChecksums = CheckSum.Plain;
								}
							}
							else if(iSerial == vcomPort) {
								vcomPort.UseChecksums = CheckSum.Crc16;
								if(vcomPort.UseChecksums != CheckSum.Crc16) {
									vcomPort.UseChecksums = CheckSum.Crc8;
									if(vcomPort.UseChecksums != CheckSum.Crc8)
										vcomPort.UseChecksums = CheckSum.Plain;
								}
							}
						}
						iSerial.ReleaseMutex();
					}

                    DetectProduct(iSerial.promptText);

					//check to see if it's a solrovio14
					if(productID == 0 &&
							iSerial.GetParam("ProductConfigurationID", out cachedProductName)
							&& cachedProductName.Contains("KYE")) {
						DetectProduct("solrovio14");
					}

					// productDescription was cleared at the start of the cycle, so it is looked up
					// again for each new product.
					if(productDescription == "") {
						productDescription = sqlCe.GetProductDescription(productID);
					}

					if(productID != 0) 
						connectTime = DateTime.Now;
				}
				else if(connectionMode == ConnectionModes.Serial) {
                    // When the port is still down, connectionHandler may choose another port. If
                    // the name is unchanged, the loop waits one second; otherwise it retries at
                    // once with the new port.
                    string oldportname = iSerial.PortName;
					if(connectionHandler != null && runLogThread == true)
						connectionHandler(iSerial.connected, iSerial.PortName, iSerial.BaudRate);

					if(iSerial.PortName == oldportname)
						Thread.Sleep(1000);
				}
				else if(connectionHandler != null && runLogThread == true) {
					connectionHandler(iSerial.connected, iSerial.PortName, iSerial.BaudRate);
				}
			}

            // The power meter is used only over a live connection and never in Offline mode. In
            // every other case it is closed. When it fails to open, powerMeterChanged(false, true)
            // reports it.
            if (iSerial.connected && usePowerMeter && runLogThread == true && reconnect == false && connectionMode != ConnectionModes.Offline) {
                
                OpenPowerMeter();

                if (!powerMeter.connected && powerMeterChanged != null)
                {
                    powerMeterChanged(false, true);
                }
            }
            else
            {
                ClosePowerMeter();
            }

			if(iSerial.connected && runLogThread == true && reconnect == false) {
				
				// serialNumberHandler may supply a serial number. If it is still an empty string,
				// logging stops and the method returns without calling connectionHandler.
				if(serialNumber == "" || serialNumber == null) {
					if(serialNumberHandler != null) 
						serialNumberHandler();
					
					if(serialNumber == "") {
						runLogThread = false;
						iSerial.Close();
						return;
					}
					
				}

				// systemID is resolved from the product and serial number, and it keys the
				// database records for this device.
				systemID = sqlCe.GetSystem(productID, serialNumber);
			}
            
            if(iSerial.connected) {

                // For Ethernet modes, the device's IP address and MAC address are recorded
                // together when the MAC query succeeds.
                if (connectionMode == ConnectionModes.EthernetEP  || connectionMode == ConnectionModes.XmlEthernet) {
                    string macAddress = "";
                    if (iSerial.GetParam("ethernetEP::getEthernetMACAddress", out macAddress))
                        sqlCe.ConnectedToIpAddress(iSerial.IPAddress, macAddress);
                }
            }

            logStartTime = DateTime.Now;

			// notify user of start
			if(connectionHandler != null && runLogThread == true && reconnect == false) {
                // gettingLatestData follows the connection state, and it is set before
                // connectionHandler runs.
                gettingLatestData = iSerial.connected;

                connectionHandler(iSerial.connected, iSerial.PortName, iSerial.BaudRate);
			}
			
		}

    }
}
