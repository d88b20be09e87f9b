/*
 * Disposable contract for writing a report for a Candidate and a Visit to a given output path.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using System;

namespace Checkup.Client.Core.Services.Generators
{
    public interface IReportGenerator : IDisposable
    {
        void Generate(Candidate candidate, Visit checkup, string outputDocxPath);
    }
}
