/*
 * Holds the results of one complete blood count as reactive string properties, and tags the class
 * with LabGroup.CompletedBloodCount and a display name. The counts and indices each carry a
 * WordField name and one or more LabAttribute codes, while the morphology findings after Basophil
 * carry neither. Values are strings, so any text a source supplies is kept as given, with no
 * parsing or unit handling.
 */
using Checkup.Core.Models.Csv;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.ComponentModel;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.CompletedBloodCount,DisplayName ="Completed Blood Count")]
    public class CBCView:ReactiveObject
    {

        /// <summary>
        /// Hb lists two LabAttribute codes, as do Hct, Platelet and WBC, and the order of the
        /// attributes on each property differs across the class.
        /// </summary>
        [WordField("RBC_Hb")]
        [LabAttribute("H001A","HE033")]
        [Reactive]
        public string Hb { get; set; }

        [LabAttribute("H001B", "HE034")]
        [WordField("RBC_Hct")]
        [Reactive]

        public string Hct { get; set; }

        [WordField("RBC_Plt")]
        [LabAttribute("HE022", "14510")]
        [Reactive]
        public string Platelet { get; set; }

        /// <summary>
        /// MCV and the other counts down to Basophil list one code each.
        /// </summary>
        [WordField("RBC_MCV")]
        [LabAttribute("H01GA")]
        [Reactive]
        public string MCV { get; set; }

        [WordField("RBC_MCH")]
        [LabAttribute("H001I")]
        [Reactive]
        public string MCH { get; set; }

        [Reactive]
        [LabAttribute("H001J")]
        [WordField("RBC_MCHC")]
        public string MCHC { get; set; }

        [Reactive]
        [LabAttribute("H001C","HE035")]

        [WordField("RBC_WBC")]
        public string WBC { get; set; }
        [WordField("RBC_RBC")]
        [LabAttribute("H001G")]

        [Reactive]
        public string RBC { get; set; }

        [WordField("RBC_PMN")]
        [LabAttribute("H01DA")]

        [Reactive]
        public string PMN { get; set; }

        [WordField("RBC_RDW")]
        [LabAttribute("9020")]

        [Reactive]
        public string RDW { get; set; }

        [WordField("RBC_Lymphocyte")]
        [LabAttribute("H01DB")]
        [Reactive]
        public string Lymphocyte { get; set; }

        [LabAttribute("H01DD")]
        [WordField("RBC_Eosinophil")]

        [Reactive]
        public string Eosinophil { get; set; }

        [WordField("RBC_Monocyte")]
        [LabAttribute("H01DC")]
        [Reactive]
        public string Monocyte { get; set; }

        [LabAttribute("H01DE")]
        [WordField("RBC_Basophil")]
        [Reactive]
        public string Basophil { get; set; }

        /// <summary>
        /// Anisocytosis through Stomatocytes are plain [Reactive] properties with no WordField or
        /// LabAttribute tag, so they raise change notifications but carry no field name or lab
        /// code.
        /// </summary>
        [Reactive]
        public string Anisocytosis { get; set; }

        [Reactive]
        public string Microcytes { get; set; }

        [Reactive]
        public string Macrocytes { get; set; }

        [Reactive]
        public string Polychromasia { get; set; }

        [Reactive]
        public string Hypochromia { get; set; }

        [Reactive]
        public string Poikilocytosis { get; set; }

        [Reactive]
        public string TargetCells { get; set; }

        [Reactive]
        public string BurrCells { get; set; }

        [Reactive]
        public string TearDropCells { get; set; }

        [Reactive]
        public string Ovalocytes { get; set; }
        [Reactive]
        public string Spherocytes { get; set; }
        [Reactive]
        public string Schistocytes { get; set; }
        [Reactive]
        public string Acanthocytes { get; set; }
        [Reactive]
        public string Stomatocytes { get; set; }
    }
}
