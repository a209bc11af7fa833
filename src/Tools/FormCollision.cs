/*
 * Runs the collision routines in CommonLang.CMath as a visual test bench. A left-button drag sets
 * a line, and each repaint draws a random static shape and a shape built from the drag, both white
 * or red by the selected routine's result. The combo box picks the routine and re-randomizes the
 * shapes, while the Reset button only re-randomizes. Mouse handlers write into mouse_line and call
 * Refresh, which runs the Paint handler. That handler dispatches on the selected test to a draw
 * method, and each draw method calls its matching check method, so the drawing and the test read
 * the same shared fields.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonLang.Vector;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GameEditorPlugin.Tools
{
    public partial class FormCollision : Form
    {
        #region [C#]enum

        /// <summary>
        /// Each member selects one draw method in the Paint switch, and the member names are also
        /// the entries listed in the combo box.
        /// </summary>
        public enum TestType
        {
            RoundLine,
            RoundLineW,
            RoundRect,
            LineLine,
            RoundInclude,
            FanRound
        }

        #endregion

        #region [C#]field

        /// <summary>
        /// The selected test, which the Paint switch reads on every repaint.
        /// </summary>
        private TestType test = TestType.RoundLine;
        private Random random = new Random();
        private Color miss_color = Color.FromArgb(255, 255, 0, 0);
        private Color hit_color = Color.FromArgb(255, 255, 255, 255);
        /// <summary>
        /// Static shapes placed by reset: s_line is read only by the LineLine test, s_fan only by
        /// FanRound, and s_round by the other four tests.
        /// </summary>
        private Round s_round = new Round();
        private Line2 s_line = new Line2();
        private Fan s_fan = new Fan();
        /// <summary>
        /// The user's drag: p is where the left button went down and q follows the pointer until
        /// release.
        /// </summary>
        private Line2 mouse_line = new Line2();
        /// <summary>
        /// Radius of the mouse-side shape: the half-width of the thick stroke in both round-line
        /// tests and the radius of the circle at the pointer in FanRound; reset picks it from 10 to
        /// 99.
        /// </summary>
        private float line_r = 50;

        #endregion

        /// <summary>
        /// The enum names fill the combo box so its text can be parsed back into a TestType, and
        /// reset runs last so the first paint already shows random shapes.
        /// </summary>
        public FormCollision()
        {
            InitializeComponent();
            combo_TestType.Text = test.ToString();
            foreach (var item in Enum.GetValues(typeof(TestType)))
            {
                combo_TestType.Items.Add(item.ToString());
            }
            reset();
        }
        #region [C#]event

        private void btn_Reset_Click(object sender, EventArgs e)
        {
            reset();
            pictureBox1.Refresh();
        }

        /// <summary>
        /// Random.Next excludes the upper bound and throws if it is below the lower one, so the
        /// picture box must be at least 600 pixels wide and high here; with a width of 914,
        /// s_round.x falls in 200 to 513 and line end points in 100 to 713.
        /// </summary>
        void reset()
        {
            int width = pictureBox1.Width;
            int height = pictureBox1.Height;
            s_round.x = random.Next(200, width - 400);
            s_round.y = random.Next(200, height - 400);
            s_round.r = random.Next(10, 200);
            s_line.p.SetX(random.Next(100, width - 200));
            s_line.p.SetY(random.Next(100, height - 200));
            s_line.q.SetX(random.Next(100, width - 200));
            s_line.q.SetY(random.Next(100, height - 200));
            s_fan.x = random.Next(200, width - 400);
            s_fan.y = random.Next(200, height - 400);
            s_fan.r = random.Next(10, 200);
            // direction is any heading in [0, 2π) radians and angle_range is the fan's full
            // opening in [0, π), so a fan is never wider than a half circle.
            s_fan.direction = (float)random.NextDouble() * 2 * (float)Math.PI;
            s_fan.angle_range = (float)random.NextDouble() * (float)Math.PI;
            line_r = random.Next(10, 100);
        }

        private void combo_TestType_TextChanged(object sender, EventArgs e)
        {
            TestType type;
            // Text that is not a member name leaves the test unchanged. Enum.TryParse also accepts
            // numbers, so "2" selects RoundRect, and a number that names no test is ignored.
            if (Enum.TryParse(combo_TestType.Text, out type) && Enum.IsDefined(typeof(TestType), type))
            {
                test = type;
                reset();
                pictureBox1.Refresh();
            }
        }
        /// <summary>
        /// Only left-button drags move the end point; plain hovering changes nothing and does not
        /// repaint.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouse_line.q.SetX(e.X);
                mouse_line.q.SetY(e.Y);
                pictureBox1.Refresh();
            }
        }

        /// <summary>
        /// Both ends start at the press point, so a click without movement gives a zero-length
        /// line.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            pictureBox1.Focus();
            if (e.Button == MouseButtons.Left)
            {
                mouse_line.p.SetX(e.X);
                mouse_line.p.SetY(e.Y);
                mouse_line.q.SetX(e.X);
                mouse_line.q.SetY(e.Y);
                pictureBox1.Refresh();
            }
        }

        /// <summary>
        /// Sets the final end point; the last drag stays in place until the next press.
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouse_line.q.SetX(e.X);
                mouse_line.q.SetY(e.Y);
                pictureBox1.Refresh();
            }
        }


        /// <summary>
        /// The box is cleared to black first because every Refresh redraws everything; a test value
        /// outside the switch leaves it blank.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Black, pictureBox1.DisplayRectangle);
            switch (test)
            {
                case TestType.RoundLine:
                    drawRoundLine(e.Graphics);
                    break;
                case TestType.RoundLineW:
                    drawRoundLineW(e.Graphics);
                    break;
                case TestType.RoundRect:
                    drawRectRound(e.Graphics);
                    break;
                case TestType.LineLine:
                    drawLineLine(e.Graphics);
                    break;
                case TestType.RoundInclude:
                    drawRoundInclude(e.Graphics);
                    break;
                case TestType.FanRound:
                    drawFanRound(e.Graphics);
                    break;
            }
        }

        #endregion

        #region [C]判断
        bool intersectLineLine()
        {
            return CommonLang.CMath.intersectLine(s_line.p.X, s_line.p.Y, s_line.q.X, s_line.q.Y, mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y);
        }

        /// <summary>
        /// The drag corners are sorted into min and max per axis so a drag in any direction gives a
        /// well-formed rectangle, and drawRectRound repeats this so the drawn box matches the
        /// tested one; dragging from (300, 50) to (100, 200) gives x 100 to 300 and y 50 to 200.
        /// </summary>
        bool intersectRectRound()
        {
            float mouse_min_x = Math.Min(mouse_line.p.X, mouse_line.q.X);
            float mouse_min_y = Math.Min(mouse_line.p.Y, mouse_line.q.Y);
            float mouse_max_x = Math.Max(mouse_line.p.X, mouse_line.q.X);
            float mouse_max_y = Math.Max(mouse_line.p.Y, mouse_line.q.Y);
            return CommonLang.CMath.intersectRectRound(mouse_min_x, mouse_min_y, mouse_max_x, mouse_max_y, s_round.x, s_round.y, s_round.r);
        }

        /// <summary>
        /// Passes the dragged segment with line_r; drawRoundLine renders this shape as a stroke 2 ×
        /// line_r wide plus a circle of radius line_r at each end.
        /// </summary>
        bool intersectRoundLine()
        {
            return CommonLang.CMath.intersectRoundStripCapsule(s_round.x, s_round.y, s_round.r, mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y, line_r);
        }
        /// <summary>
        /// Same inputs as intersectRoundLine, but drawRoundLineW draws the band without end
        /// circles.
        /// </summary>
        bool intersectRoundLineW()
        {
            return CommonLang.CMath.intersectRoundStripWidth(s_round.x, s_round.y, s_round.r, mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y, line_r);
        }
        /// <summary>
        /// The mouse circle is centred on the drag start with the drag length as its radius, the
        /// same circle drawRoundInclude outlines.
        /// </summary>
        bool includeRound()
        {
            float d = CommonLang.CMath.getDistance(mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y);
            return CommonLang.CMath.includeRound2(s_round.x, s_round.y, s_round.r, mouse_line.p.X, mouse_line.p.Y, d);
        }

        /// <summary>
        /// Only the current pointer q is used, as the centre of a circle of radius line_r. The
        /// fan's edges are passed as angles centred on direction, so direction π/2 with angle_range
        /// π/2 gives π/4 to 3π/4.
        /// </summary>
        bool intersectFanRound()
        {
            return CommonLang.CMath.intersectFanRound(s_fan.x, s_fan.y, s_fan.r, mouse_line.q.X, mouse_line.q.Y, line_r, s_fan.direction - s_fan.angle_range / 2, s_fan.direction + s_fan.angle_range / 2);
        }
        #endregion

        #region [C]绘制

        void drawLineLine(Graphics g)
        {
            // White means the routine reports a hit and red means no hit.
            var color = intersectLineLine() ? hit_color : miss_color;
            using Pen p1 = new Pen(color);
            g.DrawLine(p1, s_line.p.X, s_line.p.Y, s_line.q.X, s_line.q.Y);
            using Pen p2 = new Pen(color);
            g.DrawLine(p2, mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y);
        }

        void drawRectRound(Graphics g)
        {
            var color = intersectRectRound() ? hit_color : miss_color;
            using SolidBrush brush1 = new SolidBrush(color);
            g.FillEllipse(brush1, s_round.x - s_round.r, s_round.y - s_round.r, s_round.r * 2, s_round.r * 2);
            using SolidBrush brush2 = new SolidBrush(color);
            float mouse_min_x = Math.Min(mouse_line.p.X, mouse_line.q.X);
            float mouse_min_y = Math.Min(mouse_line.p.Y, mouse_line.q.Y);
            float mouse_max_x = Math.Max(mouse_line.p.X, mouse_line.q.X);
            float mouse_max_y = Math.Max(mouse_line.p.Y, mouse_line.q.Y);
            g.FillRectangle(brush2, mouse_min_x, mouse_min_y, mouse_max_x - mouse_min_x, mouse_max_y - mouse_min_y);
        }

        void drawRoundLine(Graphics g)
        {
            var color = intersectRoundLine() ? hit_color : miss_color;
            using SolidBrush brush1 = new SolidBrush(color);
            g.FillEllipse(brush1, s_round.x - s_round.r, s_round.y - s_round.r, s_round.r * 2, s_round.r * 2);
            using SolidBrush brush2 = new SolidBrush(color);
            g.FillEllipse(brush2, mouse_line.p.X - line_r, mouse_line.p.Y - line_r, line_r * 2, line_r * 2);
            g.FillEllipse(brush2, mouse_line.q.X - line_r, mouse_line.q.Y - line_r, line_r * 2, line_r * 2);
            using Pen pen = new Pen(color);
            pen.Width = line_r * 2;
            g.DrawLine(pen, mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y);
        }

        void drawRoundLineW(Graphics g)
        {
            var color = intersectRoundLineW() ? hit_color : miss_color;
            using SolidBrush brush1 = new SolidBrush(color);
            g.FillEllipse(brush1, s_round.x - s_round.r, s_round.y - s_round.r, s_round.r * 2, s_round.r * 2);
            using Pen pen = new Pen(color);
            pen.Width = line_r * 2;
            g.DrawLine(pen, mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y);
        }

        void drawRoundInclude(Graphics g)
        {
            var color = includeRound() ? hit_color : miss_color;
            using Pen pen = new Pen(color);
            g.DrawEllipse(pen, s_round.x - s_round.r, s_round.y - s_round.r, s_round.r * 2, s_round.r * 2);
            using Pen p2 = new Pen(color);
            float d = CommonLang.CMath.getDistance(mouse_line.p.X, mouse_line.p.Y, mouse_line.q.X, mouse_line.q.Y);
            g.DrawEllipse(p2, mouse_line.p.X - d, mouse_line.p.Y - d, d * 2, d * 2);
        }

        /// <summary>
        /// Adding 2π keeps the start angle non-negative, since direction minus half the range can
        /// drop to just above -π/2; FillPie then sweeps angle_range from there, matching the bounds
        /// given to the routine.
        /// </summary>
        void drawFanRound(Graphics g)
        {
            var color = intersectFanRound() ? hit_color : miss_color;
            using SolidBrush brush1 = new SolidBrush(color);
            g.FillPie(brush1, s_fan.x - s_fan.r, s_fan.y - s_fan.r, s_fan.r * 2, s_fan.r * 2, CommonLang.CMath.RadiansToDegrees((float)Math.PI * 2 + s_fan.direction - s_fan.angle_range / 2), CommonLang.CMath.RadiansToDegrees(s_fan.angle_range));
            using SolidBrush brush2 = new SolidBrush(color);
            g.FillEllipse(brush2, mouse_line.q.X - line_r, mouse_line.q.Y - line_r, line_r * 2, line_r * 2);
        }
        #endregion
    }
}
