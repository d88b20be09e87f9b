/*
 * Rewrites the Source, Destination and Port cells of a Data row, treating each "\r\n"-separated
 * line separately and rejoining the lines with semicolons. Source and Destination lines that start
 * with OG get the device name prefixed, and lines holding an embedded IP are cut down to that
 * address, with the mask kept when nothing follows it. Every Port line gets the device name
 * prefixed, and also the T1FW_Name argument when the device name starts with PA. A static
 * constructor fills a lookup dictionary from a comma-separated file before first use.
 */
namespace ExcelTuFin.Services;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using Checkup.Core.Models.Csv;

public static class DataTransformer {

    private static Dictionary<string, string> ServicePortRelationship = new Dictionary<string, string>();
    private static Regex IP_REGEX = new Regex(@".*_(?<ip>\d{1,3}\.\d+\.\d+\.\d+).*", RegexOptions.Compiled | RegexOptions.Multiline);
    private static Regex IPSUBNET_REGEX = new Regex(@".+_(?<ip>\d+\.\d+\.\d+\.\d+)_(?<mask>\d{1,2}(?<junk>.*))", RegexOptions.Compiled | RegexOptions.Multiline);
    private static Regex OG_REGEX = new Regex(@"^(?<OG>OG.*)", RegexOptions.Compiled | RegexOptions.Multiline);
    private static Regex PORT_REGEX = new Regex(@"^(?<protocol>TCP|UDP)(?<else>.*)", RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnoreCase);
    private static Regex PA_REGEX = new Regex(@"^(?<PA>PA.*)", RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnoreCase);

    /// <summary>
    /// Every line of junos.txt needs at least one comma, because reading temp[1] on a line without
    /// one throws and type initialization fails.
    /// </summary>
    static DataTransformer() {
        using FileStream fileStream = File.OpenRead("junos.txt");
        using (StreamReader streamReader = new StreamReader(fileStream)) {
            while (!streamReader.EndOfStream) {

                var temp = streamReader.ReadLine().Split(',');
                // TryAdd keeps the first value for a duplicate key and ignores later ones.
                ServicePortRelationship.TryAdd(temp[0], temp[1]);
            }
        }
    }

    private static string TransformIpAndHostName(string deviceName, string columnData) {
        var colSplitOnNewLine = columnData.Split("\r\n");

        for (int rowIndex = 0; rowIndex < colSplitOnNewLine.Length; rowIndex++) {

            if (TryMatch(OG_REGEX, colSplitOnNewLine[rowIndex], out Match ogMatch)) {
                colSplitOnNewLine[rowIndex] = $"{deviceName}/{ogMatch.Groups["OG"].Value}";
                continue;
            } else if (TryMatch(IPSUBNET_REGEX, colSplitOnNewLine[rowIndex], out Match ipSubnetMatch)) {
                if (string.IsNullOrWhiteSpace(ipSubnetMatch.Groups["junk"].Value)) {
                    colSplitOnNewLine[rowIndex] = $"{ipSubnetMatch.Groups["ip"]}/{ipSubnetMatch.Groups["mask"]}";
                    continue;
                } else {
                    if (TryMatch(IP_REGEX, colSplitOnNewLine[rowIndex], out Match ipMatch)) {
                        colSplitOnNewLine[rowIndex] = $"{ipMatch.Groups["ip"].Value}";
                        continue;
                    }
                }
            } else if (TryMatch(IP_REGEX, colSplitOnNewLine[rowIndex], out Match ipMatch)) {
                colSplitOnNewLine[rowIndex] = $"{ipMatch.Groups["ip"].Value}";
                continue;
            }

        }
        // Lines that match no pattern are kept unchanged.
        return string.Join(";", colSplitOnNewLine);
    }

    public static Data Transform(Data data, string T1FW_Name) {

        // The Contains check runs on the raw cell text, so a match replaces the whole multi-line
        // cell with ObjectName, which then goes through the per-line rules.
        if (!string.IsNullOrEmpty(data.ObjectName) && data.Source.Contains(data.ObjectName)) {
            data.Source = data.ObjectName;
        }
        if (!string.IsNullOrEmpty(data.ObjectName) && data.Destination.Contains(data.ObjectName)) {
            data.Destination = data.ObjectName;
        }

        data.Source = TransformIpAndHostName(data.DeviceName, data.Source);
        data.Destination = TransformIpAndHostName(data.DeviceName, data.Destination);

        var colSplitOnNewLine = data.Port.Split("\r\n");

        for (int rowIndex = 0; rowIndex < colSplitOnNewLine.Length; rowIndex++) {

            string temp = null;


            // With device "FW1", "TCP_443" becomes "FW1/TCP_443". The match is case-insensitive,
            // and the original casing is kept.
            if (TryMatch(PORT_REGEX, colSplitOnNewLine[rowIndex], out Match portMatch)) {
                temp = $"{data.DeviceName}/{portMatch.Groups["protocol"].Value}{portMatch.Groups["else"]}";

            } else {
                temp = $"{data.DeviceName}/{colSplitOnNewLine[rowIndex]}";
            }
            // With device "PA-1" and T1FW_Name "T1", the line becomes "T1/PA-1/TCP_443".
            if (TryMatch(PA_REGEX, data.DeviceName, out Match PAMatch)) {
                temp = $"{T1FW_Name}/{temp}";
            }
            colSplitOnNewLine[rowIndex] = temp;
        }
        data.Port = string.Join(';', colSplitOnNewLine);

        // The passed instance is modified in place and then returned.
        return data;
    }

    /// <summary>
    /// This extension method always assigns Match, even when the match fails.
    /// </summary>
    public static bool TryMatch(this Regex regex, string matchingText, out Match Match) {
        Match = regex.Match(matchingText);
        return Match.Success;
    }

}
