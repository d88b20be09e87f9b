/*
 * Declares four double results, conclusion and suggestion text, and a graph image held as a byte
 * array.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface ISpirometryData
    {
        double FVC { get; set; }
        double FEV1 { get; set; }
        double FEF25_75 { get; set; }
        double PEF { get; set; }

        string Conclusion { get; set; }
        string Suggestion { get; set; }
        byte[] GraphPNGImage { get; set; }
    }
}
