/*
 * Shows a LoadingOverlay over a parent form's client area and fades it out again, keeping one
 * overlay per parent in a dictionary guarded by SyncRoot. ShowCentered moves itself onto the
 * parent's UI thread and creates or reuses the overlay. It also hooks the parent's events so the
 * overlay follows moves and resizes, and so its entry is dropped when the parent closes.
 * CloseLoading fades out every tracked overlay, and CanShowTransientUi decides whether showing is
 * allowed at all.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MilaZa.Core
{
    public static class CenterFormClass
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Entries leave only in Parent_FormClosed. A faded overlay therefore stays here and is
        /// reused by the next ShowCentered for that parent, unless it has been disposed.
        /// </summary>
        private static readonly Dictionary<Form, LoadingOverlay> LoadingOverlays = new Dictionary<Form, LoadingOverlay>();

        //备份上一层
        public static void ShowCenteredBack(string msg, Form parent)
        {
            ShowCentered(msg, parent);
        }

        public static void ShowCentered(string msg, Form parent)
        {
            // Checked first, so a call for a closed, hidden or minimized parent returns without
            // queuing any UI work.
            if (!CanShowTransientUi(parent))
            {
                return;
            }

            if (parent.InvokeRequired)
            {
                // BeginInvoke queues the call, so this returns before the overlay appears. The
                // queued call repeats the visibility check on the UI thread.
                parent.BeginInvoke(new Action(() =>
                {
                    ShowCentered(msg, parent);
                }));
                return;
            }

            LoadingOverlay overlay;
            lock (SyncRoot)
            {
                if (!LoadingOverlays.TryGetValue(parent, out overlay) || overlay.IsDisposed)
                {
                    overlay = new LoadingOverlay();
                    overlay.Owner = parent;
                    LoadingOverlays[parent] = overlay;
                    // 遮罩释放后重建时，先摘掉上一次挂的处理程序
                    parent.FormClosed -= Parent_FormClosed;
                    parent.Move -= Parent_BoundsChanged;
                    parent.Resize -= Parent_BoundsChanged;
                    parent.VisibleChanged -= Parent_BoundsChanged;
                    parent.FormClosed += Parent_FormClosed;
                    parent.Move += Parent_BoundsChanged;
                    parent.Resize += Parent_BoundsChanged;
                    parent.VisibleChanged += Parent_BoundsChanged;
                }
            }

            overlay.Message = msg;
            overlay.ResetForShow();
            // Bounds are set before Show so the overlay appears already sized over the parent's
            // client area.
            UpdateOverlayBounds(parent, overlay);

            // An overlay that is already visible only gets the new message and is activated again.
            if (!overlay.Visible)
            {
                overlay.Show(parent);
            }

            overlay.Activate();
            overlay.Focus();
            parent.UseWaitCursor = false;
        }

        public static void CloseLoading()
        {
            List<KeyValuePair<Form, LoadingOverlay>> overlays;
            lock (SyncRoot)
            {
                // Takes a snapshot under the lock and hides the overlays outside it, so FormClosed
                // handlers removing entries cannot change the dictionary during the loop.
                overlays = LoadingOverlays.ToList();
            }

            foreach (var item in overlays)
            {
                HideOverlay(item.Key, item.Value);
            }
        }


        private static void HideOverlay(Form? parent, LoadingOverlay? overlay)
        {
            // Exceptions are swallowed so that one failing overlay does not stop CloseLoading from
            // reaching the rest.
            try
            {
                if (parent == null || parent.IsDisposed || overlay == null || overlay.IsDisposed)
                {
                    return;
                }

                if (parent.InvokeRequired)
                {
                    parent.BeginInvoke(new Action(() =>
                    {
                        HideOverlay(parent, overlay);
                    }));
                    return;
                }

                overlay.BeginFadeOut();
                parent.UseWaitCursor = false;
            }
            catch
            {
            }
        }
        private static void Parent_FormClosed(object? sender, FormClosedEventArgs e)
        {
            if (sender is not Form parent)
            {
                return;
            }

            lock (SyncRoot)
            {
                LoadingOverlays.Remove(parent);
            }
        }

        private static void Parent_BoundsChanged(object? sender, EventArgs e)
        {
            if (sender is not Form parent)
            {
                return;
            }

            lock (SyncRoot)
            {
                if (LoadingOverlays.TryGetValue(parent, out LoadingOverlay? overlay) && !overlay.IsDisposed && overlay.Visible)
                {
                    // Hiding or minimizing the parent hides the overlay. Because only visible
                    // overlays are handled here, it is not shown again on restore until
                    // ShowCentered runs.
                    if (parent.IsDisposed || !parent.Visible || parent.WindowState == FormWindowState.Minimized)
                    {
                        overlay.Visible = false;
                        return;
                    }

                    UpdateOverlayBounds(parent, overlay);
                }
            }
        }

        private static void UpdateOverlayBounds(Form parent, LoadingOverlay overlay)
        {
            // Converts the client rectangle to screen coordinates because the overlay is a
            // separate top-level window. For example, a parent at (100,100) with an 8-pixel
            // border, a 31-pixel title bar and an 800x600 client area gives bounds
            // (108,131,800,600).
            overlay.Bounds = parent.RectangleToScreen(parent.ClientRectangle);
        }

        public static bool CanShowTransientUi(Form? parent)
        {
            if (parent == null || parent.IsDisposed || !parent.IsHandleCreated)
            {
                return false;
            }

            if (!parent.Visible || parent.WindowState == FormWindowState.Minimized)
            {
                return false;
            }

            if (parent is GARTETROMain gartetroParent && gartetroParent.IsTrayMinimized)
            {
                return false;
            }

            return true;
        }
    }
}
