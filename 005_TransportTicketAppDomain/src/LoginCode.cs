/*
 * Stores one login code row, keyed by a Guid primary key.
 */
using System;
using SQLite;

namespace TransportTicketApp.Domain
{
    public class LoginCode
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Code { get; set; }
    }
}
