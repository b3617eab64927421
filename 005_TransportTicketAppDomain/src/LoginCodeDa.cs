/*
 * Reads and adds LoginCode rows; each call builds a new DbConnection, opens a connection and
 * disposes it when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TransportTicketApp.Domain
{
    public class LoginCodeDa
    {
        public List<LoginCode> Get()
        {
            using (var conn = new DbConnection().Open())
            {
                return conn.Table<LoginCode>().ToList();
            }
        }

        public void Add(LoginCode code)
        {
            using (var conn = new DbConnection().Open())
            {
                // Rows whose Code already exists are skipped; otherwise the passed object gets a
                // new Guid Id before insert.
                if (conn.Table<LoginCode>().FirstOrDefault(m => m.Code == code.Code) == null)
                {
                    code.Id = Guid.NewGuid();
                    conn.Insert(code);
                }
            }
        }
    }
}
