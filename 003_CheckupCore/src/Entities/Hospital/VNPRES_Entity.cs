/*
 * Row holding VISITDATE, VN, a byte SUFFIX, DOCTOR and CLINIC, where CLINIC starts with a fixed
 * code unless it is assigned.
 */
using System;

namespace Checkup.Core.Entities.Hospital
{
   public  class VNPRES_Entity
    {
        public DateTime VISITDATE { get; set; }
        public string VN { get; set; }
        public byte SUFFIX { get; set; }
        public string DOCTOR { get; set; }
        public string CLINIC { get; set; } = "1361";

    }
}
