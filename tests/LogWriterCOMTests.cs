/*
 * Checks LogWriterCOM's daily log files. Each Log call appends one timestamped, tab-separated line
 * to NAME_yyyyMMdd.log in the given folder, and an empty folder means the temp folder. Logging
 * before a successful Initialize throws.
 */
using System;
using System.IO;
using Xunit;

namespace Obrenex.PACSConnector.Tests
{
    public class LogWriterCOMTests
    {
        /// <summary>
        /// The message goes in with Replace rather than String.Format, because Format would read
        /// the regex quantifier {4} as a format item.
        /// </summary>
        const string LinePattern = @"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\t{0}$";

        [Fact]
        public void LogAppendsTimedLinesToTheDailyFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            LogWriterCOM writer = new LogWriterCOM();
            writer.Initialize("job", folder, 1);
            writer.Log(1, "first");
            writer.Log(1, "second");

            // The folder is new and uniquely named, so finding exactly one file means both lines
            // went to the same file.
            string file = Assert.Single(Directory.GetFiles(folder));
            Assert.Equal(String.Format("job_{0:yyyyMMdd}.log", DateTime.Now), Path.GetFileName(file));
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.Matches(LinePattern.Replace("{0}", "first"), lines[0]);
            Assert.Matches(LinePattern.Replace("{0}", "second"), lines[1]);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EmptyFolderWritesIntoTheTempFolder()
        {
            string name = Guid.NewGuid().ToString();
            LogWriterCOM writer = new LogWriterCOM();
            writer.Initialize(name, "", 1);
            writer.Log(1, "temp");

            string file = Path.Combine(Path.GetTempPath(), String.Format("{0}_{1:yyyyMMdd}.log", name, DateTime.Now));
            // TrimEnd drops the final newline, and the anchored pattern then matches only if the
            // file holds exactly this one line.
            Assert.Matches(LinePattern.Replace("{0}", "temp"), File.ReadAllText(file).TrimEnd());
            File.Delete(file);
        }

        [Fact]
        public void MissingFolderOrNoInitializeThrows()
        {
            LogWriterCOM writer = new LogWriterCOM();
            Assert.Throws<InvalidOperationException>(() => writer.Log(1, "too early"));
            // A folder that doesn't exist is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => writer.Initialize("job", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), 1));
            // The rejected Initialize leaves the writer uninitialized, so Log still throws.
            Assert.Throws<InvalidOperationException>(() => writer.Log(1, "still uninitialized"));
        }
    }
}
