/*
 * Internal SQLite row with a unique string key, a decimal id, a folio, a nullable timestamp and
 * creator text.
 */
using SQLite;
using System;

namespace Repartos.Models
{
    class FechayHoraOffline
    {
        [PrimaryKey, Unique]
        public string Id { get; set; }
        public decimal Id_Output { get; set; }
        public string Folio_Output { get; set; }
        public DateTime? RegisteredOn { get; set; }
        public string CreatedBy { get; set; }
    }
}
