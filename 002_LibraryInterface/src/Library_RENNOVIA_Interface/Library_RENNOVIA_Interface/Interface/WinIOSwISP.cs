using System.IO.Ports;
using System.Windows;
using WinIOHL;
using WinISP;
using WinISP.BaseClass;

namespace JallaRo
{
    public delegate void ProgressChangedHandler(int percentProgress);
    public delegate void ShowMessageHandler(int level, string msg);
    public delegate void IspTaskCompletedHandler(bool result, string msg);

}
