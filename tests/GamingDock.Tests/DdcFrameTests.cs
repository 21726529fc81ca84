/*
 * Checks RENNOVIADebugCmd's DDC/CI framing through a recording ISimI2CCtrl that keeps the last
 * frame written and returns a preset reply. Writes must carry the 0x6E 0x51 header, a 0x80|length
 * byte and an XOR checksum. Reads must send such a frame and accept only replies that start with
 * 0x6E and carry a nonzero length.
 */
using RENNOVIA;
using Xunit;

namespace GamingDock.Tests
{
    // DDC/CI 帧：6E 51 80|n payload xor（RENNOVIADebugCmd.DDC_Write）
    [Collection("JallaRo")]
    public class DdcFrameTests
    {
        private sealed class RecordingI2C : ISimI2CCtrl
        {
            public byte[] Written;
            public byte[] Reply;
            public Levels SDA { get; set; }
            public Levels SCL { get; set; }
            public bool I2C_Start() => true;
            public void I2C_Stop() { }
            public byte I2C_RecvByte(bool IsAck) => 0;
            public bool I2C_SendByte(byte data) => true;
            public bool WriteData(byte slvAddr, byte[] arr) => true;
            public byte ReadData(byte slvAddr, byte[] arr) => 0;
            /// <summary>
            /// Only this overload records, so the tests see the whole frame that DDC_Write builds.
            /// </summary>
            public bool WriteData(byte[] data) { Written = data; return true; }
            public bool ReadData(byte[] data, byte[] wrCmds = null)
            {
                Array.Copy(Reply, data, Math.Min(Reply.Length, data.Length));
                // Reports success only when the read command starts with 0x6F, which also checks
                // the address byte that DDC_Read sends.
                return wrCmds[0] == 0x6F;
            }
            public bool Init() => true;
        }

        [Fact]
        public void DDC_Write_frames_payload_with_length_and_xor_checksum()
        {
            var i2c = new RecordingI2C();
            RENNOVIADebugCmd.InitI2CCtrl(i2c);

            Assert.True(RENNOVIADebugCmd.DDC_Write(new byte[] { 0xCC, 0x90, 0x01 }));

            // The length byte 0x83 is 0x80 plus the three payload bytes; the checksum XORs every
            // byte before it.
            byte xor = 0x6E ^ 0x51 ^ 0x83 ^ 0xCC ^ 0x90 ^ 0x01;
            Assert.Equal(new byte[] { 0x6E, 0x51, 0x83, 0xCC, 0x90, 0x01, xor }, i2c.Written);
        }

        [Fact]
        public void DDC_Read_returns_only_replies_framed_6E_with_a_length()
        {
            var i2c = new RecordingI2C();
            RENNOVIADebugCmd.InitI2CCtrl(i2c);

            i2c.Reply = new byte[] { 0x6E, 0x81, 0x01, 0x6E ^ 0x81 ^ 0x01 ^ 0x50 };
            Assert.Equal(i2c.Reply, RENNOVIADebugCmd.DDC_Read(new byte[] { 0xCC, 0xA9 }, 4, 0));
            // The read command is framed the same way as a write: 0x82 for its two bytes, followed
            // by the checksum.
            Assert.Equal(new byte[] { 0x6E, 0x51, 0x82, 0xCC, 0xA9, 0x6E ^ 0x51 ^ 0x82 ^ 0xCC ^ 0xA9 }, i2c.Written);

            // A length byte of 0x80 means an empty payload, so the reply is rejected; below, a
            // first byte of 0x6F is rejected too.
            i2c.Reply = new byte[] { 0x6E, 0x80, 0xBE, 0x00 }; // 空消息
            Assert.Null(RENNOVIADebugCmd.DDC_Read(new byte[] { 0xCC, 0xA9 }, 4, 0));
            i2c.Reply = new byte[] { 0x6F, 0x81, 0x01, 0x00 };
            Assert.Null(RENNOVIADebugCmd.DDC_Read(new byte[] { 0xCC, 0xA9 }, 4, 0));
        }
    }
}
