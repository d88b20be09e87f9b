// Stand-in for Syncfusion.DocIO.FormatType (Syncfusion DocIO is not served): the one file format 002 reads and writes.
namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Docx,
    }
}
