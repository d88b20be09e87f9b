/*
 * Checks the lab interpretation pass on one participant, and the lab-code lookups built from view
 * attributes. Participant fills a few chemistry, blood-count and examination values, with the sex
 * given as spreadsheet text. Interpretator2 then marks rows as interpreted and normal or not, and
 * adds suggestions to the participant. The same values are run for both sexes to show that the
 * uric acid and HDL limits depend on sex.
 */
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Interpretator;
using Checkup.Core.Models.Excel;

namespace Checkup.Tests.Medical;

public class LabTests
{
    private static ParticipantModel Participant(string sex) => new()
    {
        IdentityData = new IdentityModel { ExcelGender = sex },
        ChemistryData = new ChemistryModel
        {
            UricAcid = new DoubleData(6.5), HDL_C = new DoubleData(45), SerumCreatinine = new DoubleData(1.5),
        },
        HematologyData = new HematologyModel { WBCCount = new DoubleData(12000), PlateletCount = new DoubleData(250000) },
        ExaminationData = new ExaminationModel { BMI = new DoubleData(27), Weight = new DoubleData(80) },
    };

    [Fact]
    public void Interpretator2_MarksEachRowAgainstNormalValues_AndCollectsSuggestions()
    {
        // ชาย is the male text; the second test uses หญิง.
        var participant = Participant("ชาย");

        participant.Interpretator2();

        Assert.True(participant.ChemistryData.UricAcid.IsInterpreted);
        Assert.True(participant.ChemistryData.UricAcid.IsNormal);
        Assert.True(participant.ChemistryData.HDL_C.IsNormal);
        Assert.True(participant.HematologyData.PlateletCount.IsNormal);
        // A WBC count of 12,000 falls outside its range, while platelets at 250,000 fall within
        // theirs.
        Assert.False(participant.HematologyData.WBCCount.IsNormal);
        // Weight takes the BMI verdict; creatinine is read when there is no eGFR.
        Assert.False(participant.ExaminationData.BMI.IsNormal);
        Assert.True(participant.ExaminationData.Weight.IsInterpreted);
        Assert.False(participant.ExaminationData.Weight.IsNormal);
        Assert.True(participant.ChemistryData.SerumCreatinine.IsInterpreted);
        // The suggestion list holds normal findings as well as abnormal ones, so both counts are
        // checked.
        Assert.Equal(6, participant.Suggestions.Count);
        Assert.Equal(3, participant.Suggestions.Count(s => !s.IsNormal));
    }

    [Fact]
    public void Interpretator2_UricAndHdlUseTheRangesOfTheParticipantsSex()
    {
        var woman = Participant("หญิง");

        woman.Interpretator2();

        // The same uric acid of 6.5 and HDL of 45 that were normal for the man fall outside the
        // woman's ranges.
        Assert.False(woman.ChemistryData.UricAcid.IsNormal);
        Assert.False(woman.ChemistryData.HDL_C.IsNormal);
        // The abnormal uric suggestion is picked out by a substring of its text and must match the
        // high-uric wording exactly.
        Assert.Equal("กรดยูริคในเลือดสูง", woman.Suggestions.First(s => !s.IsNormal && s.Result.Contains("ยูริค")).Result);
    }

    [Fact]
    public void CheckUpLabsView_IsBuiltFromTheLabViewAttributes()
    {
        // These are static dictionaries keyed by lab code. Several codes can map to one group, and
        // a code with no attribute is absent rather than mapped to a default.
        Assert.Equal(LabGroup.CompletedBloodCount, CheckUpLabsView.LabCode_GroupEnum["H001A"]);
        Assert.Equal(LabGroup.CompletedBloodCount, CheckUpLabsView.LabCode_GroupEnum["HE033"]);
        Assert.Equal(LabGroup.Kidney, CheckUpLabsView.LabCode_GroupEnum["CH014"]);
        Assert.True(CheckUpLabsView.LabCode_Standalone["CH014"]);
        Assert.False(CheckUpLabsView.LabCode_Standalone["C002"]);
        Assert.Equal("Total Protein", CheckUpLabsView.LabCode_DisplayName["C015"]);
        Assert.Equal("BUN", CheckUpLabsView.LabCode_DisplayName["C002"]);
        Assert.Equal("Liver Function Test", CheckUpLabsView.LabGroup_DisplayName[LabGroup.LiverFunctionTest]);
        Assert.False(CheckUpLabsView.LabCode_GroupEnum.ContainsKey("U999"));

        // A hospital row is known by its code and then named by its view.
        var known = new LabEntity { InternalLabCode = "C019A", DatabaseLabName = "T.BIL" };
        var unknown = new LabEntity { InternalLabCode = "U999", DatabaseLabName = "Other test" };
        Assert.Equal((LabStatus.Known, "Total Bilirubin"), (known.Status, known.DisplayLabName));
        Assert.Equal((LabStatus.Unknown, "Other test"), (unknown.Status, unknown.DisplayLabName));
    }
}
