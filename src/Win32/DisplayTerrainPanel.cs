/*
 * Shows a DisplayTerrain in a picture box, repaints it on a timer, and turns mouse input into
 * camera moves. Every paint hands the box's current size to the view through setWindow before
 * render, so a resize takes effect on the next frame. A right-drag pans and the wheel zooms. Every
 * press, move and release is then raised again to subscribers after the panel's own handling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GameEditorPlugin.Win32
{
    /// <summary>
    /// A picture box that renders its Display FPS times a second. The wheel zooms by 1.1 per notch
    /// around the pointer and a right-drag pans; every mouse press, move and release is passed on.
    /// </summary>
    public class DisplayTerrainPanel : UserControl
    {
        private PictureBox pictureBox1;
        private Timer timer1;
        private DisplayTerrain display;
        /// <summary>
        /// Last pointer position during a right-drag; null when no right-drag is under way.
        /// </summary>
        private Point? last_drag;
        private int fps = 30;

        public event MouseEventHandler PictureBoxMouseDown;
        public event MouseEventHandler PictureBoxMouseMove;
        public event MouseEventHandler PictureBoxMouseUp;

        public DisplayTerrainPanel()
        {
            pictureBox1 = new PictureBox();
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.BackColor = Color.Black;
            pictureBox1.Paint += pictureBox1_Paint;
            pictureBox1.MouseDown += pictureBox1_MouseDown;
            pictureBox1.MouseMove += pictureBox1_MouseMove;
            pictureBox1.MouseUp += pictureBox1_MouseUp;
            pictureBox1.MouseWheel += pictureBox1_MouseWheel;
            // Focused under the pointer so the wheel reaches the box.
            pictureBox1.MouseEnter += (s, e) => pictureBox1.Focus();
            Controls.Add(pictureBox1);

            timer1 = new Timer();
            // At the default 30 fps this is 1000 / 30 = 33 ms.
            timer1.Interval = 1000 / fps;
            timer1.Tick += (s, e) => pictureBox1.Invalidate();
            timer1.Start();
        }

        /// <summary>The view drawn in the box; null draws nothing.</summary>
        public DisplayTerrain Display
        {
            get { return display; }
            set { display = value; pictureBox1.Invalidate(); }
        }

        /// <summary>Repaints per second.</summary>
        public int FPS
        {
            get { return fps; }
            set
            {
                fps = Math.Max(1, value);
                // Examples: FPS 0 becomes 1 with a 1000 ms interval, and FPS 2000 gives 1000 /
                // 2000 = 0, which is raised to 1 ms.
                timer1.Interval = Math.Max(1, 1000 / fps);
            }
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            if (display != null)
            {
                display.setWindow(new RectangleF(0, 0, pictureBox1.Width, pictureBox1.Height));
                display.render(e.Graphics);
            }
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            pictureBox1.Focus();
            if (e.Button == MouseButtons.Right)
            {
                last_drag = e.Location;
            }
            if (PictureBoxMouseDown != null) PictureBoxMouseDown(this, e);
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (last_drag != null && display != null && e.Button == MouseButtons.Right)
            {
                // Example: the pointer moves 20 pixels right at scale 2, so the camera moves 10
                // world units left and the world follows the pointer.
                display.setCamera(
                    display.CameraX - display.screenToWorldSizeX(e.X - last_drag.Value.X),
                    display.CameraY - display.screenToWorldSizeY(e.Y - last_drag.Value.Y));
                last_drag = e.Location;
            }
            if (PictureBoxMouseMove != null) PictureBoxMouseMove(this, e);
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                last_drag = null;
            }
            if (PictureBoxMouseUp != null) PictureBoxMouseUp(this, e);
        }

        private void pictureBox1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (display == null || e.Delta == 0) return;
            // The world point under the pointer stays under it.
            float wx = display.screenToWorldX(e.X);
            float wy = display.screenToWorldY(e.Y);
            // Delta is 120 per notch. One notch up multiplies the scale by 1.1, one notch down
            // divides it by 1.1, and a Delta of 240 gives 1.21.
            float scale = display.getCameraScale() * (float)Math.Pow(1.1, e.Delta / 120.0);
            display.setCameraScale(scale, scale);
            // After rescaling, a different world point lies under the pointer. Adding the
            // difference to the camera puts (wx, wy) back under it.
            display.setCamera(
                display.CameraX + wx - display.screenToWorldX(e.X),
                display.CameraY + wy - display.screenToWorldY(e.Y));
            pictureBox1.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the timer stops its ticks from invalidating a disposed box.
                timer1.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
