/*
 * Plain data classes exchanged with the mobile API: a transport-ticket user with its company,
 * default pause and return times and the switches for them, a company, and a class holding a login
 * code. The only logic is ToString, which shows a user or a company by its company name.
 */
using System;
using System.Collections.Generic;
using AldeVia.Mobile.Domain;
using AldeVia.Mobile.Domain.Helpers;

namespace BrireZo.Mobile.Domain
{
    public class TransportTicketUser
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string VerificationCode { get; set; }
        public TransportTicketCompany Company { get; set; }
        public TimeSpan DefaultPause { get; set; }
        public TimeSpan DefaultReturn { get; set; }
        public bool EnablePause { get; set; }
        public bool EnableReturn { get; set; }
        public string CompanyName { get; set; }
        public string PhoneNumberDesk { get; set; }

        public List<TransportTicketUserType> Types { get; set; } = new List<TransportTicketUserType>();

        public override string ToString()
        {
            // A user without a Company shows as null rather than throwing; the separate
            // CompanyName property is not used here.
            return Company?.Name;
        }
    }

    public class TransportTicketCompany
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class UidLoginVm
    {
        public string LoginCode { get; set; }
    }
}
