/*
 * Updates a monitor's scaler firmware over DDC/CI, using a graphics-card I2C controller shared
 * with RENNOVIADebugCmd. A caller lists monitors, picks one with SetConnectMonitorIndex, then
 * calls RunIspAsycn, which loads the .bin on a BackgroundWorker. OpenBinFile trims, pads and
 * validates the image and its embedded info block. RunDPISP then tunes packet size and delay,
 * streams 4 KiB sectors with a count and checksum check after each one, triggers the flash and
 * polls for the result. The DDC_* helpers build the two-byte command frames, and progress, status
 * text and the final result reach the caller through three events, with status text raised from
 * the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using WinISP.BaseClass;
using RENNOVIA;


namespace JallaRo
{
    /// <summary>
    /// Receives a percentage from 0 to 100, forwarded from the worker's ProgressChanged event.
    /// </summary>
    public delegate void ProgressChangedHandler(int progress);
    /// <summary>
    /// SetStatusMsg always passes level 0; the ShowMessage calls here pass 0, 1, 3 or 4 for notices
    /// and errors.
    /// </summary>
    public delegate void ShowMessageHandler(int msgLevel , string msg);
    /// <summary>
    /// result is true only when the worker finished without an exception and RunDPISP returned
    /// true; message holds the exception text or is empty.
    /// </summary>
    public delegate void IspTaskCompletedHandler(bool result, string message);
    /// <summary>
    /// Each instance owns one I2C controller and one BackgroundWorker, and runs one ISP task at a
    /// time, guarded by _IsRunISP and IsBusy. Device facts learned while connecting, such as
    /// _chipType and IsConnect, are reused by later steps.
    /// </summary>
    public class RENNOVIAIspTask
    {
        /// <summary>
        /// Holds the result of the last device handshake; CompareBinInfo clears it on any mismatch.
        /// </summary>
        bool IsConnect;
        /// <summary>
        /// Set through SetISPStatus; AdjustPacketParam clears it when a probe fails, and RunDPISP
        /// reads it right after that call.
        /// </summary>
        bool _IsRunISP;
        /// <summary>
        /// Created once in the constructor and registered with RENNOVIADebugCmd through
        /// InitI2CCtrl; the many casts to GraphicCardI2CCtrl depend on this concrete type.
        /// </summary>
        ISimI2CCtrl _simI2cCtrl;
        /// <summary>
        /// True when the selected connector reports HDMI; it only affects the Intel branch of the
        /// delay selection.
        /// </summary>
        bool _IsHDMIConnect;


        /// <summary>
        /// Unit used to split, pad, skip and verify image data; InitBinaryFile rounds image lengths
        /// up to a multiple of it.
        /// </summary>
        const int _flashSectorSize = 4 * 1024;  //flash sector size

        /// <summary>
        /// Chip type byte returned by the handshake; it is 0 until a device answers and is reset to
        /// 0 when SetConnectMonitorIndex fails. Chip type 0x2 gets the shorter delays on AMD and
        /// NVIDIA cards.
        /// </summary>
        byte _chipType;
        const int WM_DEVICECHANGE = 0x0219;
        const int DBT_DEVNODES_CHANGED = 0x0007;
        int _numberOfMonitors;
        int _lastNumOfMonitors;
        /// <summary>
        /// 16-bit wrapping sum of every byte of the last file read by InitBinaryFile, including
        /// trailing 0xFF bytes that are later cut. OpenBinFile compares it with the hex value in
        /// the file name. RunDPISP overwrites it when it reads the main file and rootimage.bin.
        /// </summary>
        ushort _checkSum;
        /// <summary>
        /// Chosen by getMonitorList and Connect from the card vendor, the chip type and the
        /// connector type.
        /// </summary>
        int _pktDelayTime;
        /// <summary>
        /// Captured once when the type is initialised, so later changes to the working directory do
        /// not move the log files.
        /// </summary>
        static string resultFolder = Directory.GetCurrentDirectory() + "\\"; 
        /// <summary>
        /// One 4 KiB slice of an image. Callers fill it with 0xFF through Clear before copying in a
        /// possibly shorter tail, so a short last slice is padded with 0xFF. IsEmpty marks slices
        /// that RunDPISP skips instead of sending.
        /// </summary>
        class FlashSectorInfo
        {
            public byte[] data;
            public bool IsEmpty;
            public FlashSectorInfo()
            {
                // Starts zeroed with IsEmpty false; a sector is only meaningful after Clear, a
                // copy and CheckEmpty, in that order.
                data = new byte[_flashSectorSize];
                Array.Clear(data, 0, data.Length);
                IsEmpty = false;
            }
            public void Clear()
            {
                for (int i = 0; i < _flashSectorSize; i++)
                    data[i] = 0xff;
            }

            /// <summary>
            /// Sets IsEmpty only when all 4096 bytes are 0xFF; the first other byte ends the scan.
            /// </summary>
            public void CheckEmpty()
            {
                IsEmpty = true;
                for (int i = 0; i < _flashSectorSize; i++)
                {
                    if (data[i] != 0xff)
                    {
                        IsEmpty = false;
                        break;
                    }
                }
            }


            /// <summary>
            /// Adds all 4096 bytes, including 0xFF padding, and keeps the low 16 bits. The raw sum
            /// can reach 4096 × 255 = 1,044,480, so the mask is needed to match the 16-bit checksum
            /// the device reports.
            /// </summary>
            public int CheckSum()
            {
                int sum = 0;
                for (int i = 0; i < _flashSectorSize; i++)
                    sum += data[i];

                return sum & 0xFFFF;
            }
        }

        #region Define binary structure for struct Graphic_Card_ISP_Bin_Info

        /// <summary>
        /// Copies the struct through unmanaged memory using its marshalling layout, so the array
        /// length is Marshal.SizeOf of the object rather than its managed size.
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(structObj, structPtr, false);
            Marshal.Copy(structPtr, bytes, 0, size);
            Marshal.FreeHGlobal(structPtr);
            return bytes;
        }
        /// <summary>
        /// Reads only the first Marshal.SizeOf(type) bytes as the struct and ignores any extra
        /// bytes; returns null when the array is shorter than that.
        /// </summary>
        public static object BytesToStuct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, structPtr, size);
            object obj = Marshal.PtrToStructure(structPtr, type);
            Marshal.FreeHGlobal(structPtr);
            return obj;
        }

        /// <summary>
        /// Selects what CompareBinInfo checks. FW_OPT_0 checks the model, panel, board and chip
        /// names only; FW_OPT_1 checks those names plus the firmware version; FW_OPT_2 checks the
        /// firmware version only.
        /// </summary>
        public enum FW_OPT
        {
            FW_OPT_0 = 0,
            FW_OPT_1,
            FW_OPT_2,
        };

        /// <summary>
        /// With Pack = 1 and single-byte characters, the block is 4 + 2 + 12 + 9 + 20 + 20 + 30 +
        /// 30 + 20 = 147 bytes, read from the image at _binInfoStartAddr. Its string fields are the
        /// values matched against the device in CompareBinInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct Graphic_Card_ISP_Bin_Info
        {
            public uint u32Magic;
            public ushort u16Revision;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
            public string DateStr;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string TimeStr;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string FWVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string ModelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public string PanelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public string BoardName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string ChipName;
        }

        /// <summary>
        /// Fails when the image is too short to hold the whole block at the configured offset, or
        /// when the magic word differs. With the default offset 0x41380, the image needs at least
        /// 0x41380 + 147 bytes. _binInfo is assigned before the magic check, so it changes even
        /// when the check fails.
        /// </summary>
        bool GetBinInfo(byte[] data)
        {
            if (data.Length < _binInfoStartAddr + Marshal.SizeOf(typeof(Graphic_Card_ISP_Bin_Info)))
                return false;

            byte[] info = new byte[Marshal.SizeOf(typeof(Graphic_Card_ISP_Bin_Info))];

            Array.Copy(data, _binInfoStartAddr, info, 0, info.Length);

            _binInfo = (Graphic_Card_ISP_Bin_Info)BytesToStuct(info, typeof(Graphic_Card_ISP_Bin_Info));

            if (_binInfo.u32Magic != GC_ISP_BIN_INFO_MAGIC)
                return false;

            return true;
        }


        /// <summary>
        /// Offset of the info block inside the padded image; the constructor can replace the
        /// default.
        /// </summary>
        uint _binInfoStartAddr = BIN_INFO_START_ADDR;
        const uint BIN_INFO_START_ADDR = 0x41380;
        const uint GC_ISP_BIN_INFO_MAGIC = 0x55AA789A;
        const ushort GC_ISP_REVISION = 1;

        FW_OPT _FW_OPT;
        /// <summary>
        /// Filled by GetBinInfo from the loaded image; CompareBinInfo matches its strings against
        /// the device.
        /// </summary>
        Graphic_Card_ISP_Bin_Info _binInfo;
        /// <summary>
        /// Set by DDC_GetVersion to the three character codes of an "x.y.z" reply, such as 0x31 for
        /// '1'; left unchanged when the reply has another shape.
        /// </summary>
        byte _ver0, _ver1, _ver2;
        /// <summary>
        /// Counts failed writes in DDC_SetData; nothing in this class resets it.
        /// </summary>
        uint errDDCWr;
        #endregion

        /// <summary>
        /// DoWork runs on a thread-pool thread. ProgressChanged and RunWorkerCompleted are raised
        /// through the synchronization context of the thread that called RunWorkerAsync.
        /// </summary>
        BackgroundWorker m_BackgroundWorker_IspTask = new BackgroundWorker();

        /// <summary>
        /// The I2C controller is created here and handed to RENNOVIADebugCmd before any DDC call is
        /// made. fwOption fixes what CompareBinInfo checks for the life of the object;
        /// binInfoStartAddr moves the info block lookup.
        /// </summary>
        public RENNOVIAIspTask(FW_OPT fwOption, uint binInfoStartAddr = BIN_INFO_START_ADDR)
        {
            if (_simI2cCtrl == null)
            {
                _simI2cCtrl = new GraphicCardI2CCtrl();
            }

            RENNOVIADebugCmd.InitI2CCtrl(_simI2cCtrl);
            _binInfoStartAddr = binInfoStartAddr;
            _FW_OPT = fwOption;
            this.m_BackgroundWorker_IspTask.DoWork += new DoWorkEventHandler(BackgroundWorker_IspTask_Do);
            this.m_BackgroundWorker_IspTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker_IspTask_CompletedHandler);
            this.m_BackgroundWorker_IspTask.ProgressChanged += new ProgressChangedEventHandler(this.PregressChangeEventHandler);

            // Required by SetProgressValue, because ReportProgress throws when progress reporting
            // is off.
            this.m_BackgroundWorker_IspTask.WorkerReportsProgress = true;
         }

        /// <summary>
        /// Asks the worker to cancel if it is still busy, then detaches the work and completion
        /// handlers.
        /// </summary>
        ~RENNOVIAIspTask()
        {
            if (this.m_BackgroundWorker_IspTask.IsBusy == true)
            {
                this.m_BackgroundWorker_IspTask.WorkerSupportsCancellation = true;
                this.m_BackgroundWorker_IspTask.CancelAsync();
            }
            this.m_BackgroundWorker_IspTask.DoWork -= new DoWorkEventHandler(BackgroundWorker_IspTask_Do);
            this.m_BackgroundWorker_IspTask.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.BackgroundWorker_IspTask_CompletedHandler);
            this.m_BackgroundWorker_IspTask = null;
         }

        /// <summary>
        /// Raised with a percentage by PregressChangeEventHandler.
        /// </summary>
        public event ProgressChangedHandler _ProgressChangedHandler;
        public event ShowMessageHandler _ShowMessageHandler;
        public event IspTaskCompletedHandler _IspTaskCompletedHandler;
         /// <summary>
         /// Reflects only the worker; RunIspAsycn also checks _IsRunISP separately.
         /// </summary>
         public bool IsBusy
        {
            get { return this.m_BackgroundWorker_IspTask.IsBusy; }
        }
        /// <summary>
        /// Returns null when the controller fails to initialise. Otherwise it records the connector
        /// type, registers the controller again, turns the tool flag on and sets the reset flag to
        /// 1. It then picks _pktDelayTime and returns the controller's monitor list. The delay uses
        /// _chipType from any earlier handshake, which is 0 on a new object. It sends no handshake
        /// and leaves IsConnect false.
        /// </summary>
        public List<string> getMonitorList()
        {
            if (!_simI2cCtrl.Init())
                return null;

            //get connector type
            if (((GraphicCardI2CCtrl)_simI2cCtrl).GetConnectedPortType == WinISP.BaseClass.GraphicCardI2CCtrl.PortTypes.HDMI)
                _IsHDMIConnect = true;
            else
                _IsHDMIConnect = false;

            RENNOVIADebugCmd.InitI2CCtrl(_simI2cCtrl);
            // The 10 ms pause separates the tool-flag write from the reset-flag write that
            // follows.
            DDC_SetToolFlag(true);
            WinIOLib.DelayMs(10);
            DDC2CI_SetR2Reset51Flag(0x01);

            IsConnect = false;

            //select DDC-CI packet transfer delay time in us
            _pktDelayTime = 0;
            // AMD uses 200 for chip type 0x2 and 1500 otherwise; NVIDIA uses 200 or 1000; both
            // Intel kinds use 0. Any other card type keeps 0.
            switch (((GraphicCardI2CCtrl)_simI2cCtrl).GetGraphicCardType)
            {
                case GraphicCardI2CCtrl.GRAPHIC_CARD.AMD:
                    if (_chipType == 0x2)
                        _pktDelayTime = 200;
                    else
                        _pktDelayTime = 1500;
                    break;
                case GraphicCardI2CCtrl.GRAPHIC_CARD.NVIDIA:
                    if (_chipType == 0x2)
                        _pktDelayTime = 200;
                    else
                        _pktDelayTime = 1000;
                    break;
                case GraphicCardI2CCtrl.GRAPHIC_CARD.INTEL:
                case GraphicCardI2CCtrl.GRAPHIC_CARD.INTEL_IGCL:
                    if (_IsHDMIConnect)
                    {
                        _pktDelayTime = 0;
                    }
                    else
                    {
                        if (_chipType == 0x2)
                            _pktDelayTime = 0;
                        else
                            _pktDelayTime = 0;
                    }
                    break;
            }

            return ((GraphicCardI2CCtrl)_simI2cCtrl).InitConnectedMonitor;
        }

        /// <summary>
        /// Selects a monitor from the list returned by getMonitorList, passing the index to the
        /// controller unchecked, and handshakes with it. On success it stores the chip type, reads
        /// the version into _ver0.._ver2 and turns the tool flag off. On failure it shows a level-4
        /// message, resets _chipType to 0 and returns false.
        /// </summary>
        public bool SetConnectMonitorIndex(byte index)
        {
            ((GraphicCardI2CCtrl)_simI2cCtrl).SetConnectedMonitorIndex(index);

            DDC_SetToolFlag(true);

            byte chiptype = 0x00;
            IsConnect = DDC_CheckRENNOVIADevice(ref chiptype);
            int count = 0;
            // One first try plus up to 30 more with no pause between them: count is compared
            // before it is incremented, so the values 0 through 29 pass.
            while(!IsConnect && count++<30) {
                IsConnect = DDC_CheckRENNOVIADevice(ref chiptype);
            }
            if (!IsConnect)
            {
                _chipType = 0;
                ShowMessage(4, "Connect RENNOVIA device fail!\n Please make sure connect to RENNOVIA monitor!");
                return false;
            }

            _chipType = chiptype;
            DDC_GetVersion();
            DDC_SetToolFlag(false);

            return true;

        }

        /// <summary>
        /// Returns at once; the outcome arrives through _IspTaskCompletedHandler. Both guards are
        /// needed: RunDPISP clears _IsRunISP before the worker finishes, and RunWorkerAsync throws
        /// while the worker is busy.
        /// </summary>
        public void RunIspAsycn(string filePath)
        {
            if (_IsRunISP || IsBusy)
            {
                ShowMessage(4, "Another Isp Task Already Running");
                return;
            }
            m_BackgroundWorker_IspTask.RunWorkerAsync(filePath);
        }
      
        /// <summary>
        /// Forwards the worker's percentage to subscribers on the context that started the worker.
        /// </summary>
        private void PregressChangeEventHandler(object sender, ProgressChangedEventArgs e)
        {
            if (_ProgressChangedHandler != null)
            {
                _ProgressChangedHandler(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Runs on the worker thread, so ShowMessage and every status message raised here or in
        /// RunDPISP reach handlers on that thread. A load or transfer failure sets e.Result to
        /// false. An exception thrown here is handed to the completed handler in e.Error instead.
        /// </summary>
        private void BackgroundWorker_IspTask_Do(object sender, DoWorkEventArgs e)
        {
            string filePath = e.Argument.ToString();
            string errorMsg = string.Empty;
            if (!OpenBinFile(filePath, ref errorMsg))
            {
                ShowMessage(4, errorMsg);
                e.Result = false;
                return;
            }
            if (!RunDPISP())
            {
                e.Result = false;
                return;
            }
            e.Result = true;
        }

        /// <summary>
        /// After an exception the running flag may still be set, so it is cleared here, which also
        /// writes the tool flag to the device. The &amp;&amp; keeps e.Result from being read when
        /// Error is set, because reading Result then rethrows the exception.
        /// </summary>
        private void BackgroundWorker_IspTask_CompletedHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                SetISPStatus(false);
            if (_IspTaskCompletedHandler != null)
            {
                _IspTaskCompletedHandler(e.Error == null && (bool)e.Result, e.Error == null ? "" : e.Error.Message);
            }
        }


        /// <summary>
        /// Keeps the local running flag and the device's tool flag in step. RunDPISP sets it true
        /// once the file path check passes and clears it on each of its return paths, either
        /// directly or through AdjustPacketParam.
        /// </summary>
        private void SetISPStatus(bool isRunning)
        {
            _IsRunISP = isRunning;

            DDC_SetToolFlag(isRunning);

        }

        private void SetStatusMsg(string msg)
        {
            if (_ShowMessageHandler != null)
                _ShowMessageHandler(0, msg);
        }
        private void ShowMessage(int level, string msg)
        {
            if (_ShowMessageHandler != null)
                _ShowMessageHandler(level, msg);

        }

        /// <summary>
        /// Goes through ReportProgress, so it can only be used while the worker runs; the value
        /// reaches _ProgressChangedHandler through PregressChangeEventHandler.
        /// </summary>
        private void SetProgressValue(int value)
        {
            m_BackgroundWorker_IspTask.ReportProgress(value);
        }


        string _binFilePath = string.Empty;
        string _eddFilePath = string.Empty;


        object _lockObj = new object();
        /// <summary>
        /// Upper bound of the packet-length search in AdjustPacketParam; no longer packet is ever
        /// tried.
        /// </summary>
        int defaultPktLen = 59;


        /// <summary>
        /// The loaded image cut into 4 KiB sectors. Every run goes through OpenBinFile, which
        /// clears this list, and RunDPISP rebuilds it only when it is empty, so each run splits the
        /// current file.
        /// </summary>
        List<FlashSectorInfo> flashSectorInfo = new List<FlashSectorInfo>();



        /// <summary>
        /// Calls are kept only when DEBUG is defined. Appends one timestamped line to a daily file
        /// in resultFolder named "&lt;fileName&gt;_&lt;yyyy-MM-dd&gt;.log", or named by the date
        /// alone when fileName is empty.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteLog(string str, string fileName)
        {
            StreamWriter streamWriter = null;
            if (!System.IO.Directory.Exists(resultFolder))
            {
                System.IO.Directory.CreateDirectory(resultFolder);
            }
            if (fileName == "")
            {
                streamWriter = new StreamWriter(resultFolder + DateTime.Now.ToString("yyyy-MM-dd") + ".log", true);
            }
            else
            {
                streamWriter = new StreamWriter(resultFolder + fileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log", true);
            }
            streamWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss.fff: ") + str);
            streamWriter.Close();
            streamWriter = null;
        }


        /// <summary>
        /// Loads and pads the image, checks the info block, then compares the raw file checksum
        /// with four hex digits taken from the file name. For example, "fw_A1B2.bin" is accepted
        /// only when the wrapping byte sum of the file is 0xA1B2. A name without such digits, an
        /// unreadable file or a missing file ends in the catch, because parsing, reading or
        /// handling the null image throws inside the try. On success the sector cache is cleared.
        /// </summary>
        private bool OpenBinFile(string filePath, ref string errMsg)
        {


            try
            {
                FileInfo f = new FileInfo(filePath);

                _binFilePath = f.FullName;
                byte[] data = InitBinaryFile(_binFilePath, ref _checkSum);

                if (!GetBinInfo(data))
                {
                    errMsg = "Scaler firmware file is incorrectly !\nPlease make sure scaler version and scaler firmware are match !\nUpdate abort !";
                    return false;
                }
                else
                {
                    // Takes exactly four characters after the last '_', so "x_12AB.bin" yields
                    // "12AB". With no underscore, LastIndexOf returns -1 and the four characters
                    // come from the start of the name.
                    ushort filecheckSum = Convert.ToUInt16(f.Name.Substring(f.Name.LastIndexOf('_') + 1, 4), 16);
                    if (_checkSum != filecheckSum)
                    {
                        errMsg = "File checksum is not matched! Update abort!";
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                errMsg = "Could not read file from disk, Exception:" + ex.Message;
                return false;
            }

            if (_binFilePath == string.Empty)
                return false;

            // Clearing the cache forces RunDPISP to split the newly loaded file rather than reuse
            // sectors from an earlier one.
            if (flashSectorInfo != null && flashSectorInfo.Count > 0)
                flashSectorInfo.Clear();


            return true;
        }


        /// <summary>
        /// Reads identity strings from the device one at a time and stops at the first failed read
        /// or mismatch, posting both values as status text and clearing IsConnect. Names must match
        /// exactly. The firmware version is compared without its last two characters on both sides,
        /// so "V1.02.03" and "V1.02.07" match while "V1.03.03" does not.
        /// </summary>
        private bool CompareBinInfo()
        {
            string modelname = "", panelname = "", boardname = "", chipname = "", fwVersion = "";

            if ((_FW_OPT == FW_OPT.FW_OPT_0) || (_FW_OPT == FW_OPT.FW_OPT_1))
            {
                if ((!DDC_GetDordariaIspModelName(ref modelname)) || (modelname != _binInfo.ModelName))
                {
                    SetStatusMsg("dev model name [" + modelname + "] is not match [" + _binInfo.ModelName + "]");
                    IsConnect = false;
                    return false;
                }

                if ((!DDC_GetDordariaPanelName(ref panelname)) || (panelname != _binInfo.PanelName))
                {
                    SetStatusMsg("dev panel name [" + panelname + "] is not match [" + _binInfo.PanelName + "]");
                    IsConnect = false;
                    return false;
                }


                if ((!DDC_GetDordariaBoardName(ref boardname)) || (boardname != _binInfo.BoardName))
                {
                    SetStatusMsg("dev board name [" + boardname + "] is not match [" + _binInfo.BoardName + "]");
                    IsConnect = false;
                    return false;
                }


                if ((!DDC_GetDordariaChipName(ref chipname)) || (chipname != _binInfo.ChipName))
                {
                    SetStatusMsg("dev chip name [" + chipname + "] is not match [" + _binInfo.ChipName + "]");
                    IsConnect = false;
                    return false;
                }
            }
            if (_FW_OPT != FW_OPT.FW_OPT_0)
            {
                if ((!DDC_GetFWVersion(ref fwVersion)) || (fwVersion.Substring(0, fwVersion.Length - 2) != _binInfo.FWVersion.Substring(0, _binInfo.FWVersion.Length - 2)))
                {
                    SetStatusMsg("dev FW-Version [" + fwVersion + "] is not match [" + _binInfo.FWVersion + "]");
                    IsConnect = false;
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Waits delayTime ms, initialises the controller and walks the monitor list, handshaking
        /// with each monitor until one answers. On success it records the chip type and version,
        /// turns the tool flag off and picks _pktDelayTime as getMonitorList does. It posts "Ready"
        /// on every path except the one where no monitor answered.
        /// </summary>
        private void Connect(int delayTime = 0)
        {


            SetStatusMsg("Connect RENNOVIA Monitor...");
            RENNOVIA.WinIOLib.DelayMs(delayTime);

            if (_simI2cCtrl.Init())
            {
                //get connector type
                if (((GraphicCardI2CCtrl)_simI2cCtrl).GetConnectedPortType == WinISP.BaseClass.GraphicCardI2CCtrl.PortTypes.HDMI)
                    _IsHDMIConnect = true;
                else
                    _IsHDMIConnect = false;

                RENNOVIADebugCmd.InitI2CCtrl(_simI2cCtrl);
                DDC_SetToolFlag(true);
                WinIOLib.DelayMs(10);
                DDC2CI_SetR2Reset51Flag(0x01);

                byte chiptype = 0x00;
                IsConnect = false;
                int count = 0;
                SetStatusMsg("Please select a F/W file.");
                List<string> monitorList = ((GraphicCardI2CCtrl)_simI2cCtrl).InitConnectedMonitor;
                for (int i = 0; i < monitorList.Count; i++)
                {
                    monitorList[i].ToUpper().TrimEnd("\n\0 ".ToCharArray());
                    ((GraphicCardI2CCtrl)_simI2cCtrl).SetConnectedMonitorIndex((byte)i);
                    count = 0;
                    // count is reset for each monitor, so each one gets up to 30 handshakes with
                    // no pause between them; the first answer stops the scan.
                    while ((!IsConnect) && (count++ < 30))
                    {
                        IsConnect = DDC_CheckRENNOVIADevice(ref chiptype);
                    }
                    if (IsConnect)
                        break;
                }
                if (!IsConnect)
                {
                    ShowMessage(1, "Scaler firmware file is incorrectly !\nPlease make sure scaler version and scaler firmware are match !\nUpdate abort !");
                    DDC_SetToolFlag(false);
                    return;
                }

                _chipType = chiptype;
                DDC_GetVersion();
                DDC_SetToolFlag(false);

                //select DDC-CI packet transfer delay time in us
                _pktDelayTime = 0;
                switch (((GraphicCardI2CCtrl)_simI2cCtrl).GetGraphicCardType)
                {
                    case GraphicCardI2CCtrl.GRAPHIC_CARD.AMD:
                        if (_chipType == 0x2)
                            _pktDelayTime = 200;
                        else
                            _pktDelayTime = 1500;
                        break;
                    case GraphicCardI2CCtrl.GRAPHIC_CARD.NVIDIA:
                        if (_chipType == 0x2)
                            _pktDelayTime = 200;
                        else
                            _pktDelayTime = 1000;
                        break;
                    case GraphicCardI2CCtrl.GRAPHIC_CARD.INTEL:
                    case GraphicCardI2CCtrl.GRAPHIC_CARD.INTEL_IGCL:
                        if (_IsHDMIConnect)
                        {
                            _pktDelayTime = 0;
                        }
                        else
                        {
                            if (_chipType == 0x2)
                                _pktDelayTime = 0;
                            else
                                _pktDelayTime = 0;
                        }
                        break;
                }

            }
            else
            {
                ShowMessage(1, "GraphicCardCtrl init fail");
            }


            SetStatusMsg("Ready");

        }

        /// <summary>
        /// Runs the whole update on the worker thread. It splits the file into sectors, reboots a
        /// single-image device, reconnects and checks the device's identity, and announces the file
        /// length. It then tries the fast path against rootimage.bin, tunes the packet size and
        /// delay, and streams the sectors with a check after each one. Finally it sends the
        /// whole-image checksum and polls until the device reports a result. It returns true only
        /// when the final status is 2, after a reboot command has been sent.
        /// </summary>
        private bool RunDPISP()
        {

            DDC_SetToolFlag(true);

            // This check happens after the tool flag is already on, before any other device
            // traffic.
            if (_binFilePath == string.Empty)
                return false;

            int updateCount = 0;
            int checkSum = 0;
            int lenSent = 0;
            int cnt = 0;
            int pktCnt = 0;
            int pktFailCnt = 0;
            int checkSumFailCnt = 0;

            int fileLen = 0;
            int sectorLen = 0;
            RENNOVIADebugCmd.InitI2CCtrl(_simI2cCtrl);
            SetISPStatus(true);

            // Reading the file again recomputes _checkSum. fileData is the image with trailing
            // 0xFF bytes trimmed and its length rounded up to whole sectors, so its length is a
            // multiple of 4096.
            byte[] fileData = InitBinaryFile(_binFilePath, ref _checkSum);


            fileLen = fileData.Length;
            int startTime = GetTickCount();
            int elpasedTime = 0;




            if (flashSectorInfo.Count == 0)
            {
                // Because fileData holds whole sectors, sectorLen is always 4096 here; the padding
                // done by Clear only matters for a shorter tail.
                for (int startAddr = 0; startAddr < fileData.Length; startAddr += _flashSectorSize)
                {
                    if (fileData.Length - startAddr >= _flashSectorSize)
                    {
                        sectorLen = _flashSectorSize;
                    }
                    else
                    {
                        sectorLen = fileData.Length - startAddr;
                    }
                    FlashSectorInfo fsi = new FlashSectorInfo();
                    fsi.Clear();
                    Array.Copy(fileData, startAddr, fsi.data, 0, sectorLen);
                    fsi.CheckEmpty();
                    flashSectorInfo.Add(fsi);

                }
            }

            int backFailCnt;

            backFailCnt = 0;

            updateCount = 0;
            int numOfImg = 0;
            // A reply of 1 leads to DDC_SetISPImgOne, then DDC_SetISPReboot and a 10 s wait before
            // reconnecting. Any other value, including the 0 left by a failed read, skips the
            // reboot.
            DDC_GetISPImgNum(ref numOfImg);
            if (numOfImg == 1)
            {
                ShowMessage(0, "Update fimware precedure will reboot the display, and then it will continue to update firmware.");
                SetStatusMsg("Display is rebooting, please waiting...");
                DDC_SetISPImgOne();
                WinIOLib.DelayMs(1000);

                DDC_SetISPReboot();
                WinIOLib.DelayMs(10000);

            }


            IsConnect = false;
            byte chiptype = 0x00;
            // Up to 30 handshakes one second apart, which also gives the rebooted display time to
            // come back.
            while (!IsConnect && (updateCount++ < 30))
            {
                IsConnect = DDC_CheckRENNOVIADevice(ref chiptype);
                if (IsConnect)
                    break;
                WinIOLib.DelayMs(1000);
            }

            if (!IsConnect)
            {
                SetStatusMsg(("Initialize ISP connection fail."));
                SetISPStatus(false);
                return false;
            }


            // The identity check runs against the reconnected device; _chipType is only updated
            // after it passes.
            if (!CompareBinInfo())
            {
                SetISPStatus(false);
                return false;
            }

            _chipType = chiptype;

            int recvSize = 0;
            updateCount = 0;
            // Announces the full padded length and reads it back, up to 30 times 500 ms apart. The
            // device must echo the exact length before any data is sent.
            while (updateCount++ < 30)
            {
                DDC_SetRecvInfo(fileData.Length);
                WinIOLib.DelayMs(500);
                DDC_GetRecvInfo(ref recvSize);
                if (recvSize == fileData.Length)
                    break;
            }
            if (recvSize != fileData.Length)
            {
                SetStatusMsg("Initialize file Information fail.");
                SetISPStatus(false);
                return false;
            }

            // Fast path: imgOneInfo mirrors rootimage.bin from the working directory, split the
            // same way as the main image. Sectors equal to it can be skipped once the device
            // confirms it holds the same root image.
            List<FlashSectorInfo> imgOneInfo = new List<FlashSectorInfo>();
            bool fastISPEn = false;
            UInt16 recvCheckSum = 0;

            string imgOneFile = System.IO.Directory.GetCurrentDirectory();
            imgOneFile = imgOneFile + @"\rootimage.bin";
            if (File.Exists(imgOneFile))
            {
                // recvCheckSum is the 16-bit wrapping sum of the root image bytes, without the
                // padding in its last sector. InitBinaryFile also rounds this file to whole
                // sectors, so sectorLen is 4096 here as well.
                byte[] imgOneData = InitBinaryFile(imgOneFile, ref _checkSum);
                for (int startAddr = 0; startAddr < imgOneData.Length; startAddr += _flashSectorSize)
                {
                    if (imgOneData.Length - startAddr >= _flashSectorSize)
                    {
                        sectorLen = _flashSectorSize;
                    }
                    else
                    {
                        sectorLen = imgOneData.Length - startAddr;
                    }


                    //To calculate the 4K check of the bin file
                    for (int i = 0; i < sectorLen; i++)
                        recvCheckSum += imgOneData[startAddr + i];


                    FlashSectorInfo fsi = new FlashSectorInfo();
                    fsi.Clear();
                    Array.Copy(imgOneData, startAddr, fsi.data, 0, sectorLen);
                    fsi.CheckEmpty();
                    imgOneInfo.Add(fsi);
                }

                // crc1 adds 21 bytes starting at offset 4064 of sector 255, the sector covering
                // 0xFF000 to 0xFFFFF. A root image of 255 sectors or fewer contributes 21 × 0xFF =
                // 5355 instead. The device's DDC_GetCRC value must equal it, checked up to four
                // times 500 ms apart.
                uint crc1 = 0, crc2 = 0;
                int imgOneCheckSum = 0;
                for (int i = 0; i < 21; i++)
                    crc1 += imgOneInfo.Count > 255 ? imgOneInfo[255].data[4064 + i] : 0xFFu;

                for (int i = 0; i < 4; i++)
                {
                    DDC_GetCRC(ref crc2);
                    WinIOLib.DelayMs(500);
                    if (crc1 == crc2)
                    {
                        fastISPEn = true;
                        break;
                    }

                }

                // When the root image matches, the shadow command carries its checksum. After a 17
                // s wait, the device's image-one checksum is polled up to 20 times one second
                // apart, and fastISPEn stays true only if that checksum matches recvCheckSum.
                if (fastISPEn)
                {
                    DDC_SetISPImgShadow(recvCheckSum);
                    SetStatusMsg("Initalize Fast ISP procedure...");
                    WinIOLib.DelayMs(17000);
                    for (int i = 0; i < 20; i++)
                    {
                        DDC_GetImgOneCheckSum(ref imgOneCheckSum);
                        if (recvCheckSum == imgOneCheckSum)
                        {
                            fastISPEn = true;
                            break;
                        }
                        fastISPEn = false;
                        WinIOLib.DelayMs(1000);
                    }
                }
            }

            SetStatusMsg("Transfer Parameter adjusting ...");
            int PKT_LEN = 0;
            int pktDelayTime = 0;
            // Starts from defaultPktLen and a 10000 µs delay ceiling; PKT_LEN and pktDelayTime
            // receive the tuned values used for every sector.
            AdjustPacketParam(defaultPktLen, ref PKT_LEN, 10000, ref pktDelayTime);
            if (!_IsRunISP)
                return false;   // 调整失败时 AdjustPacketParam 已结束烧录状态

            // The probes send data and reset the sent counter, so the file length is announced
            // again before the real transfer.
            recvSize = 0;
            updateCount = 0;
            while (updateCount++ < 30)
            {
                DDC_SetRecvInfo(fileData.Length);
                WinIOLib.DelayMs(500);
                DDC_GetRecvInfo(ref recvSize);
                if (recvSize == fileData.Length)
                    break;
            }
             

            // In the sector loop, lenSent is the byte count the device should report after each
            // sector, and main_checkSum is the checksum it should report. Both are compared after
            // every sector, and a mismatch rewinds one sector.
            bool ImageNoCompare = false;
            startTime = GetTickCount();
            int main_checkSum = 0;

            updateCount = 0;
            for (int idx = 0; idx < flashSectorInfo.Count; idx++)
            {
                ImageNoCompare = false;
                FlashSectorInfo fs = flashSectorInfo[idx];

                // In fast mode, a sector equal to its root-image counterpart is skipped and only
                // differing sectors are sent. Sectors past the end of the root image fall through
                // to the empty and normal rules.
                if (fastISPEn && idx < imgOneInfo.Count)
                {
                    FlashSectorInfo fs1 = imgOneInfo[idx];

                    for (int i = 0; i < _flashSectorSize; i++)
                    {
                        if (fs.data[i] != fs1.data[i])
                        {
                            ImageNoCompare = true;
                            break;
                        }
                    }
                    if (ImageNoCompare)
                    {
                        // Sent sectors add their 16-bit checksum to main_checkSum, so consecutive
                        // sent sectors accumulate. For example, checksums 0xFF00 and 0x0200 give
                        // (0xFF00 + 0x0200) & 0xFFFF = 0x0100.
                        main_checkSum += SendSectorData(fs, backFailCnt, PKT_LEN, pktDelayTime);
                        main_checkSum &= (0xFFFF);
                        lenSent += _flashSectorSize;
                        cnt++;
                    }
                    else
                    {
                        // A skipped sector is not transmitted. The device is told the new byte
                        // count through SetSentInfo, and the expected checksum starts again from
                        // 0.
                        lenSent += _flashSectorSize;

                        if (!SetSentInfo(lenSent))
                        {
                            SetStatusMsg("Send file fail.");
                            SetISPStatus(false);
                            return false;
                        }

                        main_checkSum = 0;
                    }
                }
                else if (fs.IsEmpty)
                {
                    // An all-0xFF sector is skipped the same way, advancing the device's count
                    // without sending data.
                    lenSent += _flashSectorSize;

                    if (!SetSentInfo(lenSent))
                    {
                        SetStatusMsg("Send file fail.");
                        SetISPStatus(false);
                        return false;
                    }

                    main_checkSum = 0;
                }
                else
                {
                    // Every send transmits the whole 4096-byte sector, so lenSent grows by exactly
                    // one sector per send.
                    lenSent += _flashSectorSize;

                    main_checkSum += SendSectorData(fs, backFailCnt, PKT_LEN, pktDelayTime);
                    main_checkSum &= (0xFFFF);

                }



                // Up to four reads of the device counters, stopping as soon as both values match;
                // the 500 is passed through to DDC_Read.
                DDC_GetSentInfo(ref checkSum, ref pktCnt, 500);
                if (lenSent != pktCnt || main_checkSum != checkSum)
                    DDC_GetSentInfo(ref checkSum, ref pktCnt, 500);
                if (lenSent != pktCnt || main_checkSum != checkSum)
                    DDC_GetSentInfo(ref checkSum, ref pktCnt, 500);
                if (lenSent != pktCnt || main_checkSum != checkSum)
                    DDC_GetSentInfo(ref checkSum, ref pktCnt, 500);


                if (pktCnt != lenSent)
                    pktFailCnt++;
                if (main_checkSum != checkSum)
                    checkSumFailCnt++;

                // A mismatch retries the sector. lenSent and the device's count are rolled back
                // one sector, and idx is decremented so that the loop's increment revisits the
                // same index. updateCount counts consecutive failures, resets on any success and
                // aborts the run after more than 30. backFailCnt is never reset during the run and
                // lengthens the delay of every later send.
                if (lenSent != pktCnt || main_checkSum != checkSum)
                {
                    updateCount++;
                    backFailCnt++;

                    lenSent -= _flashSectorSize;
                    main_checkSum = 0;
                    if (lenSent < 0)
                        lenSent = 0;
                    if (idx >= 0)
                        idx--;

                    if (!SetSentInfo(lenSent))
                    {
                        SetStatusMsg("Send file fail.");
                        SetISPStatus(false);
                        return false;
                    }

                    if (updateCount > 30)
                    {
                        SetStatusMsg("Send file fail.");
                        SetISPStatus(false);
                        return false;
                    }
                }
                else
                {
                    updateCount = 0;
                }


                // Progress counts finished sectors, so with 256 sectors, idx 128 reports 50%. A
                // rewind on the first sector leaves idx at -1, shown as 0, and 100% is reported
                // only after the final command.
                if (idx < 0)
                    SetProgressValue(0);
                else
                    SetProgressValue(idx * 100 / flashSectorInfo.Count);
                elpasedTime = GetTickCount() - startTime;
                if (lenSent >= fileData.Length)
                    lenSent = fileData.Length;

                SetStatusMsg("Sent Bytes : " + lenSent.ToString() + ", Elapsed Time : " + elpasedTime.ToString() + " ms");




            }


            // The final checksum is the 16-bit wrapping sum of the padded image, so 0xFF padding
            // counts. It can differ from _checkSum, which covers the raw file.
            ushort imageCheckSum = 0;
            for (int i = 0; i < fileData.Length; i++)
                imageCheckSum += fileData[i];
            DDC_RunISP(imageCheckSum);
            WinIOLib.DelayMs(1000);
            SetProgressValue(100);

            elpasedTime = GetTickCount() - startTime;
            SetStatusMsg("Sent Bytes : " + lenSent.ToString() + ", Elapsed Time : " + elpasedTime.ToString() + " ms");

            updateCount = 0;
            int status = 0;

            // The poll limit scales with image size, at one attempt per second: 120 up to 512 KiB,
            // 240 up to 1 MiB, 480 up to 2 MiB and 960 up to 4 MiB. Larger images keep 120, and a
            // 1536 KiB image gets 480.
            int fileSizeKB = fileLen / 1024;
            int retry_count = 120;
            if (fileSizeKB <= 512)
                retry_count = 120;
            else if (fileSizeKB <= 1024)
                retry_count = 240;
            else if (fileSizeKB <= 2048)
                retry_count = 480;
            else if (fileSizeKB <= 4096)
                retry_count = 960;
            else
                System.Diagnostics.Debug.WriteLine("retry_count parameter too big");


            // Each second the device is handshaked again and, when it answers, its ISP status is
            // read. Status 2 means success; status 1 also ends the wait but counts as failure.
            // status keeps the last value read, or 0 if the device never answers.
            while (updateCount++ < retry_count)
            {
                WinIOLib.DelayMs(1000);
                elpasedTime = GetTickCount() - startTime;
                SetStatusMsg("Updating firmware..., Elapsed Time : " + elpasedTime.ToString() + " ms");
                IsConnect = DDC_CheckRENNOVIADevice(ref chiptype);
                if (IsConnect)
                {
                    DDC_GetISPStatus(ref status);
                    if (status == 2 || status == 1)
                        break;
                }
            }

            elpasedTime = GetTickCount() - startTime;

            if (status == 2)
                SetStatusMsg("Update firmware success, Elapsed Time : " + elpasedTime.ToString() + " ms");
            else
                SetStatusMsg("Update firmware fail, Elapsed Time : " + elpasedTime.ToString() + " ms");

            SetISPStatus(false);
            // Only success sends the reboot command; the running flag was already cleared on both
            // paths.
            if (status == 2)
            {
                DDC_SetISPReboot();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the byte count to the device and reads it back up to 10 times, 1 ms after each
        /// write, returning true as soon as the reported count equals sentLen. AdjustPacketParam
        /// passes 0 after every probe to set the count back to zero.
        /// </summary>
        private bool SetSentInfo(int sentLen)
        {
            int sendcount = 0;
            int checkSum = 0, pktCnt = 0;
            while (sendcount++ < 10)
            {
                DDC_SetSentInfo(sentLen);
                WinIOLib.DelayMs(1);
                DDC_GetSentInfo(ref checkSum, ref pktCnt, 500);
                if (sentLen == pktCnt)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Runs two binary searches on the live link. First it bisects the packet length between 10
        /// and defaultPktLen, keeping the longest length whose single random packet the device
        /// counts and checksums correctly. Then it bisects the delay between packets from 0 to
        /// defaultPktDelayTime µs, sending 10 packets per probe. If setting the count back to zero
        /// fails, it clears the running flag and returns early.
        /// </summary>
        private void AdjustPacketParam(int defaultPktLen, ref int PktLen, int defaultPktDelayTime, ref int pktDelayTime, bool bOnlyAdjustDelaytime = false)
        {
            Random prgRandom = new Random();
            int checkSum = 0, recvCheckSum = 0, recvPktCnt = 0, OldRecvPacketCnt = 0;
            int tmpDefaultPktLen = defaultPktLen;
            int pktLen = 10, tmpPktLen = 10;
            int oldPktDelayTime = defaultPktDelayTime;
            int delayTime = defaultPktDelayTime, tmpPktDelayTime = 0;
            PktLen = defaultPktLen;
            try
            {
                if (!bOnlyAdjustDelaytime)
                {


                    // The loop ends when a step leaves PktLen unchanged, and OldRecvPacketCnt
                    // holds the previous length. With the default 59, a failure at 59 makes 59 the
                    // upper bound and tries (59 + 10) / 2 = 34. A success at 34 raises the lower
                    // bound and tries (34 + 59) / 2 = 46. A success at 59 exits at once.
                    while (OldRecvPacketCnt != PktLen)
                    {
                        OldRecvPacketCnt = PktLen;
                        checkSum = 0;
                        Byte[] data = new Byte[PktLen];

                        for (int i = 0; i < PktLen; i++)
                        {
                            // Fresh random bytes for each probe mean a repeated stale reply is
                            // unlikely to match. The plain sum is at most 59 × 255 = 15045, so it
                            // fits the 16-bit value the device returns.
                            data[i] = (byte)prgRandom.Next();
                            checkSum += data[i];
                        }


                        DDC_SetData(data);
                        WinIOLib.DelayUs(delayTime);
                        DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                        if (PktLen != recvPktCnt || checkSum != recvCheckSum)
                            DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                        if (PktLen != recvPktCnt || checkSum != recvCheckSum)
                            DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                        if (PktLen != recvPktCnt || checkSum != recvCheckSum)
                            DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);

                        // The device's count goes back to 0 after each probe, so the next probe is
                        // measured on its own.
                        if (!SetSentInfo(0))
                        {
                            SetStatusMsg("Adaptive PktLen fail.");
                            SetISPStatus(false);
                            return;
                        }

                        if (PktLen != recvPktCnt || checkSum != recvCheckSum)
                        {
                            tmpDefaultPktLen = PktLen;
                            PktLen = (PktLen + pktLen) / 2;
                        }
                        else
                        {
                            if (PktLen == defaultPktLen)
                                break;

                            pktLen = PktLen;
                            PktLen = (PktLen + tmpDefaultPktLen) / 2;
                        }
                    }

                    // If the last length tried still failed, the 10-byte minimum is used.
                    if (PktLen != recvPktCnt || checkSum != recvCheckSum)
                        PktLen = 10;

                }
                // The delay search starts at 0. delayTime is the upper bound, starting at the
                // default, and tmpPktDelayTime is the lower bound. A failure raises the lower
                // bound and tries the midpoint above it; a success lowers the upper bound and
                // tries the midpoint below it. With a default of 10000, a failure at 0 tries 5000,
                // and a pass there tries 2500. If 0 passes at once, the next value is 0 again and
                // the loop stops.
                tmpPktLen = 10;
                pktDelayTime = 0;
                // oldPktDelayTime starts at the default, so the first pass runs whenever the
                // default is positive. The loop stops when the delay stops changing or reaches the
                // default.
                while ((pktDelayTime < defaultPktDelayTime) && (oldPktDelayTime != pktDelayTime))
                {
                    oldPktDelayTime = pktDelayTime;
                    checkSum = 0;
                    Byte[] data = new Byte[PktLen];

                    for (int i = 0; i < PktLen; i++)
                    {
                        data[i] = (byte)prgRandom.Next();
                        checkSum += data[i];
                    }

                    for (int i = 0; i < tmpPktLen; i++)
                    {
                        DDC_SetData(data);
                        WinIOLib.DelayUs(pktDelayTime);
                    }
                    // Ten identical packets give an expected checksum of ten times the packet sum,
                    // cut to 16 bits, and an expected count of PktLen × 10 bytes.
                    checkSum *= tmpPktLen;
                    checkSum &= (0xffff);

                    DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                    if (PktLen * tmpPktLen != recvPktCnt || checkSum != recvCheckSum)
                        DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                    if (PktLen * tmpPktLen != recvPktCnt || checkSum != recvCheckSum)
                        DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                    if (PktLen * tmpPktLen != recvPktCnt || checkSum != recvCheckSum)
                        DDC_GetSentInfo(ref recvCheckSum, ref recvPktCnt, 500);
                    if (PktLen * tmpPktLen != recvPktCnt || checkSum != recvCheckSum)
                    {
                        tmpPktDelayTime = pktDelayTime;
                        pktDelayTime = (pktDelayTime + delayTime) / 2;
                    }
                    else
                    {
                        delayTime = pktDelayTime;
                        pktDelayTime = (pktDelayTime + tmpPktDelayTime) / 2;
                    }


                    if (!SetSentInfo(0))
                    {
                        SetStatusMsg("Adaptive pktDelayTime fail.");
                        SetISPStatus(false);
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception while probing recreates the controller and reruns only the delay
                // search, with 10-byte packets. Passing true stops a second exception from
                // starting another rerun.
                ShowMessage(3, "Exception: " + ex.Message);
                ((GraphicCardI2CCtrl)_simI2cCtrl).ReCreateGraphicCardCtrl();
                defaultPktLen = 10;
                if (!bOnlyAdjustDelaytime)
                    AdjustPacketParam(defaultPktLen, ref PktLen, 10000, ref pktDelayTime, true);
            }

        }



        /// <summary>
        /// Splits the sector into packets of at most maxPktLen bytes, with a pause in µs after
        /// each; 4096 bytes at 59 per packet are 69 full packets plus one of 25 bytes. After
        /// failures the pause grows: a delay of 0 becomes 200, then 100 µs per failure is added, so
        /// failCnt 2 gives 400 µs. Returns the sector's own 16-bit checksum for the caller to
        /// compare with the device.
        /// </summary>
        private int SendSectorData(FlashSectorInfo si, int failCnt, int maxPktLen, int pktDelayTime)
        {
            bool checkStatus = false;
            if (failCnt > 0)
            {
                if (pktDelayTime == 0)
                    pktDelayTime = 200;


                pktDelayTime += 100 * failCnt;
            }

            int remainBytes = 0;
            int idx = 0;

            while (idx < si.data.Length)
            {
                if (si.data.Length - idx > maxPktLen)
                    remainBytes = maxPktLen;
                else
                    remainBytes = si.data.Length - idx;

                Byte[] data = new Byte[remainBytes];
                Array.Copy(si.data, idx, data, 0, remainBytes);
                DDC_SetData(data);


                if (checkStatus)
                {
                    CheckISPIdleStatus();
                }
                else
                {
                    WinIOLib.DelayUs(pktDelayTime);
                }
                idx += remainBytes;
            }

            return si.CheckSum();
        }

        /// <summary>
        /// Polls the ISP status up to 10 times with a wait of 100 passed to each read, returning
        /// true once it reads 0x99.
        /// </summary>
        private bool CheckISPIdleStatus()
        {
            int idleStatus = 0;
            int checkCnt = 0;

            while (idleStatus != 0x99 && checkCnt++ < 10)
            {
                DDC_GetISPStatus(ref idleStatus, 100);
            }

            if (idleStatus == 0x99)
                return true;

            return false;
        }

        /// <summary>
        /// Clears the sign bit of Environment.TickCount so that readings stay non-negative; elapsed
        /// times are differences between two readings.
        /// </summary>
        int GetTickCount()
        {
            return System.Environment.TickCount & Int32.MaxValue;
        }


        #region DDC command protocol
        /// <summary>
        /// Expects a 7-byte reply whose bytes 2 to 6 look like "1.2.3". The three digit characters
        /// are stored as character codes, and any other shape leaves the fields as they were.
        /// </summary>
        void DDC_GetVersion()
        {
            byte[] cmdRead = { 0xCC, 0x3A };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 7, 1000);
            if (buffer != null)
            {
                byte[] fwVersion = new Byte[5];
                Array.Copy(buffer, 2, fwVersion, 0, 5);

                if ((fwVersion[1] == '.') && (fwVersion[3] == '.'))
                {
                    _ver0 = fwVersion[0];
                    _ver1 = fwVersion[2];
                    _ver2 = fwVersion[4];
                }
            }
        }

        /// <summary>
        /// The text length comes from byte 1 with bit 7 masked off, and the text starts at byte 2.
        /// An empty or failed read returns false with "N.A". Unlike the other name readers, this
        /// one trims whitespace at both ends rather than trailing nulls.
        /// </summary>
        bool DDC_GetModelName(ref string modelName)
        {
            byte[] cmdRead = { 0xCC, 0x36 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 50, 1000);
            if (buffer == null || buffer.Length == 0)
            {
                modelName = "N.A";
                return false;
            }
            modelName = System.Text.ASCIIEncoding.Default.GetString(buffer, 2, buffer[1] & 0x7F).Trim();

            return true;
        }

        /// <summary>
        /// Tries up to three reads with the longer 10000 wait, decodes the reply like the
        /// model-name reader and removes trailing nulls. CompareBinInfo ignores the last two
        /// characters of the result.
        /// </summary>
        public bool DDC_GetFWVersion(ref string fwVersion)
        {
            byte[] cmdRead = { 0xCC, 0xDC };
            byte[] buffer = null;
            for (int i = 0; i < 3; i++)
            {
                buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 32 + 18, 10000);
                if (buffer != null)
                {
                    break;
                }
            }

            if (buffer == null || buffer.Length == 0)
            {
                fwVersion = "N.A";
                return false;
            }

            fwVersion = System.Text.ASCIIEncoding.Default.GetString(buffer, 2, buffer[1] & 0x7F).TrimEnd('\0');

            return true;
        }

        /// <summary>
        /// Single read, decoded like DDC_GetFWVersion, with "N.A" and false on an empty or failed
        /// read.
        /// </summary>
        bool DDC_GetIspModelName(ref string modelName)
        {
            byte[] cmdRead = { 0xCC, 0xDE };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 50, 1000);
            if (buffer == null || buffer.Length == 0)
            {
                modelName = "N.A";
                return false;
            }
            modelName = System.Text.ASCIIEncoding.Default.GetString(buffer, 2, buffer[1] & 0x7F).TrimEnd('\0');

            return true;
        }

        /// <summary>
        /// Single read, decoded the same way, for the panel name.
        /// </summary>
        bool DDC_GetPanelName(ref string panelName)
        {
            byte[] cmdRead = { 0xCC, 0xDF };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 50, 1000);
            if (buffer == null || buffer.Length == 0)
            {
                panelName = "N.A";
                return false;
            }
            panelName = System.Text.ASCIIEncoding.Default.GetString(buffer, 2, buffer[1] & 0x7F).TrimEnd('\0');

            return true;
        }

        /// <summary>
        /// Rejects an empty reply, a masked length below 5, or a reply whose bytes 2 and 3 do not
        /// echo the requested 0x00, 0x50 pair. The string length is byte 5 and the text starts at
        /// byte 6. Up to three reads are tried with the 10000 wait.
        /// </summary>
        public bool DDC_GetDordariaIspModelName(ref string modelName)
        {
            byte[] cmdRead = { 0x01, 0x7B, 0x00, 0x50 };
            byte[] buffer = null;

            for (int i = 0; i < 3; i++)
            {
                buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 50, 10000);
                if (buffer != null)
                {
                    break;
                }
            }

            if ((buffer == null) || ((buffer.Length == 0) || (buffer[1] & 0x7F) < 0x05) || (buffer[2] != 0x00) || (buffer[3] != 0x50))
            {
                modelName = "N.A";
                return false;
            }

            int dataLen = buffer[5];
            modelName = System.Text.ASCIIEncoding.Default.GetString(buffer, 0x06, dataLen).TrimEnd('\0');
            return true;
        }

        /// <summary>
        /// Same checks as the model-name reader, with 0x51 echoed and a 51-byte read.
        /// </summary>
        public bool DDC_GetDordariaPanelName(ref string panelName)
        {
            byte[] cmdRead = { 0x01, 0x7B, 0x00, 0x51 };
            byte[] buffer = null;

            for (int i = 0; i < 3; i++)
            {
                buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 51, 10000);
                if (buffer != null)
                {
                    break;
                }
            }

            if ((buffer == null) || ((buffer.Length == 0) || (buffer[1] & 0x7F) < 0x05) || (buffer[2] != 0x00) || (buffer[3] != 0x51))
            {
                panelName = "N.A";
                return false;
            }

            int dataLen = buffer[5];
            panelName = System.Text.ASCIIEncoding.Default.GetString(buffer, 0x06, dataLen).TrimEnd('\0');
            return true;
        }

        /// <summary>
        /// Same checks as the model-name reader, with 0x52 echoed and a 51-byte read.
        /// </summary>
        public bool DDC_GetDordariaBoardName(ref string boardName)
        {
            byte[] cmdRead = { 0x01, 0x7B, 0x00, 0x52 };
            byte[] buffer = null;

            for (int i = 0; i < 3; i++)
            {
                buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 51, 10000);
                if (buffer != null)
                {
                    break;
                }
            }

            if ((buffer == null) || ((buffer.Length == 0) || (buffer[1] & 0x7F) < 0x05) || (buffer[2] != 0x00) || (buffer[3] != 0x52))
            {
                boardName = "N.A";
                return false;
            }

            int dataLen = buffer[5];
            boardName = System.Text.ASCIIEncoding.Default.GetString(buffer, 0x06, dataLen).TrimEnd('\0');
            return true;
        }

        /// <summary>
        /// Same checks as the model-name reader, with 0x53 echoed and a 51-byte read.
        /// </summary>
        public bool DDC_GetDordariaChipName(ref string chipName)
        {
            byte[] cmdRead = { 0x01, 0x7B, 0x00, 0x53 };
            byte[] buffer = null;

            for (int i = 0; i < 3; i++)
            {
                buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 51, 10000);
                if (buffer != null)
                {
                    break;
                }
            }

            if ((buffer == null) || ((buffer.Length == 0) || (buffer[1] & 0x7F) < 0x05) || (buffer[2] != 0x00) || (buffer[3] != 0x53))
            {
                chipName = "N.A";
                return false;
            }

            int dataLen = buffer[5];
            chipName = System.Text.ASCIIEncoding.Default.GetString(buffer, 0x06, dataLen).TrimEnd('\0');
            return true;
        }

        /// <summary>
        /// Returns byte 2 of the reply, or 0 when the read fails, so a failed read looks like a
        /// cleared flag.
        /// </summary>
        byte DDC2CI_GetToolFlag()
        {

            byte[] cmdRead = { 0xCC, 0xA9 };
            byte flag = 0;
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 3, 1000);
            if (buffer != null)
            {
                flag = buffer[2];
            }
            return flag;
        }


        /// <summary>
        /// Writes the flag, waits 10 ms, then reads it back up to four times 30 ms apart, writing
        /// it again after the third miss. It returns nothing, so a flag that never settles goes
        /// unreported.
        /// </summary>
        void DDC_SetToolFlag(bool en)
        {
            byte[] cmdWrite = { 0xCC, 0x90, 0x00 };
            if (en)
                cmdWrite[2] = 0x01;
            RENNOVIADebugCmd.DDC_Write(cmdWrite);
            WinIOLib.DelayMs(10);
            int retry = 0;
            while (retry <= 3)
            {
                if (Convert.ToBoolean(DDC2CI_GetToolFlag()) == en)
                {
                    retry = 0;
                    break;
                }
                RENNOVIA.WinIOLib.DelayMs(30);
                retry++;

                if ((retry % 3) == 0)
                    RENNOVIADebugCmd.DDC_Write(cmdWrite);
            }
        }

        /// <summary>
        /// Returns byte 2 of the reply, or 0 when the read fails.
        /// </summary>
        public byte DDC2CI_GetR2Reset51Flag()
        {

            byte[] cmdRead = { 0xCC, 0x89, 0x00 };
            byte flag = 0;
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 3, 1000);
            if (buffer != null)
            {
                flag = buffer[2];
            }
            return flag;
        }

        /// <summary>
        /// Sends 1 only when en is 1 and 0 for any other value, then reads the flag back with the
        /// same pattern of a rewrite every third retry used by DDC_SetToolFlag.
        /// </summary>
        public void DDC2CI_SetR2Reset51Flag(byte en)
        {
            byte[] cmdWrite = { 0xCC, 0x89, 0x01, 0x00 };

            if (en == 0x01)
                cmdWrite[3] = en;
            RENNOVIADebugCmd.DDC_Write(cmdWrite);

            WinIOLib.DelayMs(10);
            int retry = 0;
            while (DDC2CI_GetR2Reset51Flag() != en && retry <= 3)
            {
                RENNOVIA.WinIOLib.DelayMs(30);
                retry++;

                if ((retry % 3) == 0)
                    RENNOVIADebugCmd.DDC_Write(cmdWrite);
            }
        }
        /// <summary>
        /// Builds a little-endian 32-bit value from bytes 2 to 5, so 0x78 0x56 0x34 0x12 gives
        /// 0x12345678. A failed read leaves checkSum unchanged.
        /// </summary>
        void DDC_GetCRC(ref uint checkSum)
        {
            byte[] cmdRead = { 0xCC, 0xF1 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 6, 1000);
            if (buffer != null)
            {
                checkSum = (uint)(buffer[2] + (buffer[3] << 8) + (buffer[4] << 16) + (buffer[5] << 24));
            }
        }
        /// <summary>
        /// Sends the length as four little-endian bytes; 0x41000 goes out as 0x00 0x10 0x04 0x00.
        /// </summary>
        void DDC_SetRecvInfo(int recvSize)
        {
            byte[] cmdWrite = { 0xCC, 0xF2, 
                                             (byte)(recvSize & 0xFF), (byte)((recvSize >> 8) & 0xFF),(byte)((recvSize >> 16) & 0xFF), (byte)((recvSize >> 24) & 0xFF)};
            RENNOVIADebugCmd.DDC_Write(cmdWrite);
        }

        /// <summary>
        /// Reads back the same little-endian 32-bit value, or 0 when the read fails.
        /// </summary>
        void DDC_GetRecvInfo(ref int recvSize)
        {
            byte[] cmdRead = { 0xCC, 0xF3 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 6, 1000);
            recvSize = 0;
            if (buffer != null)
            {
                recvSize = buffer[2] + (buffer[3] << 8) + (buffer[4] << 16) + (buffer[5] << 24);
            }
        }

        /// <summary>
        /// Puts the two command bytes in front of the payload, so a 59-byte packet becomes a
        /// 61-byte write. A failed write is only counted in errDDCWr.
        /// </summary>
        void DDC_SetData(Byte[] data)
        {
            byte[] cmdWrite = new byte[2 + data.Length];

            cmdWrite[0] = 0xCC;
            cmdWrite[1] = 0xF4;
            Array.Copy(data, 0, cmdWrite, 2, data.Length);

            if (!RENNOVIADebugCmd.DDC_Write(cmdWrite))
                errDDCWr++;
        }


        /// <summary>
        /// Decodes a little-endian 16-bit checksum from bytes 2 and 3 and a 32-bit count from bytes
        /// 4 to 7. Both are 0 after a failed read, which RunDPISP sees as a mismatch because
        /// lenSent is positive after any sector.
        /// </summary>
        void DDC_GetSentInfo(ref int checkSum, ref int pktCnt, int delayTime)
        {
            byte[] cmdRead = { 0xCC, 0xF5 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 8, delayTime);
            checkSum = 0;
            pktCnt = 0;
            if (buffer != null)
            {
                checkSum = buffer[2] + (buffer[3] << 8);
                pktCnt = buffer[4] + (buffer[5] << 8) + (buffer[6] << 16) + (buffer[7] << 24);
            }
        }

        /// <summary>
        /// status is byte 2, or 0 on failure; CheckISPIdleStatus shortens the default 1000 wait to
        /// 100.
        /// </summary>
        void DDC_GetISPStatus(ref int status, int delayTime = 1000)
        {
            byte[] cmdRead = { 0xCC, 0xF8 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 3, delayTime);
            status = 0;
            if (buffer != null)
            {
                status = buffer[2];
            }
        }

        /// <summary>
        /// Decodes a little-endian 16-bit value from bytes 2 and 3; a failed read leaves checkSum
        /// unchanged.
        /// </summary>
        void DDC_GetImgOneCheckSum(ref int checkSum)
        {
            byte[] cmdRead = { 0xCC, 0xFD };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 4, 500);
            if (buffer != null)
            {
                checkSum = buffer[2] + (buffer[3] << 8);
            }
        }

        /// <summary>
        /// Sends the 16-bit root-image checksum, low byte first.
        /// </summary>
        void DDC_SetISPImgShadow(UInt16 checkSum)
        {
            byte[] cmdWrite = { 0xCC, 0xFC, (byte)(checkSum & 0xFF), (byte)(checkSum >> 8) };

            RENNOVIADebugCmd.DDC_Write(cmdWrite);

        }

        /// <summary>
        /// imgNum is byte 2 of the reply, or 0 when the read fails.
        /// </summary>
        void DDC_GetISPImgNum(ref int imgNum)
        {
            byte[] cmdRead = { 0xCC, 0xF9 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 3, 1000);
            imgNum = 0;
            if (buffer != null)
            {
                imgNum = buffer[2];
            }
        }

        void DDC_SetISPImgOne()
        {
            byte[] cmdWrite = { 0xCC, 0xFA };
            RENNOVIADebugCmd.DDC_Write(cmdWrite);
        }

        void DDC_SetISPReboot()
        {
            byte[] cmdWrite = { 0xCC, 0xFB };
            RENNOVIADebugCmd.DDC_Write(cmdWrite);
        }

        /// <summary>
        /// Uses the same four-byte little-endian framing as DDC_SetRecvInfo.
        /// </summary>
        private void DDC_SetSentInfo(int pktCnt)
        {
            byte[] cmdWrite = { 0xCC, 0xF6,
                                            (byte)(pktCnt & 0xFF), (byte)((pktCnt >> 8) & 0xFF),(byte)((pktCnt >> 16) & 0xFF), (byte)((pktCnt >> 24) & 0xFF)
            };
            RENNOVIADebugCmd.DDC_Write(cmdWrite);
        }


        /// <summary>
        /// Sends two random bytes, and the device must return their 8-bit sum in byte 3; 0xF0 and
        /// 0x20 expect 0x10. Byte 2 is then taken as the chip type, and chipType is written only on
        /// success.
        /// </summary>
        bool DDC_CheckRENNOVIADevice(ref byte chipType, int delayTime = 1000)
        {
            Random prgRandom = new Random();
            byte r1 = (byte)prgRandom.Next();
            byte r2 = (byte)prgRandom.Next();
            byte checkSum = (byte)(r1 + r2);
            byte[] cmdRead = { 0xCC, 0xFE, r1, r2 };
            byte[] buffer = RENNOVIADebugCmd.DDC_Read(cmdRead, 4, delayTime);
            if (buffer != null)
            {
                if (checkSum == buffer[3])
                {
                    chipType = buffer[2];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the whole-image checksum, low byte first, once all sectors have been verified.
        /// </summary>
        void DDC_RunISP(ushort checkSum)
        {
            byte[] cmdWrite = { 0xCC, 0xF7, (byte)(checkSum & 0xFF), (byte)(checkSum >> 8) };
            RENNOVIADebugCmd.DDC_Write(cmdWrite);
        }
        #endregion


        /// <summary>
        /// Returns null when the file does not exist. Otherwise it sums every byte into checkSum
        /// and finds the position just past the last non-0xFF byte. It rounds that position up to a
        /// whole 4 KiB sector and returns an array of that size, filled with 0xFF and holding the
        /// file's leading bytes. Trailing 0xFF bytes beyond the rounded length are dropped, with a
        /// level-4 message giving both lengths.
        /// </summary>
        byte[] InitBinaryFile(string filepath, ref ushort checkSum)
        {
            byte[] updateData = null;

            if (System.IO.File.Exists(filepath) == false)
            {
                return null;
            }

            using (BinaryReader b = new BinaryReader(File.OpenRead(filepath)))
            {
                updateData = b.ReadBytes((int)b.BaseStream.Length);
            }

            uint fileLen = 0;
            uint index = 0;
            byte data = 0;

            checkSum = 0;
            for (index = 0; index < updateData.Length; index++)
            {
                data = updateData[index];
                checkSum += data;
                if (data != 0xff)
                    fileLen = index + 1;

            }

            // A last non-0xFF byte at index 4999 gives fileLen 5000 = 0x1388; adding 4096 gives
            // 0x2388, and the mask leaves 0x2000 = 8192, two sectors. A length already on a sector
            // boundary is kept.
            if ((fileLen & 0xfff) > 0)
                fileLen = (fileLen + _flashSectorSize) & 0xFFF000;

            byte[] paddedData = new byte[fileLen];

            for (int i = 0; i < paddedData.Length; i++)
                paddedData[i] = 0xff;
            int len = updateData.Length;
            // When trailing 0xFF bytes were cut, paddedData is shorter than the file and only its
            // length is copied.
            if (paddedData.Length < updateData.Length)
            {
                len = paddedData.Length;
                ShowMessage(4, "rd len : " + updateData.Length.ToString() + ", wr len" + paddedData.Length.ToString());
            }

            Array.Copy(updateData, paddedData, len);
            return paddedData;
        }
    }
}
