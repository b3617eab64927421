/*
 * Analog inputs reported for a vehicle, plus a list type that picks out the temperature inputs. It
 * turns each of them into an IoStateMobile entry carrying the input's name and status text.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrireZo.Mobile.Domain.V3
{
    public class AnalogEntityList : List<AnalogEntity>
    {
        public List<IoStateMobile> ToTemperatures()
        {
            // Keeps the list order and drops the inputs that are not temperatures.
            return this.Where(a => a.IsTemperature).Select(a => new IoStateMobile()
            {
                ContactName = a.Name,
                StateName = a.StatusName
            }).ToList();
        }
    }

    public class AnalogEntity
    {
        public string Name { get; set; }
        public string StatusName { get; set; }
        public VehicleAnalogInputType? AnalogInputType { get; set; }

        /// <summary>
        /// Five input types count as temperature; a null type never does.
        /// </summary>
        public bool IsTemperature => AnalogInputType.HasValue &&
                                     (AnalogInputType.Value == VehicleAnalogInputType.DeltaOhm12V || AnalogInputType.Value == VehicleAnalogInputType.DeltaOhm24V ||
                                      AnalogInputType.Value == VehicleAnalogInputType.DeltaOhmPt100 || AnalogInputType.Value == VehicleAnalogInputType.Temperature12V ||
                                      AnalogInputType.Value == VehicleAnalogInputType.TRH301);


    }
}
