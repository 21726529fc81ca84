/*
 * Implements ISimI2CCtrl by forwarding whole-buffer DDC reads and writes to a native graphics-card
 * control object, so the bit-level members are unsupported. The native object pointer, the init
 * flag and an instance count are static, so every instance shares one native object. The
 * parameterless constructor creates that object only when none is initialised, and the finalizer
 * of the last counted instance frees it. Monitor enumeration, monitor selection and all transfers
 * go through this same shared pointer, which RENNOVIADebugCmd uses once the instance is passed to
 * InitI2CCtrl.
 */
using RENNOVIA;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading;

namespace WinISP.BaseClass
{
    public class GraphicCardI2CCtrl : ISimI2CCtrl
    {
        /// <summary>
        /// Native code receives this callback as a stdcall function pointer; CallBackFunction
        /// returns its argument unchanged.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
        delegate string PCallBack(string strParam);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SetCallBack([MarshalAs(UnmanagedType.FunctionPtr)] PCallBack pCallBack);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateGraphicCardCtrl();

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateGraphicCardCtrl(int GraphicCardType);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DisposeGraphicCardCtrl();

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool InitGraphicCardCtrl(IntPtr pGraphicCardCtrlObj);
        private static IntPtr _hMod;

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DllGetGraphicCardType(IntPtr pGraphicCardCtrlObj);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetPortType(IntPtr pGraphicCardCtrlObj);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetPortType(IntPtr pGraphicCardCtrlObj, byte idx);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DllGetMonitorName(IntPtr pGraphicCardCtrlObj, byte[] name);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DDCRead(IntPtr pGraphicCardCtrlObj, byte slaveAddr, uint rdLen, byte[] rdBuf);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DDCWrite(IntPtr pGraphicCardCtrlObj, byte slaveAddr, uint wrLen, byte[] wrBuf);


        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Byte InitConnectedRENNOVIAMonitor(IntPtr pGraphicCardCtrlObj);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern void SetConnectedMonitorIndex(IntPtr pGraphicCardCtrlObj, Byte idx);

