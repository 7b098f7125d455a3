/*
 * Groups four settable Guid identifiers into one plain object, with no logic or checks.
 */
using System;

namespace PodatelnaCmd
{
    class PodatelnaConfig
    {
        public Guid WsSadaId { get; set; }
        public Guid FunkceUzivateleId { get; set; }
        public Guid PodaciDenikId { get; set; }
        public Guid UzivatelId { get; set; }
    }
}
