/*
 * Fills a Word template by mail merge, either for one participant into one file or for many
 * participants into numbered files of up to 200 participants each. GenerateMappedField turns a
 * participant into parallel arrays of merge-field names and values, which both public methods pass
 * to MailMerge.Execute. MultiParticipants opens the shared template once and clones it for each
 * participant. Each clone is merged, its Suggestion_placeholder paragraph is refilled with the
 * abnormal suggestions, and the clone is folded into a running merged document that is saved and
 * reset at each chunk boundary. Progress goes out through an optional Subject as (done, total)
 * pairs, and the Subject is completed at the end.
 */
using Checkup.Core.Models.Csv;
using Checkup.Core.Models.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;

namespace Checkup.Client.WPF.Services.Generators.Checkup
{
    public class CheckUpBookletGenerator : WordGeneratorBase
    {
        public CheckUpBookletGenerator()
            : base("Assets/Templates/A6_imposing_over_A4_double.docx")
        {
        }
        /// <summary>
        /// Opens the template read-only into the shared WordDocument, merges it, saves it and
        /// closes it, so the next call starts again from the unmerged template; unlike
        /// MultiParticipants, it leaves the Suggestion_placeholder paragraph untouched.
        /// </summary>
        public void SingleParticipant(ParticipantModel participant, string outputDOCXPath)
        {
            if (participant == null)
            {
                throw new ArgumentNullException(nameof(participant));
            }
            WordDocument.OpenReadOnly(this.TemplatePath, Syncfusion.DocIO.FormatType.Docx);
            var (MergedFieldName, MergedFieldValue) = GenerateMappedField(participant);
            WordDocument.MailMerge.Execute(MergedFieldName, MergedFieldValue);
            WordDocument.Save(outputDOCXPath, Syncfusion.DocIO.FormatType.Docx);

            WordDocument.Close();
        }
        /// <summary>
        /// outputDOCXPath only supplies the folder, the base name and the extension, and each chunk
        /// file gets its chunk number inserted before the extension.
        /// </summary>
        public void MultiParticipants(IEnumerable<ParticipantModel> participants, string outputDOCXPath, Subject<(double, double)> progress = null)
        {
            var folderName = Path.GetDirectoryName(outputDOCXPath);
            var mergedFilename = Path.GetFileNameWithoutExtension(outputDOCXPath);
            var outputExtension = Path.GetExtension(outputDOCXPath);
            
            if (participants == null)
            {
                throw new ArgumentNullException(nameof(participants));
            }
            Syncfusion.DocIO.DLS.WordDocument mergedDoc = null ;

            // load checkup sheet template and merge
            WordDocument.OpenReadOnly(this.TemplatePath, Syncfusion.DocIO.FormatType.Docx);
            // The index i drives the chunk boundary, the chunk number and the progress count, so
            // all three count participants from 1 as i + 1.
            for (int i = 0; i < participants.Count(); i++)
            {
                var participant = participants.ElementAt(i);

                // Each participant is merged into a fresh clone, so the opened template keeps its
                // merge fields for the next participant.
                var clonedDocument = WordDocument.Clone();

                var (MergedFieldName, MergedFieldValue) = GenerateMappedField(participant);
                clonedDocument.MailMerge.Execute(MergedFieldName, MergedFieldValue);

                // Remove Suggestion_placeholder and replace with suggestions
                var paragraph = (clonedDocument.Find("Suggestion_placeholder", false, true).GetAsOneRange()).OwnerParagraph;
                // The whole paragraph holding the placeholder is emptied and reused as the
                // container for the suggestion entries.
                paragraph.Text = string.Empty;

                Syncfusion.DocIO.DLS.Break lastLineBreak = null;
                // Only suggestions not marked normal are listed; with none, the paragraph stays
                // empty.
                foreach (var suggestion in participant.Suggestions.Where(p=>!p.IsNormal))
                {
                    // An entry with a blank Result is skipped entirely, even if it has Suggestion
                    // text.
                    if (!string.IsNullOrWhiteSpace(suggestion.Result))
                    {
                        // The result is bold, and any suggestion text goes on the next line in
                        // plain formatting.
                        paragraph.AppendText(suggestion.Result).CharacterFormat.Bold = true;
                        if (!string.IsNullOrWhiteSpace(suggestion.Suggestion))
                        {
                            paragraph.AppendBreak(Syncfusion.DocIO.DLS.BreakType.LineBreak);
                            paragraph.AppendText(suggestion.Suggestion);
                        }
                        // Every entry ends with a break, so the next result starts on its own
                        // line; only the last entry's break is removed below.
                        lastLineBreak = paragraph.AppendBreak(Syncfusion.DocIO.DLS.BreakType.LineBreak);
                    }
                }
                
                // Remove trailing last line break
                if(lastLineBreak != null)
                    paragraph.ChildEntities.Remove(lastLineBreak);

                // The first clone of a chunk becomes the merged document itself, and later clones
                // are appended with the destination's styles and then closed.
                if (mergedDoc == null)
                {
                    mergedDoc = clonedDocument;
                }
                else
                {
                    mergedDoc.ImportContent(clonedDocument, Syncfusion.DocIO.DLS.ImportOptions.UseDestinationStyles);
                    clonedDocument.Close();
                }

                // Split doc every 200th participants
                if((i + 1) % 200 == 0 || (i+1) == participants.Count())
                {
                    // Example: booklet.docx with 450 participants saves booklet1.docx at i = 199
                    // (200/200 = 1), booklet2.docx at i = 399, and booklet3.docx at i = 449
                    // (Ceiling(2.25) = 3).
                    outputDOCXPath = Path.Combine(folderName, mergedFilename + (Math.Ceiling((i + 1) / (200.0)).ToString()) + outputExtension);
                    // File.Create overwrites an existing file of the same name, using a 128 KB
                    // buffer.
                    using(FileStream stream = File.Create(outputDOCXPath, 1024*128, FileOptions.Asynchronous))
                    {
                        mergedDoc.Save(stream, Syncfusion.DocIO.FormatType.Docx);
                        mergedDoc.Close();
                        // Clearing mergedDoc makes the next participant's clone start a new chunk.
                        mergedDoc = null;
                    }
                }

                // Report progress
                progress?.OnNext((i + 1, participants.Count()));
            }
            // The template stays open through the whole loop because every clone is taken from it.
            WordDocument.Close();
            progress?.OnCompleted();
        }

