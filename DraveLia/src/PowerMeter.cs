/*
 * Drives serial power meters of several makes through one text-command interface built on
 * SerialCom. Open picks the query and set strings for the chosen type. It then checks the link
 * with an identity (or power) query and a head query before setting connected, and every read and
 * set method returns false until then. Reads send those strings through GetParam, PowerMax and
 * LabMax replies are split on commas, and powerOffset is taken off each valid power. Set commands
 * are format strings filled by SetValue, where an empty string means the type lacks that feature.
 */
using System;

using CommsLibrary;
using System.Runtime.InteropServices;

namespace DraveLia
{
    [ComVisible(false)]
    public class PowerMeter : SerialCom
    {
        [ComVisible(false)]
        public enum types { LabMaster, FieldMaster, ThorLabs, LabMax, PowerMax, Other, M204, Integra, VirtualIntegra, Newport1830C, Newport2936C }
        /// <summary>
        /// Set true only by a successful Open; Close and a failed Open clear it, and every read and
        /// set method checks it first.
        /// </summary>
        public bool connected;
        /// <summary>
        /// Identity reply stored by Open; for Newport1830C, which has no identity query, the type
        /// name.
        /// </summary>
        public string id = "";
        public string head = "";
        /// <summary>
        /// Open builds its command set from type, and LabMaster queries from channel, so both must
        /// be set before Open.
        /// </summary>
        public types type = types.FieldMaster; // default to a FieldMaster
        public string channel = "a";
        /// <summary>
        /// Subtracted from every power reading; Zero sets it to the reading at that moment.
        /// </summary>
        public float powerOffset;
        /// <summary>
        /// Time of the last Open call, recorded even when the meter then fails to answer.
        /// </summary>
        public DateTime openTime = new DateTime(0);
        /// <summary>
        /// Defaults are the FieldMaster strings; Open replaces them per type, and SelectChannel can
        /// rewrite them for LabMaster.
        /// </summary>
        string powerQuery = "pw?";
        string positionQuery = "po?";
        string wavelengthQuery = "wv?";
        /// <summary>
        /// Set commands with {0} for the value; "" where the type has none. Chosen in Open.
        /// </summary>
        string wavelengthCommand = "", zeroCommand = "", gainCompensationCommand = "", gainCompensationQuery = "", gainFactorCommand = "", gainFactorQuery = "";
        /// <summary>
        /// Position taken from a five-field PowerMax power reply, with the time it arrived;
        /// ReadPosition reuses it while it is under five seconds old.
        /// </summary>
        float positionX, positionY;
        DateTime positionReadTime = new DateTime(0);

        /// <summary>
        /// Every type is opened at 9600 baud with carriage-return line endings; the command set is
        /// chosen later, in Open.
        /// </summary>
        public PowerMeter(string portName)
            : base(portName, 9600)
        {
            NewLine = "\r";
            expectEcho = false;
        }

