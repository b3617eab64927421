/*
 * Enumerates the kinds of analog input sensor as short codes numbered consecutively from 0 to 7.
 */
namespace BrireZo.Mobile.Domain.V3
{
    public enum VehicleAnalogInputType : short
    {
        Temperature24V = 0,
        Temperature12V = 1,
        Voltage = 2,
        DeltaOhm12V = 3,
        DeltaOhm24V = 4,
        TRH301 = 5,
        OmnicommVepamonLlsAf20310 = 6,
        DeltaOhmPt100 = 7
    }
}
