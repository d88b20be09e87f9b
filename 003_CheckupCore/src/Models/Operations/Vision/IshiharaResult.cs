/*
 * Classifies colour-vision test answers in two independent ways. InterpretNumberPlates works on
 * the lower-cased readings of plates 1–17. Plate 1 screens for deception, plates 2–15 are tallied
 * against the normal, red-green and total-blindness answer tables, and plates 16–17 grade
 * red-green cases as protan or deutan. InterpretXPlates instead combines the interpretations
 * supplied for plates 18–24. Both results are recomputed on every read of the Suggest properties,
 * and neither changes the object.
 */
using Checkup.Core.Entities.Operations.Vision;
using System.Collections.Generic;
using System.Linq;

namespace Checkup.Core.Models.Operations.Vision
{
    public class IshiharaResult
    {
        /// <summary>
        /// Expected answers from normal colour vision for plates 1–15, indexed by plate number
        /// minus one. Entries are compared literally, and because readings are lower-cased first,
        /// an "X" reading still matches an "x" entry.
        /// </summary>
        public static string[] NormalNumberPlate_1_To_15_Reading = new string[]
       {
            "12",
            "8",
            "29",
            "5",
            "3",
            "15",
            "74",
            "6",
            "45",
            "5",
            "7",
            "16",
            "73",
            "x",
            "x",
       };
        /// <summary>
        /// redgreen
        /// </summary>
        public static string[] RedGreenNumberPlate_1_To_15_Reading = new string[]
        {
            "12",
            "3",
            "70",
            "2",
            "5",
            "17",
            "21",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "5",
            "45"
        };
         
        /// <summary>
        /// Plate 16 readings that grade red-green cases. The parentheses are part of the expected
        /// text and must be entered exactly as written.
        /// </summary>
        private const string PLATE16_NORMAL = "26";
        private const string PLATE16_MILD_PROTANOMALY = "(2)6";
        private const string PLATE16_STRONG_PROTANOMALY = "6";
        private const string PLATE16_MILD_DEUTERANOMALY = "2(6)";
        private const string PLATE16_STRONG_DEUTERANOMALY = "2";
        /// <summary>
        /// Answer table for total colour blindness: plate 1 is the only entry with a number, and
        /// every other entry is "x".
        /// </summary>
        public static string[] TotalNumberPlate_1_To_15_Reading = new string[]
        {
            "12",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x",
            "x"
        };


        /// <summary>
        /// Readings for plates 1–17 in entry order, index 0 being plate 1, lower-cased through a
        /// deferred Select.
        /// </summary>
        private IEnumerable<string> _numberPlates;


        private const string PLATE17_NORMAL = "42";
        private const string PLATE17_MILD_PROTANOMALY = "(4)2";
        private const string PLATE17_STRONG_PROTANOMALY = "2";
        private const string PLATE17_MILD_DEUTERANOMALY = "4(2)";
        private const string PLATE17_STRONG_DEUTERANOMALY = "4";
        /// <summary>
        /// Interpretations for plates 18–24, supplied by the constructor; within this class only
        /// InterpretXPlates reads them.
        /// </summary>
        IshiharaInterpretation Plate24 { get; set; }
        IshiharaInterpretation Plate23 { get; set; }
        IshiharaInterpretation Plate18 { get; set; }
        IshiharaInterpretation Plate19 { get; set; }
        IshiharaInterpretation Plate20 { get; set; }
        IshiharaInterpretation Plate21 { get; set; }
        IshiharaInterpretation Plate22 { get; set; }

