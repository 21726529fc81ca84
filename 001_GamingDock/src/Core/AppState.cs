/*
 * Holds process-wide state in static fields behind static properties. This covers the session
 * (guest flag, name, phone, token), the selected display, and monitor, GPU, OS and scene-mode
 * details. The raw and masked phone fields are written only in SetPhone, so the CurrentPhone
 * setter, EnterGuestMode and SetLoggedInAccount all keep the two in step. CurrentDisplayId raises
 * OnDisplayChanged only when the value really changes. There is no locking, so writers on
 * different threads are not coordinated.
 */
using MilaZa.Models;
using System;
using System.Collections.Generic;

namespace MilaZa.Core
{
    public static class AppState
    {
        /// <summary>
        /// Starts as guest, so code that reads IsGuest before any login sees guest mode.
        /// </summary>
        private static bool _isGuest = true;
        private static string? _currentDisplayId;
        private static string? _currentName;
        private static string? _currentPhone;
        private static string? _rawPhone;
        private static string? _maskedPhone;
        private static string? _sn;
        private static string? _token;
        private static int _monitorIndex; // 显示器编号
        private static int _refreshrate;// 线性刷新率
        private static bool _ishotreboot = true;// 是否热重启卡抖
        private static bool _isspecial = false;// 是否触发修复专用弹窗
        private static List<QingJingModel> _sceneModes = new();
        private static string? _monitorType;
        private static string? _gpu;
        private static string? _gpuType;
        private static string? _os;

        public static bool IsPublic { get; set; } = false;

        /// <summary>
        /// 硬件厂商协议，，0 为新老码流， 1 为新码流， 2 为老码流。
        /// </summary>
        public static int ForceProtocol { get; set; } = 0;



        private static MonitorInfo _monitorInfo;
        private static string _modelName;
        private static bool _isclose = true;
        private static MonitorAbility? _monitorAbility;
        private static string _monitor = "HKC电竞";
        private static string? _monitorName;

        /// <summary>
        /// Stores the raw value and derives the masked one. A null or blank phone is copied to the
        /// masked field unchanged, so both fields end up null after EnterGuestMode.
        /// </summary>
        public static void SetPhone(string? phone)
        {
            _rawPhone = phone;

            if (string.IsNullOrWhiteSpace(phone))
            {
                _maskedPhone = phone;
                return;
            }

            _maskedPhone = MaskPhone(phone);
        }

        public static bool IsClose { get => _isclose; set => _isclose = value; }
        public static bool Isspecial { get => _isspecial; set => _isspecial = value; }
        public static string MaskedPhone => _maskedPhone; //脱敏后的手机号
        public static string RawPhone => _rawPhone; //原本的手机号码
        public static event Action<string> OnDisplayChanged;
        /// <summary>
        /// Masks only 11-character strings, keeping the first three and last four characters:
        /// "13812345678" gives "138****5678". Any other length, such as a number with spaces or a
        /// country prefix, comes back unchanged as the masked value.
        /// </summary>
        private static string? MaskPhone(string phone)
        {
            if (phone.Length != 11)
                return phone;

            return phone.Substring(0, 3) + "****" + phone.Substring(7);
        }
        public static string? CurrentDisplayId
        {
            get => _currentDisplayId;
            set
            {
                // Assigning the same id, including null over null, raises no event. Subscribers
                // receive the new id, which may be null.
                if (_currentDisplayId != value)
                {
                    _currentDisplayId = value;
                    OnDisplayChanged?.Invoke(value);
                }
            }
        }
        public static string? CurrentName { get => _currentName; set => _currentName = value; }

        //原本的手机号，设置时同时生成脱敏手机号
        public static string? CurrentPhone { get => _rawPhone; set => SetPhone(value); }
        public static string SN { get => _sn; set => _sn = value; }
        public static string? Token { get => _token; set => _token = value; }

        public static bool IsGuest
        {
            get => _isGuest;
            set => _isGuest = value;
        }

        /// <summary>
        /// Both conditions are needed: SetLoggedInAccount with a blank token sets IsGuest to false,
        /// yet this still reports false.
        /// </summary>
        public static bool IsLoggedIn => !IsGuest && !string.IsNullOrWhiteSpace(_token);

        /// <summary>
        /// Clears only the session fields; the display, monitor and scene-mode values survive a
        /// logout.
        /// </summary>
        public static void EnterGuestMode()
        {
            _isGuest = true;
            _currentName = null;
            SetPhone(null);
            _token = null;
        }

        /// <summary>
        /// Does not validate its arguments. The phone goes through SetPhone, so the masked copy is
        /// rebuilt.
        /// </summary>
        public static void SetLoggedInAccount(string name, string phone, string token)
        {
            _isGuest = false;
            _currentName = name;
            SetPhone(phone);
            _token = token;
        }
        public static string MonitorName { get => _monitorName; set => _monitorName = value; }
        public static int MonitorIndex { get => _monitorIndex; set => _monitorIndex = value; }
        public static int Refreshrate { get => _refreshrate; set => _refreshrate = value; }
        public static MonitorAbility? MonitorAbility { get => _monitorAbility; set => _monitorAbility = value; }
        public static MonitorInfo MonitorInfo { get => _monitorInfo; set => _monitorInfo = value; }
        public static string ModelName { get => _modelName; set => _modelName = value; }
        public static string Monitor { get => _monitor; set => _monitor = value; }
        public static string MonitorType { get => _monitorType; set => _monitorType = value; }
        public static string Gpu { get => _gpu; set => _gpu = value; }
        public static string GpuType { get => _gpuType; set => _gpuType = value; }
        public static string Os { get => _os; set => _os = value; }
        public static List<QingJingModel> SceneModes { get => _sceneModes; set => _sceneModes = value; }
        public static bool IsHotReboot { get => _ishotreboot; set => _ishotreboot = value; }

    }
}
