namespace MiscLib.PeriodSelect
{
  partial class PeriodSelect
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tmr_Period = new System.Windows.Forms.Timer(this.components);
      this.upd_Period = new System.Windows.Forms.DomainUpDown();
      this.trb_Interval = new System.Windows.Forms.TrackBar();
      ((System.ComponentModel.ISupportInitialize)(this.trb_Interval)).BeginInit();
      this.SuspendLayout();
      // 
      // tmr_Period
      // 
      this.tmr_Period.Interval = 1000;
      this.tmr_Period.Tick += new System.EventHandler(this.tmr_Period_Tick);
      // 
      // upd_Period
      // 
      this.upd_Period.Items.Add("500");
      this.upd_Period.Items.Add("1000");
      this.upd_Period.Items.Add("2000");
      this.upd_Period.Items.Add("5000");
      this.upd_Period.Items.Add("10000");
      this.upd_Period.Location = new System.Drawing.Point(3, 3);
      this.upd_Period.Name = "upd_Period";
      this.upd_Period.Size = new System.Drawing.Size(120, 20);
      this.upd_Period.TabIndex = 0;
      this.upd_Period.Text = "1000";
      this.upd_Period.SelectedItemChanged += new System.EventHandler(this.upd_Period_SelectedItemChanged);
      // 
      // trb_Interval
      // 
      this.trb_Interval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.trb_Interval.LargeChange = 100;
      this.trb_Interval.Location = new System.Drawing.Point(129, 3);
      this.trb_Interval.Maximum = 1000;
      this.trb_Interval.Minimum = 100;
      this.trb_Interval.Name = "trb_Interval";
      this.trb_Interval.Size = new System.Drawing.Size(329, 45);
      this.trb_Interval.SmallChange = 100;
      this.trb_Interval.TabIndex = 1;
      this.trb_Interval.TickFrequency = 100;
      this.trb_Interval.Value = 100;
      this.trb_Interval.Scroll += new System.EventHandler(this.trb_Interval_Scroll);
      this.trb_Interval.ValueChanged += new System.EventHandler(this.trb_Interval_ValueChanged);
      // 
      // PeriodSelect
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.trb_Interval);
      this.Controls.Add(this.upd_Period);
      this.Name = "PeriodSelect";
      this.Size = new System.Drawing.Size(461, 39);
      ((System.ComponentModel.ISupportInitialize)(this.trb_Interval)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Timer tmr_Period;
    private System.Windows.Forms.DomainUpDown upd_Period;
    private System.Windows.Forms.TrackBar trb_Interval;
  }
}
