/*
 * Wraps a WinForms timer whose period is chosen through an up-down list or a trackbar, and raises
 * OnHandler on every tick once Start has enabled it. Each control's change handler writes the
 * timer Interval, while PeriodValue writes the timer, the trackbar and the up-down text together.
 */
using System;
using System.Windows.Forms;

namespace MiscLib.PeriodSelect
{
  /// <summary>
  /// Callback signature with no parameters and no return value, raised each time the chosen period
  /// elapses.
  /// </summary>
  public delegate void PriodSelect_Handler();
  public delegate void PriodSelect2_Handler();

  public partial class PeriodSelect : UserControl
  {
    public PeriodSelect()
    {
      InitializeComponent();
    }

    public int PeriodValue
    {
      get { return (tmr_Period.Interval); }
      set
      {
        tmr_Period.Interval = value;
        // Raises the trackbar Maximum before Value is assigned, because a Value above Maximum
        // would throw; values below the Minimum of 100 still throw.
        MaximumSet(value);
        trb_Interval.Value = value;
        upd_Period.Text = trb_Interval.Value.ToString();
      }
    }

    public int PeriodMaximum
    {
      get { return(trb_Interval.Maximum); }
    }

    public event PriodSelect_Handler OnHandler = null;

    void Handler()
    {
      if (this.OnHandler != null)
        this.OnHandler();
    }

    private void MaximumSet(int NewValue)
    {
      if (trb_Interval.Maximum < NewValue)
        trb_Interval.Maximum = NewValue;
      // Steps are a tenth of Maximum, so raising it to 5000 gives steps of 500.
      trb_Interval.TickFrequency = trb_Interval.Maximum / 10;
      trb_Interval.SmallChange = trb_Interval.Maximum / 10;
      trb_Interval.LargeChange = trb_Interval.Maximum / 10;
    }

    private void tmr_Period_Tick(object sender, EventArgs e)
    {
      Handler();
    }

    private void trb_Interval_ValueChanged(object sender, EventArgs e)
    {
      tmr_Period.Interval = trb_Interval.Value;
    }

    private void upd_Period_SelectedItemChanged(object sender, EventArgs e)
    {
      int Tmp;
      try
      {
        Tmp = Convert.ToInt32(upd_Period.Text);
      }
      catch
      {
        // Text that is not a whole number falls back to a 1000 ms period.
        Tmp = 1000;
      }
      tmr_Period.Interval = Tmp;
    }

    private void trb_Interval_Scroll(object sender, EventArgs e)
    {
      upd_Period.Text = trb_Interval.Value.ToString();
    }

    public void Start()
    {
      tmr_Period.Enabled = true;
    }
  }
}
