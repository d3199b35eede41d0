using System;

using CommsLibrary;
using System.Runtime.InteropServices;

namespace DraveLia
{
    /// <summary>
    /// Serial driver for several meter families; one class handles them all by choosing query
    /// strings in Open from the type field, so set type (and channel for LabMaster) before calling
    /// Open.
    /// </summary>
    [ComVisible(false)]
    public class PowerMeter : SerialCom
    {
        [ComVisible(false)]
        public enum types { LabMaster, FieldMaster, ThorLabs, LabMax, PowerMax }
        /// <summary>
        /// True only after Open got replies to both the identity and head queries; every Read
        /// method returns false with its default value while this is false.
        /// </summary>
        public bool connected;
        public string id = "";
        public string head = "";
        public types type = types.FieldMaster; // default to a FieldMaster
        public char channel = 'a';
        public DateTime openTime = new DateTime(0);
        /// <summary>
        /// FieldMaster query defaults; Open reassigns them per type, and branches that skip
        /// wavelengthQuery keep whatever value it last held.
        /// </summary>
        string powerQuery = "pw?";
        string positionQuery = "po?";
        string wavelengthQuery = "wv?";
        float positionX, positionY;
        /// <summary>
        /// Starts at tick zero so the PowerMax position cache in ReadPosition counts as expired
        /// until a power reply carries a position.
        /// </summary>
        DateTime positionReadTime = new DateTime(0);

        public PowerMeter(string portName)
            : base(portName, 9600)
        {
            // Replies end in a carriage return and the meter does not echo commands back.
            NewLine = "\r";
            expectEcho = false;
        }

        public void Open()
        {
            openTime = DateTime.Now;
            string idn, headQuery;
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
                // LabMaster queries take the channel letter as an argument, e.g. "dt? a".
                headQuery = "dt? " + channel;
                powerQuery = "pw? " + channel;
                positionQuery = "po? " + channel;
            }
            else if (type == types.LabMax)
            {
                idn = "*idn?";
                headQuery = "syst:inf:prob:mod?";
                powerQuery = "fetc:next?";
                // LabMax returns power and position together in one fetch, so both queries are the
                // same string.
                positionQuery = "fetc:next?";
            }
            else if (type == types.PowerMax)
            {
                idn = "*ind";
                headQuery = "syst:inf:snum?";
                powerQuery = "read?";
                positionQuery = "pos";
                wavelengthQuery = "wv?";
            }
            else // (type==types.ThorLabs)
            {
                idn = "*idn?";
                headQuery = ":HEAD:INFO?";
                powerQuery = ":POWER?";
                positionQuery = "";
                // ThorLabs sets no position query, so ReadPosition sends an empty query for this
                // type.
                RtsEnable = true;  // hack to power up ThorLab power meter
            }

            connected = false;
            base.Open();
            if (IsOpen)
            {
                // Both replies must succeed; if either fails the port is closed again so a
                // half-identified meter is never left open.
                if (GetParam(idn, out id) && GetParam(headQuery, out head))
                {
                    if (type == types.LabMax)
                    {
                        // setup device for minimal readback
                        SendCommand("conf:read:send pri,quad");
                        // The readback format is set before init so every later fetch returns a
                        // three-field reply.
                        SendCommand("init");
                    }
                    connected = true;
                }
                if (!connected)
                    Close();
            }
        } // Open

        public void Close()
        {
            connected = false;
            base.Close();
        } // Close

        public bool ReadPower(out float power)
        {
            bool valid = false;
            power = -1;
            if (connected)
            {
                string sPower;
                if (type == types.PowerMax)
                {
                    if (GetParam(powerQuery, out sPower))
                    {
                        string[] values = sPower.Split(new Char[] { ',' });
                        // Three fields mean power only; five fields also carry X and Y, which are
                        // cached for ReadPosition.
                        if (values.GetUpperBound(0) == 2)
                        {
                            // just power
                            valid = MyFloat.TryParse(values[0], out power);
                        }
                        else if (values.GetUpperBound(0) == 4)
                        {
                            // power and position
                            valid = MyFloat.TryParse(values[0], out power);
                            // The cache time is updated only when both coordinates parse, so a
                            // partial position never refreshes the cache.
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
                        // Replies that do not have exactly three fields are rejected and power
                        // stays -1.
                        if (values.GetUpperBound(0) == 2)
                        {
                            valid = MyFloat.TryParse(values[0], out power);
                        }
                    }
                }
                else
                {
                    // Other types reply with a bare number.
                    valid = GetParam(powerQuery, out power);
                }
            }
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
                    // LabMax takes the position from fields 1 and 2 of a fresh power fetch, which
                    // also draws a new reading from the meter.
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

        /// <summary>
        /// Reports -1 and false when not connected.
        /// </summary>
        public bool ReadWavelength(out float Nm)
        {
            if (connected)
                return GetParam(wavelengthQuery, out Nm);
            Nm = -1;
            return false;
        } // ReadWavelength
    }
}
