/*
 * Checks that WriteFileFromList and WriteFileFromList2 write one item a line and return true, and
 * that showCostTime reports the elapsed time only on its first call after timeSet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NumMagicCube.Tests
{
    public class ExportTests : TestFolder
    {
        [Fact]
        public void ListsReplaceTheFileOneItemALine()
        {
            var list = new List<string> { "13800138000", "13900139000" };
            // The older, longer content shows that the file is truncated rather than overwritten
            // in place, since a leftover tail would add lines.
            File.WriteAllText("a.txt", "an older and longer content\nof two lines\nor three\n");
            File.WriteAllText("b.txt", "an older and longer content\nof two lines\nor three\n");

            Assert.True(DataMoudle.WriteFileFromList("a.txt", list));
            Assert.True(DataMoudle.WriteFileFromList2("b.txt", list));

            Assert.Equal(list, File.ReadAllLines("a.txt"));
            Assert.Equal(list, File.ReadAllLines("b.txt"));
        }

        [Fact]
        public void CostTimeGoesToTheDebugOutputOncePerTimeSet()
        {
            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            // Debug output reaches Trace.Listeners, so this listener captures what showCostTime
            // writes; it is removed in finally so later tests do not write into it.
            Trace.Listeners.Add(listener);
            try
            {
                DataMoudle.timeSet();
                DataMoudle.showCostTime();
                DataMoudle.showCostTime();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Matches("^总用时:[0-9]+$", lines[0]);
            Assert.Equal("运行前未初始化!", lines[1]);
        }
    }
}
