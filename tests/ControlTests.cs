/*
 * Drives the two period-picking controls and the focus helper inside real, shown forms, pumping
 * the message loop so that timers and focus changes take effect. Host shows a form holding one
 * control; Pump spins the loop until a condition holds or time runs out. The tests find child
 * controls by type, then check that the chosen period, the shown text and the tick count agree.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MiscLib.PeriodSelect;
using Xunit;

namespace MiscLib.Tests
{
    public class ControlTests
    {
        static Form Host(Control control)
        {
            Form form = new Form();
            form.Controls.Add(control);
            form.Show();
            // Processes pending messages so the new form and its children exist and are shown
            // before the test uses them.
            Application.DoEvents();
            return form;
        }

        static void Pump(int milliseconds, Func<bool> until)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // Stops early once until returns true; a condition that is never true just waits out
            // the time.
            while (DateTime.Now < end && !until())
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void PeriodSelectSliderAndUpDownPickThePeriod()
        {
            PeriodSelect.PeriodSelect ps = new PeriodSelect.PeriodSelect();
            int ticks = 0;
            ps.OnHandler += () => ticks++;
            using (Host(ps))
            {
                // Single fails the test unless exactly one child of that type exists.
                DomainUpDown box = ps.Controls.OfType<DomainUpDown>().Single();
                TrackBar slider = ps.Controls.OfType<TrackBar>().Single();

                ps.PeriodValue = 2000;
                Assert.Equal("2000", box.Text);
                Assert.Equal(2000, slider.Value);
                // Setting a value of 2000 also moved the maximum to 2000.
                Assert.Equal(2000, ps.PeriodMaximum);

                slider.Value = 1400;
                // Calls the protected OnScroll through reflection so the slider behaves as if
                // dragged. Afterwards, both the box and the period show 1400.
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(slider, new object[] { EventArgs.Empty });
                Assert.Equal("1400", box.Text);
                Assert.Equal(1400, ps.PeriodValue);

                // The first list entry sets a period of 500.
                box.SelectedIndex = 0;
                Assert.Equal(500, ps.PeriodValue);

                // No tick arrives before Start, even after 700 ms of pumping.
                Pump(700, () => ticks > 0);
                Assert.Equal(0, ticks);
                ps.Start();
                // At 500 ms, two ticks need about a second, well within the 3-second limit.
                Pump(3000, () => ticks > 1);
                Assert.True(ticks > 1);
            }
        }

        [Fact]
        public void PeriodSelect2ComboAndAuto()
        {
            PeriodSelect2 ps = new PeriodSelect2();
            int ticks = 0;
            ps.OnHandler += () => ticks++;
            using (Host(ps))
            {
                ComboBox combo = ps.Controls.OfType<ComboBox>().Single();
                Assert.Equal("4 sec", combo.Text);

                // Entry 6 is one minute, 60000 ms.
                combo.SelectedIndex = 6;
                Assert.Equal("1 min", combo.Text);
                Assert.Equal(60000, ps.PeriodValue);
                // 3000 is kept as the period though the list still shows 4 sec; the later 70000 is
                // refused, and the period stays 3000.
                ps.PeriodValue = 3000;
                Assert.Equal("4 sec", combo.Text);
                Assert.Equal(3000, ps.PeriodValue);
                ps.PeriodValue = 70000;
                Assert.Equal(3000, ps.PeriodValue);

                combo.SelectedIndex = 0;
                Assert.Equal(500, ps.PeriodValue);
                // Turning Auto on fires one tick straight away, and more follow every 500 ms.
                ps.Auto = true;
                Assert.Equal(1, ticks);
                Pump(3000, () => ticks > 2);
                Assert.True(ticks > 2);

                // Disabling the control switches Auto off, and no tick arrives in the next 700 ms.
                ps.Enabled = false;
                Assert.False(ps.Auto);
                int stopped = ticks;
                Pump(700, () => false);
                Assert.Equal(stopped, ticks);
            }
        }

        [Fact]
        public void GetFocusedFindsTheFocusedControlInTheTree()
        {
            Panel panel = new Panel();
            TextBox text = new TextBox();
            panel.Controls.Add(text);
            Button button = new Button();
            using (Form form = Host(panel))
            {
                form.Controls.Add(button);
                form.Activate();
                text.Focus();
                Application.DoEvents();
                // GetFocused searches nested collections, so it finds the text box inside the
                // panel.
                Assert.Same(text, Utils.Utils.GetFocused(form.Controls));
                button.Focus();
                Application.DoEvents();
                Assert.Same(button, Utils.Utils.GetFocused(form.Controls));
            }
        }
    }
}
