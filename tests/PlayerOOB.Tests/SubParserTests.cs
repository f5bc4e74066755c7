/*
 * Checks the subtitle parser: SubRip text with two cues gives cue times in milliseconds plus their
 * text lines, and text without cues raises FormatException.
 */
using System.IO;
using System.Text;
using PlayerOOB.Data.Parser.Entities;
using Xunit;

namespace PlayerOOB.Tests
{
    public class SubParserTests
    {
        private static Stream Text(string s) => new MemoryStream(Encoding.UTF8.GetBytes(s));

        [Fact]
        public void ParsesSrtCuesWithTimesAndLines()
        {
            var parser = new SubParser();
            // The format comes from the path string alone, here one ending in .srt.
            var format = parser.GetMostLikelyFormat("/subtitles/movie_ES.srt");
            var items = parser.ParseStream(Text("1\r\n00:00:01,500 --> 00:00:04,000\r\nHola\r\nmundo\r\n\r\n2\r\n01:02:03,004 --> 01:02:05,000\r\nAdiós\r\n"),
                Encoding.UTF8, format);

            Assert.Equal(2, items.Count);
            Assert.Equal(1500, items[0].StartTime);
            Assert.Equal(4000, items[0].EndTime);
            Assert.Equal(new[] { "Hola", "mundo" }, items[0].Lines);
            // 01:02:03,004 is 3,600,000 + 120,000 + 3,000 + 4 = 3,723,004 ms.
            Assert.Equal(3723004, items[1].StartTime);
            Assert.Equal(new[] { "Adiós" }, items[1].Lines);
        }

        [Fact]
        public void TextWithoutCuesIsRejected()
        {
            var parser = new SubParser();
            Assert.Throws<System.FormatException>(() => parser.ParseStream(Text("<html>not found</html>"), Encoding.UTF8, SubtitlesFormat.SubRip));
        }
    }
}
