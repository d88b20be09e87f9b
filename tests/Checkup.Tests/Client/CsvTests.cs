using System.Text;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Utilities;
using Checkup.Core.Models.Csv;
using ExcelTuFin.Services;

namespace Checkup.Tests.Client;

/// <summary>
/// The firewall-rule CSV library code of 001 on input the tests write.
/// </summary>
public class CsvTests
{
    private static Data Rule(string port) => new()
    {
        DeviceName = "PA-FW01", ObjectName = "OBJ", Vendor = "Palo Alto", FromZone = "trust", ToZone = "untrust",
        RuleName = "allow, web", Source = "Host_10.1.1.1", Destination = "Net_10.2.0.0_24", Port = port,
    };

    [Fact]
    public async Task CsvService_WritesRowsAndReadsThemBack()
    {
        var path = Path.GetTempFileName();
        var csv = new CSVService();
        var quoted = Rule("TCP_22");
        quoted.RuleName = "allow \"ssh\"";
        await csv.WriteCSVFileAsync(new[] { Rule("TCP_443"), Rule("TCP_80\r\nUDP_53"), quoted }, path);

        var text = File.ReadAllText(path);
        Assert.StartsWith("Device name,Object Name,Vendor,From zone,To zone,Rule name,Source,Destination,Service", text);
        // The spreadsheet export has a "Rules" line above the header.
        File.WriteAllText(path, "Rules,,,,\n" + text);
        var rows = await csv.OpenCSVFileAsync(path);

        Assert.Equal(3, rows.Count);
        Assert.Equal("allow, web", rows[0].RuleName);
        Assert.Equal("TCP_443", rows[0].Port);
        Assert.Equal("TCP_80\r\nUDP_53", rows[1].Port);
        Assert.Equal("allow \"ssh\"", rows[2].RuleName);
        File.Delete(path);
    }

    [Fact]
    public void DelimitedFileParser_SkipsLinesBeforeTheDataAndJoinsQuotedLines()
    {
        var text = "Report\nRules,,,,\nA,B,C\n1,\"two, \"\"2\"\"\",3\n4,\"five\nlines\",6\n9,10,11,12\n7,8,\n";
        var (header, rows) = new DelimitedFileParser(',', "Rules,,,,").Parse(new MemoryStream(Encoding.UTF8.GetBytes(text)));

        Assert.Equal(new[] { "A", "B", "C" }, header);
        Assert.Equal(new[] { "1", "two, \"2\"", "3" }, rows[0]);
        Assert.Equal(new[] { "4", "five\r\nlines", "6" }, rows[1]);
        Assert.Equal(new[] { "9", "10", "11", "12" }, rows[2]);
        Assert.Equal(new[] { "7", "8", "" }, rows[3]);
    }

    [Fact]
    public void DataTransformer_RewritesAddressesAndServices()
    {
        // junos.txt ships beside the program (001 copies it to the output folder, the working folder here).
        Assert.True(File.Exists("junos.txt"));
        var data = DataTransformer.Transform(Rule("TCP_443\r\nudp_53"), "T1FW");

        Assert.Equal("10.1.1.1", data.Source);
        Assert.Equal("10.2.0.0/24", data.Destination);
        Assert.Equal("T1FW/PA-FW01/TCP_443;T1FW/PA-FW01/udp_53", data.Port);

        // A host whose name ends in digits is no address; a one-digit mask stays; no object name keeps both cells.
        var other = Rule("TCP_443");
        (other.ObjectName, other.Source, other.Destination) = ("", "Backup_20190101123", "Net_10.0.0.0_8");
        other = DataTransformer.Transform(other, "T1FW");
        Assert.Equal("Backup_20190101123", other.Source);
        Assert.Equal("10.0.0.0/8", other.Destination);
    }
}