        public void Interpret(params string[] plates)
        {
            var plate16 = plates[15];
            var plate17 = plates[16];
        }
        /// <summary>
        /// The seven interpretations come first, then plates 1–17 as trailing params. The plate
        /// 1–15 tally needs at least 15 readings, and plates 16–17 need 17 once they are examined,
        /// because ElementAt throws ArgumentOutOfRangeException past the end. A null reading throws
        /// when lower-cased during enumeration.
        /// </summary>
        public IshiharaResult( IshiharaInterpretation plate18,  IshiharaInterpretation plate19,  IshiharaInterpretation plate20,  IshiharaInterpretation plate21,  IshiharaInterpretation plate22,  IshiharaInterpretation plate23,  IshiharaInterpretation plate24, params string[] plate_1_To_17)
        {
            _numberPlates = plate_1_To_17.Select(t => t.ToLowerInvariant());
            Plate18 = plate18;
            Plate19 = plate19;
            Plate20 = plate20;
            Plate21 = plate21;
            Plate22 = plate22;
            Plate23 = plate23;
            Plate24 = plate24;

        }
        /// <summary>
        /// Plate 1 must read "12", otherwise the result is Deception before any tally is made. The
        /// four tallies then start at 1 to credit that plate. The final checks run in a fixed
        /// order: normal, then total, then red-green.
        /// </summary>
        public IshiharaInterpretation InterpretNumberPlates()
        {
            //check plate 1
            if (_numberPlates.ElementAt(0) != NormalNumberPlate_1_To_15_Reading[0])
                return IshiharaInterpretation.Deception;
            //check plate 1-15

            int normalCount = 1, redgreenCount = 1, totalCount = 1, someCount = 1;
            // Plates 2–7: a reading is credited to the first table it matches, checking normal,
            // then red-green, then total; anything else counts as other. Each plate adds to
            // exactly one tally.
            for (int p = 2; p <= 7; p++)
            {
                if (_numberPlates.ElementAt(p - 1) == NormalNumberPlate_1_To_15_Reading[p - 1])
                    normalCount++;
                else if (_numberPlates.ElementAt(p - 1) == RedGreenNumberPlate_1_To_15_Reading[p - 1])
                {
                    redgreenCount++;
                }
                else if (_numberPlates.ElementAt(p - 1) == TotalNumberPlate_1_To_15_Reading[p - 1])
                {
                    totalCount++;
                }
                else
                {
                    someCount++;
                }
            }

            // Plates 8–13: the red-green table is not consulted. A reading that is neither the
            // normal answer nor "x" counts toward both red-green and other. An "x" on plate 8
            // therefore counts as total, even though the red-green table also holds "x" there.
            for (int t = 8; t <= 13; t++)
            {
                if (_numberPlates.ElementAt(t - 1) == NormalNumberPlate_1_To_15_Reading[t - 1])
                    normalCount++;
                else if (_numberPlates.ElementAt(t - 1) == TotalNumberPlate_1_To_15_Reading[t - 1])
                {
                    totalCount++;
                }
                else
                {
                    redgreenCount++;
                    someCount++;
                }
                    
            }

            // Plates 14–15: only the red-green answers "5" and "45" add to red-green. Any other
            // reading, including "x", adds to normal, total and other at once.
            for (int o = 14; o <= 15; o++)
            {
                if (_numberPlates.ElementAt(o - 1) == RedGreenNumberPlate_1_To_15_Reading[o - 1])
                    redgreenCount++;
                else
                {
                    normalCount++;
                    totalCount++;
                    someCount++;
                }
            }
            

            // Normal needs at least 13 of a possible 15 (1 + 6 + 6 + 2). For example, two misreads
            // among plates 2–13 still leave 13. Even then, plates 16 and 17 must read exactly "26"
            // and "42", or the result is Discrepency.
            if (normalCount >= 13)
            {
                var plate16 = _numberPlates.ElementAt(15);
                var plate17 = _numberPlates.ElementAt(16);
                if (plate16 == PLATE16_NORMAL && plate17 == PLATE17_NORMAL)
                    return IshiharaInterpretation.Normal;
                else
                {
                    return IshiharaInterpretation.Discrepency;
                }
            }
            // Total needs all 15: plate 1 plus "x" on every plate from 2 to 13, and any reading
            // other than the red-green answer on plates 14–15.
            if (totalCount == 15)
                return IshiharaInterpretation.TotalColorBlindness;
            // Red-green requires exactly 9, not 9 or more. For example, red-green answers on
            // plates 2–7 and 14–15, with "x" on plates 8–13, give 1 + 6 + 2 = 9.
            if (redgreenCount == 9)
            {
                var plate16 = _numberPlates.ElementAt(15);
                var plate17 = _numberPlates.ElementAt(16);
                // Plates 16 and 17 must show the same grade. A mixed pair such as "(2)6" with "4"
                // matches no branch and returns Unspecified.
                if (plate16 == PLATE16_MILD_DEUTERANOMALY && plate17 == PLATE17_MILD_DEUTERANOMALY)
                {
                    return IshiharaInterpretation.RedGreenDeficiencies_MildDeuteranomaly;
                }
                if (plate16 == PLATE16_MILD_PROTANOMALY && plate17 == PLATE17_MILD_PROTANOMALY)
                {
                    return IshiharaInterpretation.RedGreenDeficiencies_MildProtanomaly;
                }
                if (plate16 == PLATE16_STRONG_PROTANOMALY && plate17 == PLATE17_STRONG_PROTANOMALY)
                {
                    return IshiharaInterpretation.RedGreenDeficiencies_Protanomaly;
                }
                if (plate16 == PLATE16_STRONG_DEUTERANOMALY && plate17 == PLATE17_STRONG_DEUTERANOMALY)
                {
                    return IshiharaInterpretation.RedGreenDeficiencies_Deuteranomaly;
                }
                return IshiharaInterpretation.RedGreenDeficiencies_Unspecified;
            }
            // Reached when plate 1 passed but no pattern fits, for example a normal tally of 12,
            // total below 15 and red-green other than 9.
            return IshiharaInterpretation.ColorBlindness_Unspecified;
        }
        /// <summary>
        /// Neither property caches its value; each read reruns the full interpretation.
        /// </summary>
        public IshiharaInterpretation SuggestInterpretionXPlate => InterpretXPlates();
        public IshiharaInterpretation SuggestInterpretionNumberPlate => InterpretNumberPlates();
        /// <summary>
        /// Plate 24 screens for deception first. After that, plates 22 and 23 must agree, and their
        /// shared value decides which pattern plates 18–21 must show.
        /// </summary>
        public IshiharaInterpretation InterpretXPlates()
        {
            if (Plate24 == IshiharaInterpretation.Deception)
                return IshiharaInterpretation.Deception;
            if (Plate22 == Plate23)
            {

                switch (Plate22)
                {
                    // Normal requires plates 20 and 21 both Normal, plate 19 Indefinite and plate
                    // 18 Normal; any other combination gives Discrepency.
                    case IshiharaInterpretation.Normal:
                        {
                            if (Plate20 == IshiharaInterpretation.Normal &&
                                Plate20 == Plate21 &&
                                Plate19 == IshiharaInterpretation.Indefinite &&
                                Plate18 == IshiharaInterpretation.Normal)
                                return IshiharaInterpretation.Normal;
                            else
                                return IshiharaInterpretation.Discrepency;

                        }

                    case IshiharaInterpretation.RedGreenDeficiencies_Unspecified:
                        {
                            if (
                                IshiharaInterpretation.ColorBlindness_Unspecified == Plate20 &&
                                Plate20 == Plate21 &&
                                IshiharaInterpretation.RedGreenDeficiencies_Unspecified == Plate19
                                )
                            {
                                // Plate 18 carries the red-green subtype and is returned as it is.
                                // For example, MildProtanomaly on 18,
                                // RedGreenDeficiencies_Unspecified on 19 and
                                // ColorBlindness_Unspecified on 20 and 21 returns MildProtanomaly.
                                // A plate 18 of Normal or TotalColorBlindness gives Discrepency.
                                if (Plate18 != IshiharaInterpretation.Normal && Plate18 != IshiharaInterpretation.TotalColorBlindness)
                                    return Plate18;

                                return IshiharaInterpretation.Discrepency;
                            }
                            else
                                return IshiharaInterpretation.Discrepency;
                        }
                    case IshiharaInterpretation.TotalColorBlindness:
                        {
                            // Total requires ColorBlindness_Unspecified on plates 20 and 21,
                            // Indefinite on 19 and TotalColorBlindness on 18.
                            if (
                                IshiharaInterpretation.ColorBlindness_Unspecified == Plate20 &&
                                Plate20 == Plate21 &&
                                 IshiharaInterpretation.Indefinite == Plate19 &&
                                IshiharaInterpretation.TotalColorBlindness == Plate18
                                )
                            {
                                return IshiharaInterpretation.TotalColorBlindness;
                            }
                            else
                                return IshiharaInterpretation.Discrepency;
                        }
                    // Any other agreed value on plates 22 and 23, such as Deception or a specific
                    // red-green grade, gives Indefinite rather than Discrepency.
                    default:
                        return IshiharaInterpretation.Indefinite;
                }
            }
            return IshiharaInterpretation.Discrepency;
        }


    }
}
