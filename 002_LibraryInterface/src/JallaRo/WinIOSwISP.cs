using System.IO.Ports;
using WinISP;
using WinISP.BaseClass;

namespace JallaRo
{

}
