/*
 * Offers a fixed list of periods in a drop-down and an Auto check box that runs a timer raising
 * OnHandler on each tick. The selected entry sets the timer Interval. Checking Auto fires the
 * handler at once and then starts the timer, and disabling the control unchecks Auto so the timer
 * stops.
 */
using System;
using System.Windows.Forms;

namespace MiscLib.PeriodSelect
{
  public partial class PeriodSelect2 : UserControl
  {
    /// <summary>
    /// Pairs a display string, shown through the combo's DisplayMember of Text, with a period in
    /// milliseconds.
    /// </summary>
    class PeriodSelectItem
    {
      string text;
      int value;

      public PeriodSelectItem(string T, int V)
      {
        text = T;
        value = V;
      }

      public string Text
      {
        get { return (text); }
      }

      public int Value
      {
        get { return (value); }
      }
    }

    public PeriodSelect2()
    {
      InitializeComponent();

      cmb_Period.Items.Add(new PeriodSelectItem("500 msec", 500));
      cmb_Period.Items.Add(new PeriodSelectItem("1 sec", 1000));
      cmb_Period.Items.Add(new PeriodSelectItem("2 sec", 2000));
      cmb_Period.Items.Add(new PeriodSelectItem("4 sec", 4000));
      cmb_Period.Items.Add(new PeriodSelectItem("10 sec", 10000));
      cmb_Period.Items.Add(new PeriodSelectItem("20 sec", 20000));
      cmb_Period.Items.Add(new PeriodSelectItem("1 min", 60000));

      PeriodValue = 4000;
    }

    public int PeriodValue
    {
      get { return (tmr_Period.Interval); }
      set
      {
        foreach (PeriodSelectItem PS in cmb_Period.Items)
        {
          // Picks the first entry at or above the requested value, so 3000 shows "4 sec"; values
          // above 60000 match nothing and change nothing.
          if (PS.Value >= value)
          {
            cmb_Period.Text = PS.Text;
            // Runs after the Text assignment, whose selection sets the entry's period, so the
            // exact requested value wins: 3000 ms, not 4000.
            tmr_Period.Interval = value;
            break;
          }
        }
      }
    }

    public bool Auto
    {
      get { return(tmr_Period.Enabled); }
      set { chb_Auto.Checked = value; }
    }

    public event PriodSelect_Handler OnHandler = null;

    void Handler()
    {
      if (this.OnHandler != null)
        this.OnHandler();
    }

    private void tmr_Period_Tick(object sender, EventArgs e)
    {
      Handler();
    }

    private void chb_Auto_CheckedChanged(object sender, EventArgs e)
    {
      if(chb_Auto.Checked)
        Handler();
      tmr_Period.Enabled = chb_Auto.Checked;
    }

    private void cmb_Period_SelectedIndexChanged(object sender, EventArgs e)
    {
      tmr_Period.Interval = (cmb_Period.SelectedItem as PeriodSelectItem).Value;
    }

    private void PeriodSelect2_EnabledChanged(object sender, EventArgs e)
    {
      if (!this.Enabled)
      {
        chb_Auto.Checked = false;
      }
    }
  }
}
