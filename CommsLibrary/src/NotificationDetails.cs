using System;
using System.Collections.Generic;

namespace CommsLibrary
{
    /// <summary>
    /// Framing modes of a device link. The first three are the CRC8 modes SerialCom negotiates
    /// (EP=0, EP=1, EP=2); the later ones are newer firmware framings that a port without support
    /// for them refuses, so its UseChecksums keeps the old value. Callers compare modes by order
    /// ("at least CRC8"), so values only grow.
    /// </summary>
    public enum CheckSum
    {
        None, DigitSequence, DigitOrLetterSequence, Crc16, XmlRev2, BkTrdSt,
        Off = None, NoChecksums = None, Plain = None, Legacy = None,
        Checksum = DigitSequence, Crc8 = DigitOrLetterSequence, CRC8 = Crc8, CRC16 = Crc16, CRC16_IBM = Crc16
    }

    /// <summary>
    /// One notification or telegram collected by TransactionWithChecksums: type 'N' or 'T', and
    /// the text without its marker. Both timestamps are the creation time in UTC; verbocity
    /// stays -1 unless a handler sets it.
    /// </summary>
    public class NotificationDetails
    {
        /// <summary>
        /// Verbosity of a debug message: a message is shown when its level is at or below the
        /// chosen level, so None shows nothing and All shows everything.
        /// </summary>
        public enum Level { None, Critical, Error, Warning, Info, ctrl, Comms2, Debug, DETAILED, LowPriority, Maximum, All, err = Error, DEBUG = Debug }

        public char type;
        public string text;
        public int verbocity = -1;
        public Level level = Level.Info;
        /// <summary>
        /// The framing the text arrived in.
        /// </summary>
        public CheckSum checkSum;
        public DateTime sent = DateTime.UtcNow;
        public DateTime received = DateTime.UtcNow;

        public NotificationDetails(char type, string text)
        {
            this.type = type;
            this.text = text;
        }

        public NotificationDetails(char type, string text, CheckSum checkSum)
            : this(type, text)
        {
            this.checkSum = checkSum;
        }
    }

    /// <summary>
    /// Raised once per transaction with every notification it collected, in arrival order.
    /// </summary>
    public delegate void NotificationDelegate(List<NotificationDetails> notificationDetails);
}
