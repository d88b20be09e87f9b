/*
 * Declares two test rounds, each with both-eye, left and right string readings and a
 * VisualApparatus for each, plus a conclusion and a suggestion.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations.Vision;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IVisualAcuityData
    {
        string Test1_BothEye { get; set; }
        string Test1_LeftEye { get; set; }
        string Test1_RightEye { get; set; }
        VisualApparatus Test1_BothEyeApparatus { get; set; }
        VisualApparatus Test1_LeftEyeApparatus { get; set; }
        VisualApparatus Test1_RightEyeApparatus { get; set; }

        /// <summary>
        /// Test2 mirrors Test1 member for member, so adding a field to one round means adding it to
        /// the other by hand.
        /// </summary>
        string Test2_BothEye { get; set; }
        string Test2_LeftEye { get; set; }
        string Test2_RightEye { get; set; }
        VisualApparatus Test2_BothEyeApparatus { get; set; }
        VisualApparatus Test2_LeftEyeApparatus { get; set; }
        VisualApparatus Test2_RightEyeApparatus { get; set; }

        string Conclusion { get; set; }
        string Suggestion { get; set; }
    }
}