        public void Open()
        {
            openTime = DateTime.Now;
            string idn, headQuery;
            // Set commands are cleared first, so a type without a feature gets false from the set
            // and gain methods instead of commands left from a previous type. Queries are not
            // cleared, so LabMaster, LabMax and ThorLabs keep whatever wavelengthQuery held
            // before.
            wavelengthCommand = zeroCommand = gainCompensationCommand = gainCompensationQuery = gainFactorCommand = gainFactorQuery = "";
            if (type == types.FieldMaster)
            {
                idn = "*ind?";
                headQuery = "dt?";
                powerQuery = "pw?";
                positionQuery = "po?";
                wavelengthQuery = "wv?";
            }
            else if (type == types.LabMaster)
            {
                idn = "*idn?";
                // The channel is appended to each LabMaster query, so channel "a" gives "pw? a".
                headQuery = "dt? " + channel;
                powerQuery = "pw? " + channel;
                positionQuery = "po? " + channel;
            }
            else if (type == types.LabMax)
            {
                idn = "*idn?";
                headQuery = "syst:inf:prob:mod?";
                // Power and position come from the same fetch; ReadPower takes field 0 and
                // ReadPosition fields 1 and 2.
                powerQuery = "fetc:next?";
                positionQuery = "fetc:next?";
                SetScpiCommands();
            }
            else if (type == types.PowerMax)
            {
                idn = "*ind";
                headQuery = "syst:inf:snum?";
                powerQuery = "read?";
                positionQuery = "pos";
                wavelengthQuery = "wv?";
                SetScpiCommands();
            }
            else if (type == types.Newport2936C)
            {
                idn = "*IDN?";
                headQuery = "PM:DETSN?";
                powerQuery = "PM:P?";
                positionQuery = "";
                wavelengthQuery = "PM:Lambda?";
                wavelengthCommand = "PM:Lambda {0:0}";
                zeroCommand = "PM:ZEROSTOre";
            }
            else if (type == types.Integra || type == types.VirtualIntegra)
            {
                // Gentec-EO: version for identity, current value for power, wavelength as five
                // digits.
                idn = "*VER";
                headQuery = "*VER";
                powerQuery = "*CVU";
                positionQuery = "";
                wavelengthQuery = "*GWL";
                wavelengthCommand = "*PWC{0:00000}";
                zeroCommand = "*SOU";
            }
            else if (type == types.Newport1830C)
            {
                // No identity query: the link is checked with a power reading instead.
                idn = "";
                headQuery = "";
                id = type.ToString();
                head = "";
                powerQuery = "D?";
                positionQuery = "";
                wavelengthQuery = "W?";
                wavelengthCommand = "W{0:0}";
                zeroCommand = "Z1";
            }
            else if (type == types.ThorLabs)
            {
                idn = "*idn?";
                headQuery = ":HEAD:INFO?";
                powerQuery = ":POWER?";
                positionQuery = "";
                RtsEnable = true;  // hack to power up ThorLab power meter
            }
            else
            {
                // Other and M204: no command set known, so the meter is not opened.
                connected = false;
                // Returns before base.Open, so no port is opened for these types.
                return;
            }

            // Stays false while probing, so the probing GetParam calls go straight to the port.
            connected = false;
            base.Open();
            if (IsOpen)
            {
                string reading;
                // With idn empty (Newport1830C), a successful power reading proves the link;
                // otherwise the reply fills id. The head query runs only after that succeeds and
                // is skipped when empty, and both must succeed before connected is set.
                if ((idn == "" ? GetParam(powerQuery, out reading) : GetParam(idn, out id)) && (headQuery == "" || GetParam(headQuery, out head)))
                {
                    if (type == types.LabMax)
                    {
                        // setup device for minimal readback
                        SendCommand("conf:read:send pri,quad");
                        SendCommand("init");
                    }
                    connected = true;
                }
                // A port that opened but gave no valid replies is closed again instead of being
                // left open while disconnected.
                if (!connected)
                    Close();
            }
        } // Open

        public void Close()
        {
            // Cleared before the port closes, so calls made during or after Close fail at their
            // connected check.
            connected = false;
            base.Close();
        } // Close

        /// <summary>
        /// SCPI configuration commands (LabMax, PowerMax).
        /// </summary>
        private void SetScpiCommands()
        {
            // {0:0} rounds to whole nanometres, so 632.8 is sent as "conf:wav:wav 633".
            wavelengthCommand = "conf:wav:wav {0:0}";
            gainCompensationCommand = "conf:gain:comp {0}";
            gainCompensationQuery = "conf:gain:comp?";
            gainFactorCommand = "conf:gain:fact {0}";
            gainFactorQuery = "conf:gain:fact?";
        }

