namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// How an input delivers its value: a plain on/off button, an analogue (ADC) input, or an
    /// incremental input. Actions may restrict their binding to ADC or incremental inputs.
    /// </summary>
    public enum UnitInputType
    {
        Digital = 0,
        Adc = 1,
        Incremental = 2
    }
}
