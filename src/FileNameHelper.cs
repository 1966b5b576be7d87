/*
 * Parses an episode file name into show, season and episode around its first S<digits>E<digits>
 * marker, matched in any case.
 */
using System;
using System.Text.RegularExpressions;

namespace FileSquirrel.Logic
{
    public class FileNameHelper
    {
        static readonly Regex _marker = new Regex(@"S(\d+)E(\d+)", RegexOptions.IgnoreCase);

        public string Show { get; private set; }
        public int Season { get; private set; }
        public int Episode { get; private set; }

        public FileNameHelper(string FileName)
        {
            var match = _marker.Match(FileName);
            if (!match.Success)
            {
                throw new FormatException(FileName);
            }
            // Only the text before the marker becomes the show: "The.Big.Show.S01E02.720p" gives
            // "The Big Show " and then "The Big Show" once trailing spaces and dashes are trimmed.
            Show = FileName.Substring(0, match.Index).Replace('.', ' ').Replace('_', ' ').Trim(' ', '-');
            Season = int.Parse(match.Groups[1].Value);
            Episode = int.Parse(match.Groups[2].Value);
        }
    }
}
