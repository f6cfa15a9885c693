/*
 * Runs a window where two period controls count their ticks. Both periods are loaded from the
 * settings file at startup, and both are written back when the window closes. The constructor lays
 * out the controls, reads the stored periods (defaulting to 1000 and 4000), wires both OnHandler
 * events to their own counters and then starts each control.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MiscLib;
using MiscLib.PeriodSelect;

namespace Example
{
    /// <summary>
    /// Hosts both period controls, counts their ticks in a label and keeps their periods in an
    /// XmlSettings file beside the program.
    /// </summary>
    class MainForm : Form
    {
        readonly XmlSettings settings = new XmlSettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.xml"));
        readonly PeriodSelect periodSelect = new PeriodSelect();
        readonly PeriodSelect2 periodSelect2 = new PeriodSelect2();
        readonly Label ticks = new Label();
        int ticks1, ticks2;

        MainForm()
        {
            Text = "MiscLib example";
            ClientSize = new Size(470, 110);
            // Only the second control is moved down; the first keeps the top position, and the
            // label sits below both.
            periodSelect2.Top = 45;
            ticks.SetBounds(5, 80, 460, 20);
            Controls.AddRange(new Control[] { periodSelect, periodSelect2, ticks });

            // Both periods are restored before the handlers are attached and before either control
            // starts, so ticking begins at the stored values.
            periodSelect.PeriodValue = settings.GetInteger("Periods", "PeriodSelect", 1000);
            periodSelect2.PeriodValue = settings.GetInteger("Periods", "PeriodSelect2", 4000);
            periodSelect.OnHandler += delegate { ticks1++; ShowTicks(); };
            periodSelect2.OnHandler += delegate { ticks2++; ShowTicks(); };
            periodSelect.Start();
            // Turning Auto on starts the second control; in ControlTests this also raises one tick
            // at once.
            periodSelect2.Auto = true;
        }

        void ShowTicks()
        {
            ticks.Text = String.Format("PeriodSelect: {0} ticks, PeriodSelect2: {1} ticks", ticks1, ticks2);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Saves whatever period each control holds at close time, before the base handler
            // runs.
            settings.SetInteger("Periods", "PeriodSelect", periodSelect.PeriodValue);
            settings.SetInteger("Periods", "PeriodSelect2", periodSelect2.PeriodValue);
            settings.Save();
            base.OnFormClosed(e);
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
