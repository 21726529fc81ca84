/*
 * Builds, sends and checks framed DDC command packets through the ISimI2CCtrl stored by
 * InitI2CCtrl. InitI2CCtrl must be called before any other transfer, because all transfers go
 * through that static field. DDC_Write frames a payload with a header, a length and an XOR
 * checksum. DDC_Read writes a request, waits, then reads a reply and checks its header.
 * DDC_WriteEDID sends data in 32-byte blocks and confirms each block with DDC_ReadChkSum, retrying
 * on a mismatch, while IsDDCFormatOK locates and verifies a frame inside a raw byte buffer.
 */
using System;

namespace RENNOVIA
{
    public static class RENNOVIADebugCmd
    {
        const byte _BIT0 = 0x01;
        const byte _BIT1 = 0x02;
        const byte _BIT2 = 0x04;
        const byte _BIT3 = 0x08;
        const byte _BIT4 = 0x10;
        const byte _BIT5 = 0x20;
        const byte _BIT6 = 0x40;
        const byte _BIT7 = 0x80;

        static ISimI2CCtrl _i2cCtrl;

        public static void InitI2CCtrl(ISimI2CCtrl i2cCtrl)
        {
            _i2cCtrl = i2cCtrl;
        }

        public static bool DDC_Write(byte[] data)
        {
            // The length byte is the payload count with bit 7 set, so a 2-byte payload gives 0x82.
            // The payload must stay under 128 bytes for the count to fit in the low seven bits.
            byte length = (byte)(data.Length | _BIT7);
            byte checkSum = 0;

            byte[] writeCmds = new byte[data.Length + 4];
            writeCmds[0] = 0x6E; //Header
            writeCmds[1] = 0x51; //slv_Addr
            writeCmds[2] = length;
            Array.Copy(data, 0, writeCmds, 3, data.Length);

            // The checksum is the XOR of every frame byte before the last slot, header and address
            // included. For payload 01 02 it is 6E^51^82^01^02 = 0xBE, giving the frame 6E 51 82
            // 01 02 BE.
            for (int i = 0; i < writeCmds.Length - 1; i++)
            {
                checkSum = (byte)(checkSum ^ writeCmds[i]);
            }
            writeCmds[writeCmds.Length - 1] = checkSum;

            // With GraphicCardI2CCtrl, the first frame byte (0x6E) becomes the slave address, and
            // the remaining bytes, starting with 0x51, are sent as payload.
            bool result = _i2cCtrl.WriteData(writeCmds);

            string strMessage = "";
            for (int i = 3; i < writeCmds.Length; i++)
            {
                strMessage += writeCmds[i].ToString("X2") + " ";
            }

            return result;
        }

        /// <summary>
        /// Returns the reply buffer only when the request was written, the read succeeded, and the
        /// reply starts with 0x6E followed by a length byte above 0x80; every other path returns
        /// null. delayTime is in microseconds, so the default waits 1 ms between the write and the
        /// read.
        /// </summary>
        public static byte[] DDC_Read(byte[] data, int recvLen, int delayTime = 1000)
        {
            string strTraceMsg = "";
            for (int i = 0; i < data.Length; i++)
            {
                strTraceMsg += data[i].ToString("X2") + " ";
            }

            if (DDC_Write(data) == false)
            {
                return null;
            }

            WinIOLib.DelayUs(delayTime);
            // GraphicCardI2CCtrl.ReadData uses this single byte as the slave address for the read.
            byte[] wrCmds = new byte[] { 0x6F };
            byte[] recvData = new byte[recvLen];
            strTraceMsg = "";

            if (_i2cCtrl.ReadData(recvData, wrCmds) == true)
            {
                for (int i = 0; i < recvData.Length; i++)
                {
                    strTraceMsg += recvData[i].ToString("X2") + " ";
                }
                // recvLen must be at least 2, because the header and length bytes are indexed
                // here.
                if (recvData[0] != 0x6E || recvData[1] <= 0x80)
                {
                    return null;
                }
                return recvData;
            }
            else
            {
                for (int i = 0; i < recvData.Length; i++)
                {
                    strTraceMsg += recvData[i].ToString("X2") + " ";
                }
                return null;
            }
        }

        /// <summary>
        /// XORs the bytes from startIdx to the end. DDC_WriteEDID passes 3, so only the 32 data
        /// bytes count, not the command bytes or the offset.
        /// </summary>
        private static byte CalCheckSum(byte[] data, int startIdx = 0)
        {
            byte chkSum = 0x00;

            for (int i = startIdx; i < data.Length; i++)
            {
                chkSum = (byte)(chkSum ^ data[i]);
            }
            return chkSum;
        }

