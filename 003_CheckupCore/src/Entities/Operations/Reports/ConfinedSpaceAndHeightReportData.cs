using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Reports
{
    /// <summary>
    /// Answers and findings of the fitness report for work in confined spaces and at height. It is
    /// kept as JSON in ReportData.ConfinedSpaceAndHeightReportJSON.
    /// </summary>
    public class ConfinedSpaceAndHeightReportData : ReactiveObject
    {
        /// <summary>
        /// Yes/no answers of the health questionnaire.
        /// </summary>
        [DataMember, Reactive] public bool Q1 { get; set; }
        [DataMember, Reactive] public bool Q2 { get; set; }
        [DataMember, Reactive] public bool Q3 { get; set; }
        [DataMember, Reactive] public bool Q4 { get; set; }
        [DataMember, Reactive] public bool Q5 { get; set; }
        [DataMember, Reactive] public bool Q6 { get; set; }
        [DataMember, Reactive] public bool Q7 { get; set; }
        [DataMember, Reactive] public bool Q8 { get; set; }
        [DataMember, Reactive] public bool Q9 { get; set; }
        [DataMember, Reactive] public bool Q10 { get; set; }
        [DataMember, Reactive] public bool Q11 { get; set; }
        [DataMember, Reactive] public bool Q12 { get; set; }
        [DataMember, Reactive] public bool Q13 { get; set; }
        [DataMember, Reactive] public bool Q14 { get; set; }
        [DataMember, Reactive] public bool Q15 { get; set; }
        [DataMember, Reactive] public bool Q16 { get; set; }
        [DataMember, Reactive] public bool Q17 { get; set; }
        [DataMember, Reactive] public bool Q18 { get; set; }
        [DataMember, Reactive] public bool Q19 { get; set; }

        [DataMember, Reactive] public string Q20 { get; set; }

        [DataMember, Reactive] public bool IsNormal_EKG { get; set; }
        [DataMember, Reactive] public bool IsNormal_CBC { get; set; }
        [DataMember, Reactive] public bool IsNormal_FBS { get; set; }
        [DataMember, Reactive] public bool IsNormal_Hearing { get; set; }
        [DataMember, Reactive] public bool IsNormal_PE { get; set; }

        [DataMember, Reactive] public string CBC { get; set; }
        [DataMember, Reactive] public string Conclusion { get; set; }
        [DataMember, Reactive] public string Conclusion_Height { get; set; }
        [DataMember, Reactive] public string PhysicalExamniation_Abnormality { get; set; }
        [DataMember, Reactive] public string JobDescription_Height { get; set; }
        [DataMember, Reactive] public string JobDescription_ConfinedSpace { get; set; }

        /// <summary>
        /// A new report starts with every finding normal; the lab results only clear a flag.
        /// </summary>
        public ConfinedSpaceAndHeightReportData()
        {
            IsNormal_EKG = true;
            IsNormal_CBC = true;
            IsNormal_FBS = true;
            IsNormal_Hearing = true;
            IsNormal_PE = true;
        }
    }
}
