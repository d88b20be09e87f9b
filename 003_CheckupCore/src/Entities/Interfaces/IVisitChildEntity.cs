/*
 * Declares the int VisitId that ties a record to one visit.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface IVisitChildEntity
    {
        int VisitId { get; set; }
    }
}
