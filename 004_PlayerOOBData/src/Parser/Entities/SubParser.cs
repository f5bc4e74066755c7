/*
 * Turns a SubRip or WebVTT text stream into a list of timed cues. ParseStream reads line by line:
 * a timing line opens a new SubtitleItem, the non-blank lines after it become its trimmed text
 * lines, and a blank line closes it. Any other line, such as a cue number or a WEBVTT header, is
 * ignored because no cue is open. Milliseconds turns the captured timestamp groups into one
 * millisecond count. Both formats are parsed alike; the format argument only names the type in the
 * error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PlayerOOB.Data.Parser.Entities
{
    public enum SubtitlesFormat
    {
        SubRip,
        WebVtt
    }

    /// <summary>
    /// Reads SubRip (.srt) and WebVTT (.vtt) subtitle files.
    /// </summary>
    public class SubParser
    {
        /// <summary>
        /// Start time is in groups 1–4 and end time in groups 5–8, each as optional hours, minutes,
        /// seconds and milliseconds. The separator may be ',' (SubRip) or '.' (WebVTT), and text
        /// after the end time, such as VTT cue settings, is ignored.
        /// </summary>
        private static readonly Regex TimeLine = new Regex(
            @"^\s*(?:(\d+):)?(\d{1,2}):(\d{2})[,.](\d{3})\s*-->\s*(?:(\d+):)?(\d{1,2}):(\d{2})[,.](\d{3})");

        /// <summary>
        /// The format by the file's extension; SubRip when it names none known.
        /// </summary>
        public SubtitlesFormat GetMostLikelyFormat(string path)
        {
            return ".vtt".Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)
                ? SubtitlesFormat.WebVtt
                : SubtitlesFormat.SubRip;
        }

        /// <summary>
        /// Reads every cue of the stream; throws FormatException when none is found.
        /// </summary>
        public List<SubtitleItem> ParseStream(Stream stream, Encoding encoding, SubtitlesFormat format)
        {
            var items = new List<SubtitleItem>();
            SubtitleItem item = null;
            using (var reader = new StreamReader(stream, encoding))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Match match = TimeLine.Match(line);
                    if (match.Success)
                    {
                        item = new SubtitleItem
                        {
                            StartTime = Milliseconds(match, 1),
                            EndTime = Milliseconds(match, 5)
                        };
                        items.Add(item);
                    }
                    else if (line.Trim().Length == 0)
                    {
                        // A blank line ends the cue, so text lines are dropped from here until the
                        // next timing line.
                        item = null;
                    }
                    else if (item != null)
                    {
                        item.Lines.Add(line.Trim());
                    }
                }
            }
            // An empty stream, or one with no timing line, throws instead of returning an empty
            // list.
            if (items.Count == 0)
                throw new FormatException("No " + format + " cue found");
            return items;
        }

        private static int Milliseconds(Match match, int group)
        {
            // Hours are optional: for "00:01.500" group 1 does not match, so hours are 0, minutes
            // 0, seconds 1 and milliseconds 500.
            int hours = match.Groups[group].Success ? int.Parse(match.Groups[group].Value, CultureInfo.InvariantCulture) : 0;
            int minutes = int.Parse(match.Groups[group + 1].Value, CultureInfo.InvariantCulture);
            int seconds = int.Parse(match.Groups[group + 2].Value, CultureInfo.InvariantCulture);
            int milliseconds = int.Parse(match.Groups[group + 3].Value, CultureInfo.InvariantCulture);
            // Example: 01:02:03,456 gives ((1*60+2)*60+3)*1000+456 = 3723456 ms; an int holds up
            // to about 596 hours.
            return ((hours * 60 + minutes) * 60 + seconds) * 1000 + milliseconds;
        }
    }
}
