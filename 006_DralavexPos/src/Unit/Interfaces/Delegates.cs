/*
 * Delegate signatures for change notifications about current value sets, instrument data and
 * parameters, instrument changes at a position, and the lamp lux.
 */
namespace Dralavex.Pos.Unit.Interfaces
{
    public delegate void CurrentValueSetChanged(CurrentValueSet currentValueSet, bool isActiveInstrument);

    public delegate void BeforeActiveInstrumentPositionChangedEventHandler();

    public delegate void InstrumentDataChanged(InstrumentData data);

    public delegate void InstrumentPrimaryParameterChanged(int newValue);

    public delegate void InstrumentChanged(int position, Instrument type);

    public delegate void OPLampLuxChanged(OPLampLux lux);
}
