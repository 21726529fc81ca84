/*
 * Header strip control that switches to DPI scaling before the designer builds its title button
 * and background image.
 */
using MilaZa.Core;
using MilaZa;
using MilaZa.Models;
using MilaZa.Controls;
using System.Windows.Forms;

namespace MilaZa.UserControls
{
    public partial class KuaiJieJianHead : UserControl
    {
        public KuaiJieJianHead()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
        }
    }
}
