/*
 * Busy-waits for microsecond or millisecond delays by spinning on the Windows performance counter;
 * these delays are used between DDC writes and reads.
 */
using System;
using System.Runtime.InteropServices;

namespace RENNOVIA
{
    public class WinIOLib
    {
        /// <summary>
        /// Counter ticks per microsecond, computed on the first delay: a 10 MHz counter gives 10,
        /// so a 100 µs delay spins for 1000 ticks.
        /// </summary>
        private static double _baseCnt = 0;

        private static long _cpuCnt = 0;
        private static long _dlyCnt = 0;

        public static int _dftI2CDlyTime = 10;

        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceCounter(ref long x);

        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceFrequency(ref long x);

        /// <summary>
        /// Passing -1 selects _dftI2CDlyTime (10 µs), and 0 returns at once. The start and target
        /// counts live in static fields, so concurrent callers share them.
        /// </summary>
        public static void DelayUs(int us = -1)
        {
            if (us == -1)
            {
                us = _dftI2CDlyTime;
            }
            if (us == 0)
            {
                return;
            }
            if (_baseCnt == 0)
            {
                long cpuPerfomanceCnt = 0;
                QueryPerformanceFrequency(ref cpuPerfomanceCnt);
                _baseCnt = cpuPerfomanceCnt / 1000000.0;
            }

            QueryPerformanceCounter(ref _cpuCnt);
            _dlyCnt = _cpuCnt + (long)(_baseCnt * us);
            do
            {
                QueryPerformanceCounter(ref _cpuCnt);
            } while (_cpuCnt <= _dlyCnt);

        }

        /// <summary>
        /// An ms value above about 2.1 million overflows the multiplication.
        /// </summary>
        public static void DelayMs(int ms)
        {
            DelayUs(ms * 1000);
        }

        static Int32 GetTickCount()
        {
            return System.Environment.TickCount & 0x7fffffff;
        }
    }
}
