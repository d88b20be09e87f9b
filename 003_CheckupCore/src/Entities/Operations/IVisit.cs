/*
 * Declares a visit's type and date, with no key or candidate link.
 */
using System;

namespace Checkup.Core.Entities.Operations
{
    public interface IVisit
    {
        VisitType VisitType { get; set; }
        DateTime VisitDate { get; set; }
    }
}
