/*
 * Transport ticket registrations: a shared base with the ticket id, remark, attachment,
 * coordinates and submit time, plus one subclass per kind of event. Start and stop prestation, and
 * load and unload, are paired through a reference from the closing registration to its opening
 * one. Workplace and UpdateImageUrlRequest are the payloads used by
 * TransportTicketRegistrationDomain.
 */
using System;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class TransportTicketRegistration
    {
        public Guid Id { get; set; }

        public Guid TransportTicketId { get; set; }

        public string Remark { get; set; }

        public Document Attachment { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }
        public DateTimeOffset SubmitTimeStamp { get; set; }
    }

    /// <summary>
    /// Opens a working day, with an optional mileage and whether the vehicle was already loaded.
    /// </summary>
    public class TransportTicketStartDayRegistration : TransportTicketRegistration
    {
        public DateTime TimeStamp { get; set; }

        public long? Mileage { get; set; }

        public bool? AlreadyLoaded { get; set; }
    }

    public class TransportTicketStartPrestationRegistration : TransportTicketRegistration
    {
        public DateTime TimeStamp { get; set; }

        public string WorkplaceNumber { get; set; }

        public string MachineNumber { get; set; }

        public long? Counter { get; set; }

        /// <summary>
        /// The escaped colon keeps a literal ":" instead of the culture's time separator: 07:45
        /// with machine "M12" gives "07:45 - M12", and without a machine just "07:45".
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(MachineNumber))
                return TimeStamp.ToString(@"HH\:mm") + " - " + MachineNumber;
            else
                return TimeStamp.ToString(@"HH\:mm");
        }
    }

    public class TransportTicketStopPrestationRegistration : TransportTicketRegistration
    {
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Points back to the start registration that this stop closes.
        /// </summary>
        public TransportTicketStartPrestationRegistration StartPrestation { get; set; }

        public long? Counter { get; set; }
    }

    /// <summary>
    /// Closes the day; the pause and return durations each have an enabled flag and a remark.
    /// </summary>
    public class TransportTicketEndDayRegistration : TransportTicketRegistration
    {
        public DateTime TimeStamp { get; set; }

        public TimeSpan Pause { get; set; }

        public bool PauseEnabled { get; set; }

        public string PauseRemark { get; set; }

        public bool ReturnEnabled { get; set; }

        public TimeSpan Return { get; set; }

        public string ReturnRemark { get; set; }
    }

    public class TransportTicketDefectRegistration : TransportTicketRegistration
    {
        public DateTime Arrival { get; set; }

        public DateTime Departure { get; set; }

        public bool AtExpenseOfCompany { get; set; }

        public enum DefectType
        {
            Defect,
            StandStill,
            WaitingTime,
            Transport,
            Passenger,
            Operational
        }

        public DefectType Type { get; set; }
    }

    public class TransportTicketLoadRegistration : TransportTicketRegistration
    {
        public DateTime Arrival { get; set; }

        public string WorkplaceNumber { get; set; }

        public DateTime Departure { get; set; }

        public long Freight { get; set; }

        public double Quantity { get; set; }

        public TransportTicketRegistrationQuantityType QuantityType { get; set; }

        public string TicketNumber { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Quantity still to be unloaded; unload registrations refer back to this load through
        /// StartReference.
        /// </summary>
        public double RemainingQuantity { get; set; }

        /// <summary>
        /// Displays the ticket number, which is null when none was entered.
        /// </summary>
        public override string ToString()
        {
            return TicketNumber;
        }
    }

    public class TransportTicketUnloadRegistration : TransportTicketRegistration
    {
        public DateTime Arrival { get; set; }

        public TransportTicketLoadRegistration StartReference { get; set; }

        public DateTime Departure { get; set; }

        public double Quantity { get; set; }
    }

    public class Workplace
    {
        public string Name { get; set; }

        public string AddressLine { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Null when no coordinates were given to the workplace lookup.
        /// </summary>
        public double? Distance { get; set; }
    }

    public class UpdateImageUrlRequest
    {
        public string ImageUrl { get; set; }
    }
}
