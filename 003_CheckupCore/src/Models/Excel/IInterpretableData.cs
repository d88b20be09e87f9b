/*
 * Holds a nullable read-only value with settable flags marking whether it was interpreted and
 * whether it is normal.
 */
#nullable enable
namespace Checkup.Core.Models.Excel
{
    public interface IInterpretableData
    {
        object? Value { get; }

        bool IsNormal { get; set; }

        bool IsInterpreted { get; set; }
    }
}