        /// <summary>
        /// Each round sends command 0xCC 0x20, a one-byte offset and the next 32 data bytes, waits
        /// 100 ms, then compares the device's reported checksum with the local one. data.Length
        /// must be a multiple of 32, or the last Array.Copy throws. A match moves to the next block
        /// and resets the retry count, while five mismatches in a row on one block end the loop.
        /// For 128 bytes the offsets are 0, 32, 64 and 96.
        /// </summary>
        public static bool DDC_WriteEDID(byte[] data)
        {
            int retryCnt = 0;
            int i = 0;
            int cks = 0;
            byte[] writeCmds = new byte[35];
            writeCmds[0] = 0xCC;
            writeCmds[1] = 0x20;

            while (i < data.Length && retryCnt < 5)
            {
                writeCmds[2] = (byte)i;//offset
                Array.Copy(data, i, writeCmds, 3, 32);
                byte reqChk = CalCheckSum(writeCmds, 3);
                // The write result is not checked here; a failed write shows up as a checksum
                // mismatch on the readback.
                DDC_Write(writeCmds);
                WinIOLib.DelayMs(100);
                // A failed read gives -1, which never equals a byte checksum, so it counts as a
                // retry.
                cks = DDC_ReadChkSum();
                if (reqChk != cks)
                {
                    retryCnt++;
                }
                else
                {
                    retryCnt = 0;
                    i += 32;
                }
            }

            // True only when every block was confirmed; leaving the loop with retryCnt at 5
            // returns false.
            if (retryCnt == 0 && i == data.Length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requests the checksum with 0xCC 0x8E and reads 5 bytes. A reply whose length byte, with
        /// bit 7 removed, equals 2 (as in 6E 82 cs) carries the checksum in byte 2. Any other
        /// reply, or a failed read, returns -1.
        /// </summary>
        public static int DDC_ReadChkSum()
        {
            byte[] data = DDC_Read(new byte[2] { 0xCC, 0x8E }, 5, 1000);
            if (data == null)
            {
                return -1;
            }

            if ((data[1] & ~_BIT7) == 0x02)
            {
                return data[2];
            }
            return -1;

        }

        /// <summary>
        /// Scans for the first 0x6E whose next byte exceeds 0x80 and whose implied checksum
        /// position fits in the buffer. For 6E 83 a b c k, the length index is 1, the count is 3
        /// and the checksum index is 5. The bytes from 0x6E up to the checksum byte are XORed, then
        /// XORed with 0x50, and compared. The ref outputs are written only when this matches.
        /// </summary>
        public static bool IsDDCFormatOK(byte[] ddc, ref int slaveAddrIndex, ref int lengthIndex, ref int checkSumIndex)
        {
            int slaveAddrIndex1 = -1;
            int lengthIndex1 = -1;
            int checkSumIndex1 = -1;

            for (int i = 0; i < ddc.Length; i++)
            {
                if (ddc[i] == 0x6E)
                {
                    slaveAddrIndex1 = i;
                    if (((slaveAddrIndex1 + 1) < ddc.Length) && (ddc[slaveAddrIndex1 + 1] > 0x80))
                    {
                        lengthIndex1 = slaveAddrIndex1 + 1;
                        if (((lengthIndex1 + (ddc[slaveAddrIndex1 + 1] & ~_BIT7) + 1) < ddc.Length))
                        {
                            checkSumIndex1 = lengthIndex1 + (ddc[slaveAddrIndex1 + 1] & ~_BIT7) + 1;
                            break;
                        }
                    }
                }
            }

            if (slaveAddrIndex1 == -1 || lengthIndex1 == -1 || checkSumIndex1 == -1)
            {
                return false;
            }

            if ((checkSumIndex1 - lengthIndex1 <= 0) || (lengthIndex1 - slaveAddrIndex1 <= 0) || (checkSumIndex1 - slaveAddrIndex1 <= 0))
            {
                return false;
            }

            byte checkSumTemp = 0;
            for (int i = slaveAddrIndex1; i < checkSumIndex1; i++)
            {
                checkSumTemp ^= ddc[i];
            }
            checkSumTemp ^= 0x50;

            if (checkSumTemp == ddc[checkSumIndex1])
            {
                slaveAddrIndex = slaveAddrIndex1;
                lengthIndex = lengthIndex1;
                checkSumIndex = checkSumIndex1;

                return true;
            }

            return false;
        }

    }
}