        /// <summary>
        /// Returns names and values as two arrays in matching order, because both are read from the
        /// same dictionary.
        /// </summary>
        private (string[] MergedFieldName, string[] MergedFieldValue) GenerateMappedField(ParticipantModel participant)
        {
            var mergedFields = new Dictionary<string, string>();
            // Only top-level values that are IIndexableModel are searched one level deeper; other
            // top-level properties never reach the merge.
            foreach (var property in participant)
            {
                var propertyValue = participant[property.Name];

                // Mapped IndexableModel is inner-most model
                if(propertyValue is IIndexableModel indexableModel)
                {
                    // Iterate through model to map field
                    foreach(PropertyInfo mappedProperty in indexableModel)
                    {   
                        var modelValue = indexableModel[mappedProperty.Name];

                        // A null inner value adds no entry, so its Word field is left without a
                        // merge value.
                        if(modelValue != null)
                        {
                            // Inner properties without a WordFieldAttribute are skipped.
                            var mappedField = mappedProperty.GetCustomAttribute<WordFieldAttribute>()?.WordField;
                            if(mappedField != null)
                            {
                                string value = null; // merged value

                                // Example: an interpretable value or a double of 1.5 becomes "1.5"
                                // through the invariant culture, and an int 3 becomes "3".
                                if(modelValue is IInterpretableData modelData)
                                {
                                    value = Convert.ToString(modelData.Value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else if(modelValue is string strData)
                                {
                                    value = strData;
                                }
                                else if(modelValue is double numData)
                                {
                                    value = numData.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else if(modelValue is int intData)
                                {
                                    value = intData.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
 
                                // Blank values and types other than these are written as a dash; a Word
                                // field mapped twice throws on Add.
                                mergedFields.Add(mappedField, string.IsNullOrWhiteSpace(value) ? "-" : value);
                            }
                        }
                    }
                }
            }

            return (MergedFieldName: mergedFields.Keys.ToArray(), MergedFieldValue: mergedFields.Values.ToArray());
        }
    }
}
