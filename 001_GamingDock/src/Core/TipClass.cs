/*
 * Shows a short-lived text tip by painting straight onto the desktop window's device context
 * instead of owning a window. Show takes a desktop DC and a 160×110 off-screen buffer, draws a
 * rounded translucent box with the message into the buffer and copies it to the desktop at
 * _position. A one-second Windows Forms timer repaints it on its first three ticks and hides it on
 * the fourth. Hide and Dispose release the buffer, graphics and DC, and the tip is wiped by
 * invalidating and redrawing every window.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MilaZa.Core
{
    public class TipClass
    {

        [DllImport("user32.dll")] private static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")] private static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll")] private static extern bool InvalidateRect(IntPtr hWnd, ref RECT lpRect, bool bErase);
        [DllImport("user32.dll")] private static extern bool InvalidateRect(IntPtr hWnd, IntPtr rect, bool bErase);
        [DllImport("user32.dll")] private static extern bool UpdateWindow(IntPtr hWnd);
        [DllImport("user32.dll")] private static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);
        [DllImport("gdi32.dll")] private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
           int nWidth, int nHeight, IntPtr hdcSrc,
           int nXSrc, int nYSrc, uint dwRop);
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern bool RedrawWindow(
           IntPtr hwnd,
           ref Rectangle rcUpdate,
           IntPtr hrgnUpdate,
           uint flags);
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        internal static extern bool GetWindowRect(IntPtr hWnd, ref Rectangle rect);

        /// <summary>
        /// Combined in ClearFromDesktop: invalidate, erase the background, include child windows
        /// and repaint at once.
        /// </summary>
        private const uint RDW_INVALIDATE = 0x0001;
        private const uint RDW_ERASE = 0x0004;
        private const uint RDW_ALLCHILDREN = 0x0080;
        private const uint RDW_UPDATENOW = 0x0100;

        /// <summary>
        /// Off-screen buffer the tip is composed on before one DrawImage to the desktop; it exists
        /// only while the tip is visible.
        /// </summary>
        private Bitmap _bufferBitmap;
        private Graphics _bufferGraphics;

        /// <summary>
        /// Graphics over _desktopHdc; both are taken in InitializeGraphics and released in
        /// DisposeResources.
        /// </summary>
        private Graphics _desktopGraphics;
        private IntPtr _desktopHdc;
        private bool _isVisible;
        private System.Windows.Forms.Timer _hideTimer;
        /// <summary>
        /// Buffer size in pixels; the background box fills it entirely.
        /// </summary>
        private Size _size = new Size(160, 110);
        private string _tipText = "提示信息";
        private Point _position = new Point(100, 100);
        private Bitmap _savedBackground;
        /// <summary>
        /// jishu counts timer ticks since the last Show or reset.
        /// </summary>
        private int jishu;
        private float scale = 1f;


        /// <summary>
        /// Sets up only the timer; graphics resources are taken when the tip is shown.
        /// </summary>
        public TipClass()
        {
            jishu = 0;
            _hideTimer = new System.Windows.Forms.Timer();
            _hideTimer.Interval = 1000;
            _hideTimer.Tick += (s, e) =>
            {
                // Ticks 1–3 (jishu 0, 1, 2) re-capture and repaint the tip; the fourth tick, about
                // four seconds after Show or the last reset, hides it.
                if (jishu < 3)
                {
                    SaveDesktopBackground();
                    DrawToDesktop();
                    jishu++;
                    return;
                }

                Hide();
            };
        }
        public void OnUserActivity()
        {
            // 用户有活动时重置定时器
            ResetHideTimer();
        }
        /// <summary>
        /// Takes a new DC and buffer on each show; every call must be paired with DisposeResources.
        /// </summary>
        private void InitializeGraphics()
        {
            IntPtr desktopWindow = GetDesktopWindow();
            _desktopHdc = GetDC(desktopWindow);
            _desktopGraphics = Graphics.FromHdc(_desktopHdc);

            _bufferBitmap = new Bitmap(_size.Width, _size.Height);
            _bufferGraphics = Graphics.FromImage(_bufferBitmap);
            _bufferGraphics.SmoothingMode = SmoothingMode.HighQuality;
            _bufferGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        }

        /// <summary>
        /// A null or empty message keeps the previous text. When already visible this only redraws
        /// and does not restart the timer, so the tip still hides on its original schedule.
        /// </summary>
        public void Show(string? message = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                _tipText = message;
            }

            if (!_isVisible)
            {
                _isVisible = true;
                jishu = 0;
                // Graphics must exist before DrawToDesktop, which returns early while the buffers
                // are null.
                InitializeGraphics();

                SaveDesktopBackground();
                DrawToDesktop();
                _hideTimer.Start();
            }
            else
            {
                // 已显示时刷新内容
                DrawToDesktop();
            }
        }

        /// <summary>
        /// Once resources are released, any later DrawToDesktop call returns early because the
        /// buffers are null.
        /// </summary>
        public void Hide()
        {
            if (_isVisible)
            {
                _isVisible = false;
                _hideTimer.Stop();
                ClearFromDesktop();
                DisposeResources();
            }
        }

        /// <summary>
        /// Zeroing jishu and restarting the timer gives the tip a fresh four-second life; does
        /// nothing while hidden.
        /// </summary>
        public void ResetHideTimer()
        {
            if (!_isVisible) return;
            jishu = 0;
            _hideTimer.Stop();
            _hideTimer.Start();
        }

        private void DrawToDesktop()
        {
            if (_bufferGraphics == null || _desktopGraphics == null)
                return;

            // 1. 在缓冲区绘制完整的界面

            // 清空缓冲区（透明背景）
            _bufferGraphics.Clear(Color.Transparent);

            // 绘制半透明背景
            using (var path = CreateRoundedRectanglePath(0, 0, _size.Width, _size.Height, 10))
            {
                // Black at alpha 220 of 255 makes a mostly opaque dark box; the 2-pixel blue
                // border is then drawn along the same rounded path.
                using (var bgBrush = new SolidBrush(Color.FromArgb(220, 0, 0, 0)))
                {
                    _bufferGraphics.FillPath(bgBrush, path);
                }

                using (var borderPen = new Pen(Color.FromArgb(180, 0, 120, 215), 2f))
                {
                    _bufferGraphics.DrawPath(borderPen, path);
                }
            }

 
  
            // The font size is divided by the factor ZiShiYingHelp returns; e.g. a factor of 1.5
            // gives 12 / 1.5 = 8 points.
            scale= ZiShiYingHelp.GetDPIScaleFactor(_bufferGraphics);
            // 绘制文字
     
            using (var font = FontManager.CreateRegular(12f / scale))
            {
                using (var textBrush = new SolidBrush(Color.White))
                {
                    // The text area starts 50 px from the left and 10 px from the top and leaves
                    // 10 px at the right and bottom: 100×90 px in the 160×110 buffer.
                    var textRect = new RectangleF(50, 10, _size.Width - 60, _size.Height - 20);
                    _bufferGraphics.DrawString(_tipText, font, textBrush, textRect);
                }
            }
 
 
            // The buffer's corners stay transparent, so the desktop shows through outside the
            // rounded box.
            _desktopGraphics.DrawImage(_bufferBitmap, _position);
        }


        /// <summary>
        /// Four quarter-circle arcs with a diameter of twice the radius, clockwise from top-left;
        /// CloseFigure joins them with straight edges. With radius 10, each corner arc fills a
        /// 20×20 square.
        /// </summary>
        private GraphicsPath CreateRoundedRectanglePath(int x, int y, int width, int height, int radius)
        {
            var path = new GraphicsPath();
            path.AddArc(x, y, radius * 2, radius * 2, 180, 90);
            path.AddArc(x + width - radius * 2, y, radius * 2, radius * 2, 270, 90);
            path.AddArc(x + width - radius * 2, y + height - radius * 2, radius * 2, radius * 2, 0, 90);
            path.AddArc(x, y + height - radius * 2, radius * 2, radius * 2, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Wipes the tip by invalidating all windows (a null hWnd for InvalidateRect) and forcing
        /// an immediate repaint, rather than by restoring the saved background; it does nothing
        /// once the DC has been released.
        /// </summary>
        private void ClearFromDesktop()
        {
            if (_desktopHdc != IntPtr.Zero)
            {
                // 非常强制的清除方式 - 使整个桌面无效并重绘
                IntPtr desktopWindow = GetDesktopWindow();

                // 使整个桌面无效
                InvalidateRect(IntPtr.Zero, IntPtr.Zero, true);

                // 强制更新
                UpdateWindow(desktopWindow);

                // 发送重绘消息到窗口管理器
                RedrawWindow(IntPtr.Zero,
                            IntPtr.Zero,
                            IntPtr.Zero,
                            RDW_INVALIDATE | RDW_ERASE | RDW_ALLCHILDREN | RDW_UPDATENOW);

            }
        }
        /// <summary>
        /// Copies a 200×100 desktop region at _position into _savedBackground with BitBlt SRCCOPY,
        /// using its own DC rather than _desktopHdc; on an exception the field is set to null.
        /// </summary>
        private void SaveDesktopBackground()
        {
            try
            {
                IntPtr desktopWindow = GetDesktopWindow();
                IntPtr desktopDc = GetDC(desktopWindow);

                // 保存提示框区域的背景
                _savedBackground?.Dispose();
                _savedBackground = new Bitmap(200, 100);
                using (var gfxSaved = Graphics.FromImage(_savedBackground))
                {
                    BitBlt(
                        gfxSaved.GetHdc(),
                        0, 0, 200, 100,
                        desktopDc,
                        _position.X, _position.Y,
                        SRCCOPY
                    );
                    // ReleaseHdc must follow GetHdc before the Graphics is used again or disposed.
                    gfxSaved.ReleaseHdc();
                }

                ReleaseDC(desktopWindow, desktopDc);
            }
            catch
            {
                _savedBackground = null;
            }
        }

        /// <summary>
        /// Draws the saved bitmap back at _position; it returns without drawing when nothing was
        /// saved and swallows any failure.
        /// </summary>
        private void RestoreDesktopBackground()
        {
            if (_savedBackground == null) return;

            try
            {
                IntPtr desktopWindow = GetDesktopWindow();
                IntPtr desktopDc = GetDC(desktopWindow);

                // 恢復提示框區域的背景
                using (var gfxRestore = Graphics.FromHdc(desktopDc))
                {
                    gfxRestore.DrawImage(_savedBackground, _position);
                }

                ReleaseDC(desktopWindow, desktopDc);
            }
            catch
            {

            }
        }

        // 重绘提示框区域
        private void InvalidateTipArea()
        {
            if (!_isVisible) return;

            // 强制重绘整个提示框区域
            DrawToDesktop(); // 这会重新绘制整个提示框（不是增量）

  

        }
        private const uint SRCCOPY = 0x00CC0020;

        /// <summary>
        /// Disposes the buffer graphics before its bitmap and the desktop Graphics before releasing
        /// the DC it wraps; fields are nulled or zeroed, so repeated calls do nothing.
        /// </summary>
        private void DisposeResources()
        {
            if (_bufferGraphics != null)
            {
                _bufferGraphics.Dispose();
                _bufferGraphics = null;
            }

            if (_bufferBitmap != null)
            {
                _bufferBitmap.Dispose();
                _bufferBitmap = null;
            }

            if (_desktopGraphics != null)
            {
                _desktopGraphics.Dispose();
                _desktopGraphics = null;
            }

            if (_desktopHdc != IntPtr.Zero)
            {
                IntPtr desktopWindow = GetDesktopWindow();
                ReleaseDC(desktopWindow, _desktopHdc);
                _desktopHdc = IntPtr.Zero;
            }
        }

        /// <summary>
        /// While visible, wipes the old location and redraws at the new one; while hidden, it only
        /// stores the point for the next Show.
        /// </summary>
        public void SetPosition(Point position)
        {
            if (_isVisible)
            {
                ClearFromDesktop();
            }

            _position = position;

            if (_isVisible)
            {
                DrawToDesktop();
            }
        }

        private struct RECT
        {
            public int left, top, right, bottom;
        }

        /// <summary>
        /// Releases the timer, the saved background bitmap and, through DisposeResources, any
        /// buffer and desktop DC still held.
        /// </summary>
        public void Dispose()
        {
            _hideTimer.Stop();
            _hideTimer.Dispose();
            _savedBackground?.Dispose();
            DisposeResources();
        }

    }
}
