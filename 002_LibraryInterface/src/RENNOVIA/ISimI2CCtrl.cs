/*
 * Defines what an I2C controller offers: bit-level line levels, start and stop, single-byte
 * transfers, and whole-buffer writes and reads addressed either by a slave byte or by the buffer's
 * first byte.
 */
using System.Windows;

namespace RENNOVIA
{
    public interface ISimI2CCtrl
    {
        Levels SDA { get; set; }
        Levels SCL { get; set; }
        bool I2C_Start();
        void I2C_Stop();

        byte I2C_RecvByte(bool IsAck);
        bool I2C_SendByte(byte data);

        bool WriteData(byte slvAddr, byte[] arr);
        byte ReadData(byte slvAddr, byte[] arr);
        bool WriteData(byte[] data);
        bool ReadData(byte[] data, byte[] wrCmds = null);

        bool Init();
    }

    public enum Levels
    {
        Low = 0,
        High = 1
    }
}
