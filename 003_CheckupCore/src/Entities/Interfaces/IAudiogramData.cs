/*
 * Declares Id, VisitId and RowVersion alongside fourteen double readings and two text fields. Code
 * holding only this interface can therefore read the key and the visit link without IEntity or
 * IVisitChildEntity.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface IAudiogramData
    {
        int Id { get; set; }
        int VisitId { get; set; }
        byte[] RowVersion { get; set; }

        /// <summary>
        /// The L_ and R_ sets each hold seven values, with suffixes running from 500 to 8000.
        /// </summary>
        double L_500 { get; set; }
        double L_1000 { get; set; }
        double L_2000 { get; set; }
        double L_3000 { get; set; }
        double L_4000 { get; set; }
        double L_6000 { get; set; }
        double L_8000 { get; set; }

        double R_500 { get; set; }
        double R_1000 { get; set; }
        double R_2000 { get; set; }
        double R_3000 { get; set; }
        double R_4000 { get; set; }
        double R_6000 { get; set; }
        double R_8000 { get; set; }

        string Conclusion { get; set; }
        string Suggestion { get; set; }
    }
}
