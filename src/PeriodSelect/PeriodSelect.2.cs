namespace MiscLib.PeriodSelect
{
    /// <summary>
    /// Callback signature with no parameters and no return value, raised when a period is chosen.
    /// </summary>
    public delegate void PriodSelect_Handler();
    public delegate void PriodSelect2_Handler();

}
