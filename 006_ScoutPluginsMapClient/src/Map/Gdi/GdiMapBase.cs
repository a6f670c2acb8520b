/*
 * Base for GDI+ map controls that combine two kinds of drawing callbacks: static ones rendered
 * into a cached bitmap and animated ones painted live on every pass. Callers register a callback
 * with a layer, and each change raises a refresh flag. A background thread started by Plug polls
 * every 10 ms and asks the subclass to repaint through CoreRedraw. It does so at most about once a
 * second for a pending static refresh, and on every cycle while animated callbacks exist. It then
 * blocks until OnCoreSelfDraw signals that the pass is done. OnCoreSelfDraw decides whether to
 * rebuild the bitmap by comparing projected reference points with those from the previous pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Imaging;
using Scout.Plugins.Map.Client.Layers;
using Scout.Infrastructure.Geo;
using System.Linq;
using Scout.Plugins.Map.Client.Layers.Gdi;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Scout.Plugins.Map.Client.Map.Gdi
{
    public abstract class GdiMapBase :
        MapBase,
        IGdiMap
    {
        /// <summary>
        /// Holds the last rendered static layers; it is rebuilt only when the view moves or a
        /// refresh is pending, and otherwise copied to the screen as it is.
        /// </summary>
        private readonly GraphicsBuffer _graphicsBuffer = new GraphicsBuffer();
        /// <summary>
        /// Guards _animatedLayers, which callers modify while the paint pass enumerates it.
        /// </summary>
        private readonly object _lockerForDrawingAnimated = new object();

        private Thread _refreshThread;
        /// <summary>
        /// Written by callers and read by the refresh thread and the paint pass, hence volatile;
        /// only a paint pass that rebuilds the static buffer clears it.
        /// </summary>
        private volatile bool _needRefresh;
        /// <summary>
        /// Stays false until the refresh thread first acts on a pending refresh; until then paint
        /// passes only reuse the buffer and draw the animated layers.
        /// </summary>
        private volatile bool _checkNeedRefresh;

        private readonly PointsChecker _pointsChecker = new PointsChecker();
        /// <summary>
        /// OnCoreSelfDraw sets this at the end of every pass; the refresh thread resets it before
        /// CoreRedraw and waits on it, so the thread issues no new CoreRedraw until a pass
        /// completes.
        /// </summary>
        private readonly ManualResetEvent _drawedByRequestEvent = new ManualResetEvent(false);

        private readonly List<GdiMapLayer> _layers = new List<GdiMapLayer>();
        private readonly List<GdiMapLayer> _animatedLayers = new List<GdiMapLayer>();

        public abstract override FrameworkElement MapControl { get; }
        public abstract override void SetViewArea(Area viewArea, bool needAdjustment = false);
        public abstract override Area? GetViewArea();
        public abstract override bool IsInVisibleArea(double latitude, double longitude);
        public abstract override Point? ToScreenCoordinates(double latitude, double longitude);
        public abstract override Location? ToGeoCoordinates(double x, double y);
        public abstract override void SetMapCenter(double latitude, double longitude);
        public abstract override void Draw();

        /// <summary>
        /// Hook the refresh thread calls to request a repaint; afterwards the thread waits until
        /// OnCoreSelfDraw sets the completion event.
        /// </summary>
        protected abstract void CoreRedraw();

        protected GdiMapBase()
        {
        }

        /// <summary>
        /// Paint entry point for subclasses. Projecting the geo points (0,0) and (1,1) to the
        /// screen detects pans and zooms. For example, if (0,0) mapped to (120, 300) on the last
        /// pass and now maps to (140, 300), the check fails and the static layers are re-rendered
        /// into a fresh buffer sized to the clip bounds.
        /// </summary>
        protected void OnCoreSelfDraw(Graphics graphics)
        {
            try
            {
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;

                if (_checkNeedRefresh)
                {
                    // The check short-circuits: while a refresh is pending the points check is
                    // skipped, so the stored reference points are not updated on that pass. A
                    // projection that returns null also counts as a change.
                    if (_needRefresh || !_pointsChecker.Check(this.ToScreenCoordinates(0, 0), this.ToScreenCoordinates(1, 1)))
                    {
                        _needRefresh = false;
                        DrawStaticLayerWithBuffering(graphics);
                        DrawAnimated(graphics);
                    }
                    else
                    {
                        // When a buffer exists, DrawFromBuffer switches SmoothingMode to
                        // HighQuality, so the animated layers drawn next inherit that setting
                        // instead of None.
                        DrawBuffer(graphics);
                        DrawAnimated(graphics);
                    }
                }
                else
                {
                    DrawBuffer(graphics);
                    DrawAnimated(graphics);
                }
            }
            finally
            {
                // Signalled even when a drawing callback throws, so the refresh thread waiting on
                // this event is released.
                _drawedByRequestEvent.Set();
            }
        }

        /// <summary>
        /// Drops any earlier registrations and replaces the refresh thread, so calling Plug again
        /// still leaves a single polling thread.
        /// </summary>
        public override void Plug()
        {
            _layers.Clear();
            _animatedLayers.Clear();
            _drawedByRequestEvent.Reset();
            if (_refreshThread != null)
            {
                try
                {
                    _refreshThread.Abort();
                }
                catch (ThreadAbortException)
                {
                }
                _refreshThread = null;
            }
            _refreshThread = new Thread(this.RefreshProc) { IsBackground = true };
            _refreshThread.Start();
        }

        /// <summary>
        /// Stops polling before clearing the lists, so the thread no longer schedules repaints for
        /// callbacks that are being removed.
        /// </summary>
        public override void UnPlug()
        {
            if (_refreshThread != null)
            {
                try
                {
                    _refreshThread.Abort();
                }
                catch (ThreadAbortException)
                {
                }
                _refreshThread = null;
            }
            _layers.Clear();
            _animatedLayers.Clear();
            _drawedByRequestEvent.Reset();
        }

        #region Imap impl
        /// <summary>
        /// Only raises the flag; the rebuild itself happens on the refresh thread's next throttled
        /// cycle and the paint pass that follows it.
        /// </summary>
        public void EnqueueRefresh()
        {
            _needRefresh = true;
        }

        /// <summary>
        /// The stopwatch is stopped at the top of each cycle to read a stable value and restarted
        /// in every branch, so it measures time since the last full refresh. Example: a refresh
        /// enqueued 300 ms after the previous one waits about 700 ms more, while animated layers
        /// still get a CoreRedraw on every cycle.
        /// </summary>
        private void RefreshProc()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            while (true)
            {
                stopwatch.Stop();
                if (stopwatch.ElapsedMilliseconds > 1000)
                {
                    if (_needRefresh)
                    {
                        // Restarting from zero here limits static rebuilds to about one per
                        // second; _checkNeedRefresh lets the following paint pass act on the flag.
                        stopwatch.Reset();
                        stopwatch.Start();
                        _checkNeedRefresh = true;
                        _drawedByRequestEvent.Reset();
                        CoreRedraw();
                        _drawedByRequestEvent.WaitOne();
                    }
                    else if (_animatedLayers.Count > 0)
                    {
                        stopwatch.Start();
                        _drawedByRequestEvent.Reset();
                        CoreRedraw();
                        _drawedByRequestEvent.WaitOne();
                    }
                    else
                    {
                        stopwatch.Start();
                    }
                }
                else
                {
                    if (_animatedLayers.Count > 0)
                    {
                        stopwatch.Start();
                        _drawedByRequestEvent.Reset();
                        CoreRedraw();
                        _drawedByRequestEvent.WaitOne();
                    }
                    else
                    {
                        stopwatch.Start();
                    }
                }
                // Pause between cycles; with animated layers present, frames come roughly every 10
                // ms plus paint time.
                Thread.Sleep(10);
            }
        }

        private void DrawBuffer(Graphics graphics)
        {
            _graphicsBuffer.DrawFromBuffer(graphics);
        }

        private static void DrawDelegateCollection(Graphics g, IEnumerable<Action<Graphics>> delegates)
        {
            foreach (var action in delegates)
            {
                action(g);
            }
        }

        private void DrawAnimated(Graphics graphics)
        {
            lock (_lockerForDrawingAnimated)
            {
                // Layers are sorted by ascending ZIndex, so higher values are painted later and
                // appear on top. OrderBy is stable, so layers with equal ZIndex keep their
                // registration order. While drawing is captured, only callbacks whose layer is a
                // capture owner are painted.
                DrawDelegateCollection(graphics, _animatedLayers
                    .Where(layer => IsDrawingCaptured == false || DrawingCaptureOwners.Contains(layer.Layer))
                    .OrderBy(layer => layer.Layer.ZIndex).Select(layer => layer.DrawingMethod));
            }
        }

        private void DrawStatic(Graphics graphics)
        {
            // Uses the same capture filter and ordering as DrawAnimated, but without the lock; it
            // runs only inside the bitmap rebuild.
            DrawDelegateCollection(graphics, _layers
                .Where(layer => IsDrawingCaptured == false || DrawingCaptureOwners.Contains(layer.Layer))
                .OrderBy(layer => layer.Layer.ZIndex).Select(layer => layer.DrawingMethod));
        }

        private void DrawStaticLayerWithBuffering(Graphics graphics)
        {
            // The buffer takes the current clip size, so a resized control gets a matching bitmap
            // on the next rebuild.
            _graphicsBuffer.DrawToBuffer(DrawStatic, (int)graphics.VisibleClipBounds.Width,
                (int)graphics.VisibleClipBounds.Height);
            _graphicsBuffer.DrawFromBuffer(graphics);
        }

        /// <summary>
        /// Returns the delegate itself as the handle for later removal, or null when either
        /// argument is null; the callback first appears after the next throttled rebuild.
        /// </summary>
        public object AddDrawingObject(Action<Graphics> drawingMethod, ILayer layer)
        {
            if (layer == null)
            {
                return null;
            }

            if (drawingMethod == null)
            {
                return null;
            }

            _layers.Add(new GdiMapLayer(layer, drawingMethod));
            EnqueueRefresh();
            return drawingMethod;
        }

        public object AddAnimatedDrawingObject(Action<Graphics> drawingMethod, ILayer layer)
        {
            if (layer == null)
            {
                return null;
            }

            if (drawingMethod == null)
            {
                return null;
            }

            lock (_lockerForDrawingAnimated)
            {
                _animatedLayers.Add(new GdiMapLayer(layer, drawingMethod));
            }
            EnqueueRefresh();
            return drawingMethod;
        }

        /// <summary>
        /// Matches by reference equality against the handle returned by AddDrawingObject or
        /// AddAnimatedDrawingObject and removes every entry holding that delegate. Animated entries
        /// are searched only when no static entry matched. Handles that are not delegates,
        /// including null, are ignored.
        /// </summary>
        public void RemoveDrawingObject(object drawingObject)
        {
            if (!(drawingObject is Action<Graphics>))
            {
                return;
            }
            var matchingLayers = _layers.Where(layer => (object)layer.DrawingMethod == drawingObject).ToList();

            if (matchingLayers.Count > 0)
            {
                matchingLayers.ForEach(layer => _layers.Remove(layer));
            }
            else
            {
                lock (_lockerForDrawingAnimated)
                {
                    var matchingAnimatedLayers = _animatedLayers.Where(layer => (object)layer.DrawingMethod == drawingObject).ToList();
                    if (matchingAnimatedLayers.Count >= 0)
                    {
                        matchingAnimatedLayers.ForEach(layer => _animatedLayers.Remove(layer));
                    }
                }
            }
            EnqueueRefresh();
        }
        #endregion

        #region Protected impl

        /// <summary>
        /// Capture changes which layers pass the draw filter, so the cached static image has to be
        /// rebuilt.
        /// </summary>
        protected override void OnDrawingCapture()
        {
            base.OnDrawingCapture();
            EnqueueRefresh();
        }

        /// <summary>
        /// Releasing capture brings the excluded layers back, which also needs a rebuild.
        /// </summary>
        protected override void OnDrawingCaptureRelease()
        {
            base.OnDrawingCaptureRelease();
            EnqueueRefresh();
        }
        #endregion


        #region Helper classes

        /// <summary>
        /// Owns a single bitmap of the static layers; DrawFromBuffer paints nothing until
        /// DrawToBuffer has run at least once.
        /// </summary>
        private class GraphicsBuffer
        {
            private Bitmap _bufferedGraphics;

            public void DrawFromBuffer(Graphics graphics)
            {
                if (_bufferedGraphics == null)
                {
                    return;
                }

                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;

                graphics.DrawImage(_bufferedGraphics, 0, 0);
            }

            public void DrawToBuffer(Action<Graphics> drawer, int bufferWidth, int bufferHeight)
            {
                var previous = _bufferedGraphics;
                // The new bitmap is assigned before the old one is disposed, so _bufferedGraphics
                // never refers to a disposed image.
                _bufferedGraphics = new Bitmap(bufferWidth, bufferHeight);
                if (previous != null)
                {
                    previous.Dispose();
                }
                using (var graphics = Graphics.FromImage(_bufferedGraphics))
                {
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;

                    drawer(graphics);

                    graphics.Flush();
                }
            }
        }

        /// <summary>
        /// Remembers the screen positions from the previous call. Both start at (0,0), so the first
        /// check passes only if both reference points project onto the origin.
        /// </summary>
        private class PointsChecker
        {
            private Point _p1;
            private Point _p2;

            private bool CheckEquals(Point p1, Point p2)
            {
                // A tolerance of 0.0001 pixels on each axis absorbs floating-point noise from
                // repeated projection.
                return Math.Abs(p1.X - p2.X) < 0.0001 && Math.Abs(p1.Y - p2.Y) < 0.0001;
            }

            public bool Check(Point? p1, Point? p2)
            {
                if (!p1.HasValue || !p2.HasValue)
                {
                    return false;
                }

                return Check(p1.Value, p2.Value);
            }

            /// <summary>
            /// Stores the new points whether or not they match, so each call compares against the
            /// one immediately before it.
            /// </summary>
            private bool Check(Point p1, Point p2)
            {
                var cp1 = CheckEquals(_p1, p1);
                var cp2 = CheckEquals(_p2, p2);

                _p1 = p1;
                _p2 = p2;

                return cp1 && cp2;
            }
        }
        #endregion
    }
}
