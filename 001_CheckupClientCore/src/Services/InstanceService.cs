using Checkup.Core.Entities;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Operations;

namespace Checkup.Client.Core.Services
{
    /// <summary>
    /// Holds the candidate, visit and hospital visit record for the screening currently in
    /// progress.
    /// </summary>
    public class Instance
    {
        /* A Candidate is a person to be done a screening by a doctor. */
        public Candidate CurrentCandidate { get; set; }

        /* A candidate's checkup information of the current session. */
        public Visit CurrentCandidateCheckup { get; set; }

        /* A Candidate hospital visit extracted from hospital information system.*/
        public VNMST_Entity CurrentVNMST { get; set; }
    }

    public class InstanceService
    {
        public Instance Current { get; set; } = new Instance();

        /// <summary>
        /// Replaces the state with a fresh empty Instance, so Current is never left null.
        /// </summary>
        public void ClearInstance()
        {
            Current = null;
            Current = new Instance();
        }
    }
}
