namespace MiscLib.PeriodSelect
{
  partial class PeriodSelect2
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
      this.cmb_Period = new System.Windows.Forms.ComboBox();
      this.chb_Auto = new System.Windows.Forms.CheckBox();
      this.tmr_Period = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // cmb_Period
      // 
      this.cmb_Period.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmb_Period.DisplayMember = "Text";
      this.cmb_Period.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmb_Period.FormattingEnabled = true;
      this.cmb_Period.Location = new System.Drawing.Point(57, 3);
      this.cmb_Period.Name = "cmb_Period";
      this.cmb_Period.Size = new System.Drawing.Size(148, 21);
      this.cmb_Period.TabIndex = 0;
      this.cmb_Period.SelectedIndexChanged += new System.EventHandler(this.cmb_Period_SelectedIndexChanged);
      // 
      // chb_Auto
      // 
      this.chb_Auto.AutoSize = true;
      this.chb_Auto.Location = new System.Drawing.Point(3, 5);
      this.chb_Auto.Name = "chb_Auto";
      this.chb_Auto.Size = new System.Drawing.Size(48, 17);
      this.chb_Auto.TabIndex = 1;
      this.chb_Auto.Text = "Auto";
      this.chb_Auto.UseVisualStyleBackColor = true;
      this.chb_Auto.CheckedChanged += new System.EventHandler(this.chb_Auto_CheckedChanged);
      // 
      // tmr_Period
      // 
      this.tmr_Period.Interval = 1000;
      this.tmr_Period.Tick += new System.EventHandler(this.tmr_Period_Tick);
      // 
      // PeriodSelect2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chb_Auto);
      this.Controls.Add(this.cmb_Period);
      this.Name = "PeriodSelect2";
      this.Size = new System.Drawing.Size(208, 27);
      this.EnabledChanged += new System.EventHandler(this.PeriodSelect2_EnabledChanged);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ComboBox cmb_Period;
    private System.Windows.Forms.CheckBox chb_Auto;
    private System.Windows.Forms.Timer tmr_Period;
  }
}