        [DllImport("GraphicsCardCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern void GetMonitorNameByIndex(IntPtr pGraphicCardCtrlObj, byte idx, byte[] pName);


        public enum GRAPHIC_CARD
        {
            INTEL = 0,
            AMD = 1,
            NVIDIA = 2,
            INTEL_IGCL = 3,
            NA = 4,
        }

        public enum PortTypes
        {
            NA = 0x00,
            HDMI = 0x01,
            DISPALYPORT = 0x02,
            VGA = 0x03,
            DVI = 0x04,
        };

        public GRAPHIC_CARD GraphicCardType;

        public PortTypes PortType;

        /// <summary>
        /// Keeps the callback delegate reachable so the garbage collector does not reclaim it while
        /// native code holds its pointer. Only the instance that ran CreateGraphicsCardCtrl holds
        /// an allocated handle.
        /// </summary>
        GCHandle gch;

        static string CallBackFunction(string strParam)
        {
            return strParam;
        }

        /// <summary>
        /// Registers the callback, then asks the DLL for a controller with automatic card
        /// selection. _IsInit becomes true only for a non-null pointer. Exceptions from either
        /// native call, such as a missing DLL, are swallowed and leave _IsInit false.
        /// </summary>
        void CreateGraphicsCardCtrl()
        {
            PCallBack hStaticEvent = new PCallBack(CallBackFunction);
            gch = GCHandle.Alloc(hStaticEvent);
            try
            {
                SetCallBack(hStaticEvent);
            }
            catch (Exception)
            {
            }

            try
            {
                pGraphicCardCtrl = CreateGraphicCardCtrl();
                if (pGraphicCardCtrl != IntPtr.Zero)
                {
                    _IsInit = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the callback handle and the native object, then clears the shared pointer and
        /// flag so that a later instance creates them again.
        /// </summary>
        void FreeGraphicsCardCtrl()
        {
            if (gch.IsAllocated)
            {
                gch.Free();
            }
            DisposeGraphicCardCtrl();
            pGraphicCardCtrl = IntPtr.Zero;
            _IsInit = false;
        }

        /// <summary>
        /// Replaces the shared pointer that every other live instance is also using.
        /// </summary>
        public void ReCreateGraphicCardCtrl()
        {
            FreeGraphicsCardCtrl();
            CreateGraphicsCardCtrl();
        }

        /// <summary>
        /// Counts instances built by either constructor; the finalizer decrements it.
        /// </summary>
        static int _instanceCount = 0;
        /// <summary>
        /// Creation is skipped when another instance has already initialised the shared object.
        /// </summary>
        public GraphicCardI2CCtrl()
        {
            Interlocked.Increment(ref _instanceCount);
            if (_IsInit == false)
            {
                CreateGraphicsCardCtrl();
            }
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the instance, not at a fixed point; the shared
        /// native object is freed only when the count reaches zero.
        /// </summary>
        ~GraphicCardI2CCtrl()
        {
            if (Interlocked.Decrement(ref _instanceCount) == 0)
                FreeGraphicsCardCtrl();
        }

        public enum GPUTypes
        {
            AUTO_Search = 0x00,
            AMD = 0x01,
            NVIDIA = 0x02,
            INTEL = 0x03,
        }

        /// <summary>
        /// Shared by all instances and overwritten by the typed constructor.
        /// </summary>
        static IntPtr pGraphicCardCtrl;
        /// <summary>
        /// Unlike the parameterless constructor, this one always creates a new native object, maps
        /// AMD, NVIDIA and INTEL to 1, 2 and 3, and neither registers the callback nor sets
        /// _IsInit. Init therefore calls the native initialiser unless _IsInit was already set. An
        /// undefined value leaves the pointer unchanged.
        /// </summary>
        public GraphicCardI2CCtrl(GPUTypes type)
        {
            Interlocked.Increment(ref _instanceCount);
            switch (type)
            {
                default:
                    break;
                case GPUTypes.AUTO_Search:
                    pGraphicCardCtrl = CreateGraphicCardCtrl();
                    break;
                case GPUTypes.AMD:
                    pGraphicCardCtrl = CreateGraphicCardCtrl(0x01);
                    break;
                case GPUTypes.NVIDIA:
                    pGraphicCardCtrl = CreateGraphicCardCtrl(0x02);
                    break;
                case GPUTypes.INTEL:
                    pGraphicCardCtrl = CreateGraphicCardCtrl(0x03);
                    break;
            }
        }

        /// <summary>
        /// Line levels cannot be driven through the native DDC calls, so both accessors throw, as
        /// do the single-byte transfers.
        /// </summary>
        public RENNOVIA.Levels SDA
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public RENNOVIA.Levels SCL
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Start reports success and Stop does nothing; framing is left to the whole-buffer calls.
        /// </summary>
        public bool I2C_Start()
        {
            return true;
        }

        public void I2C_Stop()
        {
        }

        public byte I2C_RecvByte(bool IsAck)
        {
            throw new NotSupportedException();
        }

        public bool I2C_SendByte(byte data)
        {
            throw new NotSupportedException();
        }

        public bool WriteData(byte slvAddr, byte[] arr)
        {
            {
                return DDCWrite(pGraphicCardCtrl, slvAddr, (uint)arr.Length, arr);
            }
        }

        public byte ReadData(byte slvAddr, byte[] arr)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Treats data[0] as the slave address and sends the rest. An empty array throws, and a
        /// one-byte array sends no payload bytes.
        /// </summary>
        public bool WriteData(byte[] data)
        {
            byte slvAddr = data[0];
            byte[] arr = new byte[data.Length - 1];
            Array.Copy(data, 1, arr, 0, arr.Length);

            {
                return DDCWrite(pGraphicCardCtrl, slvAddr, (uint)arr.Length, arr);
            }
        }

        /// <summary>
        /// Reads exactly data.Length bytes into data. Only wrCmds[0] is used, as the slave address,
        /// and 0x6F is used when wrCmds is null.
        /// </summary>
        public bool ReadData(byte[] data, byte[] wrCmds = null)
        {
            uint recvLen = (uint)data.Length;

            {
                return DDCRead(pGraphicCardCtrl, wrCmds == null ? (byte)0x6F : wrCmds[0], recvLen, data);
            }
        }

        /// <summary>
        /// When the parameterless constructor created the object, this returns true without calling
        /// the native initialiser.
        /// </summary>
        public bool Init()
        {
            if (_IsInit == true)
            {
                return _IsInit;
            }
            return InitGraphicCardCtrl(pGraphicCardCtrl);
        }

        /// <summary>
        /// Queries the DLL on every read and caches the result in GraphicCardType.
        /// </summary>
        public GRAPHIC_CARD GetGraphicCardType
        {
            get
            {
                GraphicCardType = (GRAPHIC_CARD)DllGetGraphicCardType(pGraphicCardCtrl);

                return GraphicCardType;
            }
        }

        /// <summary>
        /// Returns the PortType field without a native call; GetConnectedPortTypeByIdx is the
        /// method that queries the DLL.
        /// </summary>
        public PortTypes GetConnectedPortType
        {
            get
            {
                return PortType;
            }
        }

        public PortTypes GetConnectedPortTypeByIdx(byte idx)
        {
            return (PortTypes)GetPortType(pGraphicCardCtrl, idx);
        }

        static byte[] MonitorName = new byte[13];
        public string GetMonitorName
        {
            get
            {
                return Encoding.ASCII.GetString(MonitorName);
            }
        }

        static bool _IsInit = false;
        /// <summary>
        /// Reading this property has side effects. It asks the DLL to detect monitors, fetches each
        /// name for indices 0 to count-1 into one reused 13-byte buffer, decodes it as ASCII, and
        /// strips CR, LF and NUL. A count of zero gives an empty list.
        /// </summary>
        public List<string> InitConnectedMonitor
        {
            get
            {
                List<string> connectedMonitors = new List<string>();
                byte[] monitorName = new byte[13];

                char[] delimiterChars = { ',', '/', ' ' };

                {
                    string info;
                    {

                        Byte nDevices = InitConnectedRENNOVIAMonitor(pGraphicCardCtrl);
                        for (byte i = 0; i < nDevices; i++)
                        {
                            {
                                GetMonitorNameByIndex(pGraphicCardCtrl, i, monitorName);
                            }
                            info = Encoding.ASCII.GetString(monitorName);
                            info = info.Replace("\n", "").Replace("\r", "").Replace("\0", "");

                            connectedMonitors.Add(info);
                        }
                    }
                }
                return connectedMonitors;
            }
        }

        /// <summary>
        /// Forwards the index to the shared native object; InitConnectedMonitor lists names for
        /// indices 0 to count-1 on that same object.
        /// </summary>
        public void SetConnectedMonitorIndex(byte index)
        {
            SetConnectedMonitorIndex(pGraphicCardCtrl, index);
        }

    }
}
