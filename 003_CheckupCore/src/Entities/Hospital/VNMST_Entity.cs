/*
 * Row pairing a VN with an HN and its VISITDATE.
 */
using System;

namespace Checkup.Core.Entities.Hospital
{
   public  class VNMST_Entity
    {
        public DateTime VISITDATE { get; set; }
        public string VN { get; set; }
        public string HN { get; set; }

    }
}
