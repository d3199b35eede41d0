using System;
using System.Threading;
using CommsLibrary;
using Xunit;

namespace Tests
{
    [Collection("Serial ports")]
    public class CommsLibraryTests
    {
        [Fact]
        public void Crc8FramesACommandAsTheLaserExpects()
        {
            CRC8 crc = new CRC8();
            // LaserSerialPort sends "EP=0:0A6" when it switches checksums off.
            Assert.Equal("EP=0:0A6", crc.AddChecksum("EP=0:0"));
            Assert.True(crc.VerifyChecksum("EP=0:0A6"));
            Assert.False(crc.VerifyChecksum("EP=1:0A6"));
            Assert.False(crc.VerifyChecksum("EP=0:0ZZ"));
        }

        [Fact]
        public void NumbersParseInvariantly()
        {
            float f;
            Assert.True(MyFloat.TryParse("1,234.5", out f));
            Assert.Equal(1234.5f, f);
            Assert.False(MyFloat.TryParse("abc", out f));
            int i;
            Assert.True(MyInt32.TryParse("-42", out i));
            Assert.Equal(-42, i);
        }
    
        [Fact]
        public void SerialTransactionStripsTheEchoOfAnAnswer()
        {
            using (PtyPair pty = new PtyPair())
            {
                pty.Serve(line => line + " 1234\r\n");
                SerialCom port = new SerialCom(pty.Host, 19200);
                port.Open();
                Assert.True(port.IsOpen);
                string reply;
                Assert.True(port.Transaction("?SN", out reply));
                Assert.Equal("1234", reply);
                int n;
                Assert.True(port.GetParam("?HOURS", out n));
                Assert.Equal(1234, n);
                // Opening a port that is already open throws.
                Assert.Throws<InvalidOperationException>(() => port.Open());
                bool free = false;
                // Another thread can take the mutex only if Transaction and GetParam released it.
                Thread other = new Thread(() => { free = port.GetMutex(); if (free) port.ReleaseMutex(); });
                other.Start();
                other.Join();
                Assert.True(free);
                port.Close();
            }
        }
    }
}