        /// <summary>
        /// Power from the given channel: "a" or "b" (any case) on two-channel meters, anything
        /// else for the channel set before Open.
        /// </summary>
        public bool ReadPower(string chan, out float power)
        {
            SelectChannel(chan);
            return ReadPower(out power);
        }

        public bool ReadPosition(string chan, out float x, out float y)
        {
            SelectChannel(chan);
            return ReadPosition(out x, out y);
        }

        private void SelectChannel(string chan)
        {
            // Compared in lower case, so "A" and "a" pick the same channel; any other value leaves
            // the current channel unchanged.
            chan = chan.ToLower();
            if (chan != "a" && chan != "b")
                return;
            // LabMaster changes its stored queries, so the channel holds for later calls until the
            // next SelectChannel or Open. Newport2936C switches channel on the meter itself, so
            // the change is only sent once connected.
            if (type == types.LabMaster)
            {
                powerQuery = "pw? " + chan;
                positionQuery = "po? " + chan;
            }
            else if (type == types.Newport2936C && connected)
                SendCommand("PM:CHAN " + (chan == "a" ? "1" : "2"));
        }

        /// <summary>
        /// Meters with a zero command are told to zero themselves (powerOffset becomes 0); for the
        /// others the present reading becomes powerOffset. text is the new offset, or why it
        /// failed.
        /// </summary>
        public bool Zero(out string text)
        {
            float power;
            text = "";
            if (!connected)
                text = "not connected";
            else if (zeroCommand != "")
            {
                // A successful send clears the software offset, so the meter's zero and
                // powerOffset are not applied together.
                if (SendCommand(zeroCommand))
                {
                    powerOffset = 0;
                    text = "0";
                    return true;
                }
                text = "no reply to " + zeroCommand;
            }
            else if (!ReadPower(out power))
                text = "no power reading";
            else
            {
                // ReadPower has already taken off the old offset, so adding its result makes the
                // offset equal to the raw reading. With an old offset of 0.2 and a raw reading of
                // 0.5, ReadPower gives 0.3, the offset becomes 0.5, and the next raw 0.5 reads as
                // 0.
                powerOffset += power;
                text = powerOffset.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        public bool SetWavelength(float nm)
        {
            // Integra's "*PWC{0:00000}" turns 1064 into "*PWC01064"; Newport1830C's "W{0:0}" turns
            // it into "W1064".
            return SetValue(wavelengthCommand, nm);
        }

        public bool SetGainCompensation(bool on)
        {
            // Fills the command's {0}, so LabMax and PowerMax send "conf:gain:comp ON" or
            // "conf:gain:comp OFF".
            return SetValue(gainCompensationCommand, on ? "ON" : "OFF");
        }

        /// <summary>
        /// The meter answers ON/OFF or 1/0.
        /// </summary>
        public bool ReadGainCompensation(out bool on)
        {
            string reply;
            on = false;
            if (!connected || gainCompensationQuery == "" || !GetParam(gainCompensationQuery, out reply))
                return false;
            // Trimming and upper-casing let a reply such as " on " match "ON".
            reply = reply.Trim().ToUpper();
            on = reply == "ON" || reply == "1";
            // True means the reply was understood; any other reply returns false with on left
            // false.
            return on || reply == "OFF" || reply == "0";
        }

        public bool SetGainFactor(float factor)
        {
            return SetValue(gainFactorCommand, factor);
        }

        public bool ReadGainFactor(out float factor)
        {
            // Stays 1 when no query is sent; once GetParam runs, its out value replaces it.
            factor = 1;
            return connected && gainFactorQuery != "" && GetParam(gainFactorQuery, out factor);
        }

        /// <summary>
        /// False when not connected or the type has no such command.
        /// </summary>
        private bool SetValue(string command, object value)
        {
            if (!connected || command == "")
                return false;
            // InvariantCulture keeps '.' as the decimal separator on every locale, so a gain
            // factor of 1.5 goes out as "conf:gain:fact 1.5".
            return SendCommand(string.Format(System.Globalization.CultureInfo.InvariantCulture, command, value));
        }

        public bool ReadPower(out float power)
        {
            bool valid = false;
            // A failed read gives -1 and false; the offset is taken off only valid readings.
            power = -1;
            if (connected)
            {
                string sPower;
                if (type == types.PowerMax)
                {
                    if (GetParam(powerQuery, out sPower))
                    {
                        string[] values = sPower.Split(new Char[] { ',' });
                        // Upper bound 2 means a three-field reply and 4 a five-field one. Any
                        // other count leaves valid false.
                        if (values.GetUpperBound(0) == 2)
                        {
                            // just power
                            valid = MyFloat.TryParse(values[0], out power);
                        }
                        else if (values.GetUpperBound(0) == 4)
                        {
                            // power and position
                            valid = MyFloat.TryParse(values[0], out power);
                            // The cache time is updated only when both coordinates parse, so a bad
                            // pair leaves the older values to run out their five seconds.
                            if (MyFloat.TryParse(values[1], out positionX) && MyFloat.TryParse(values[2], out positionY))
                                positionReadTime = DateTime.Now;
                        }
                    }
                }
                else if (type == types.LabMax)
                {
                    if (GetParam(powerQuery, out sPower))
                    {
                        string[] values = sPower.Split(new Char[] { ',' });
                        // LabMax accepts only a three-field reply, with power first.
                        if (values.GetUpperBound(0) == 2)
                        {
                            valid = MyFloat.TryParse(values[0], out power);
                        }
                    }
                }
                else
                {
                    // Other types reply with a bare number, which GetParam parses straight into
                    // power.
                    valid = GetParam(powerQuery, out power);
                }
            }
            if (valid)
                power -= powerOffset;
            return valid;
        } // ReadPower

        public bool ReadPosition(out float x, out float y)
        {
            bool valid = false;
            x = -1; y = -1;
            if (connected)
            {
                if (type == types.PowerMax)
                {
                    // use a cached position from the last power read - up to 5 seconds old
                    if ((DateTime.Now - positionReadTime).TotalSeconds < 5)
                    {
                        x = positionX; y = positionY;
                        valid = true;
                    }
                    else
                        valid = GetParam(positionQuery, out x, out y);
                }
                else if (type == types.LabMax)
                {
                    string pwr;
                    // Runs a fresh fetch with the power query. valid needs both x and y to parse,
                    // although x may already be set when y fails.
                    if (GetParam(powerQuery, out pwr))
                    {
                        string[] values = pwr.Split(new Char[] { ',' });
                        if (values.GetUpperBound(0) == 2)
                        {
                            if (MyFloat.TryParse(values[1], out x))
                                valid = MyFloat.TryParse(values[2], out y);
                        }
                    }
                }
                else
                    valid = GetParam(positionQuery, out x, out y);
            }
            return valid;
        } // ReadPosition

        public bool ReadWavelength(out float Nm)
        {
            // GetParam sets both Nm and the result; Nm is -1 only when not connected.
            if (connected)
                return GetParam(wavelengthQuery, out Nm);
            Nm = -1;
            return false;
        } // ReadWavelength
    }

    public static class PowerMeterExtensions
    {
        /// <summary>
        /// Reads the power into power; on failure power keeps its value.
        /// </summary>
        public static bool ReadPower(this PowerMeter meter, ref float power)
        {
            float reading;
            if (!meter.ReadPower(out reading))
                return false;
            power = reading;
            return true;
        }

        /// <summary>
        /// Same as the PowerMeter overload. USBPowerMeter.ReadPower writes 0 on failure, and that
        /// value is thrown away here so the caller's value stays.
        /// </summary>
        public static bool ReadPower(this USBPowerMeter meter, ref float power)
        {
            float reading;
            if (!meter.ReadPower(out reading))
                return false;
            power = reading;
            return true;
        }
    }
}
