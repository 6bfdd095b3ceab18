using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using Xunit;

// Logger writes under the working directory, which each test moves to a folder of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlotGraph.Tests
{
    public class PlotGraphTests : IDisposable
    {
        /// <summary>
        /// Logs land under a folder named after the id argument, which is "7" in Open and in the
        /// Logger tests.
        /// </summary>
        const string logs = "Experience Manager Logs/7/";
        string home = Directory.GetCurrentDirectory();
        string folder = Directory.CreateTempSubdirectory().FullName;

        public PlotGraphTests()
        {
            Directory.SetCurrentDirectory(folder);
            // State 2 is a gap in the ids and state 4, past the last row, an ending.
            File.WriteAllText("plot.csv", "0,1,1\n0,2,3\n1,3,3\n3,4,4\n");
            File.WriteAllText("map.json", "[{\"id\": 1, \"name\": \"Open\"}, {\"id\": 2, \"name\": \"Climb\"}, {\"id\": 3, \"name\": \"Walk\"}, {\"id\": 4, \"name\": \"Knock\"}]");
        }

        public void Dispose()
        {
            // Leaves the temporary folder before deleting it, so it is not the working directory
            // at that point.
            Directory.SetCurrentDirectory(home);
            Directory.Delete(folder, true);
        }

        Graph Open()
        {
            return new Graph("plot.csv", "map.json", "plot.positions", "run", "7");
        }

        [Fact]
        public void WalkTakesActionsByNameAndLogsThem()
        {
            var graph = Open();
            Assert.Equal(0, graph.Current());
            Assert.Equal(new[] { "Open", "Climb" }, graph.Actions());
            // An unknown name gives null and leaves the state unchanged.
            Assert.Null(graph.Navigate("Fly"));
            Assert.Equal(1, graph.Navigate("oPEN"));
            Assert.Equal(new[] { "Walk" }, graph.Actions());
            Assert.Equal(3, graph.Navigate("walk"));
            Assert.Equal(4, graph.Navigate("Knock"));
            Assert.Empty(graph.Actions());
            var log = File.ReadAllLines(logs + "run0.txt");
            // The log's first line is a header holding the current date; only the action names
            // follow it.
            Assert.Contains(DateTime.Now.Year.ToString(), log[0]);
            Assert.Equal(new[] { "oPEN", "walk", "Knock" }, log.Skip(1));
        }

        [Fact]
        public void ResetStartsOverInTheNextLog()
        {
            var graph = Open();
            graph.Navigate("Open");
            graph.Navigate("Walk");
            // Reset with the same log name starts run1.txt, while run0.txt keeps the earlier walk.
            graph.Reset("run", "7");
            Assert.Equal(0, graph.Current());
            Assert.Equal(new[] { "Open", "Climb" }, graph.Actions());
            graph.Navigate("Climb");
            Assert.Equal(new[] { "Open", "Walk" }, File.ReadAllLines(logs + "run0.txt").Skip(1));
            Assert.Equal(new[] { "Climb" }, File.ReadAllLines(logs + "run1.txt").Skip(1));
        }

        [Fact]
        public void WritePlotAppendsToTheLastLoggersPlotFile()
        {
            new Logger("run.log", "7");
            new Logger("run.log", "7");
            Logger.WritePlot("a");
            Logger.WritePlot("b");
            // Each Logger picks the next free plot file, and WritePlot writes only to the most
            // recent one's file.
            Assert.Empty(File.ReadAllLines(logs + "run-plot0.txt"));
            Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(logs + "run-plot1.txt"));
        }

        [Fact]
        public void OptimalStreamReadsAStatesRowsAndCachesTheirPositions()
        {
            var stream = new OptimalActionStream("plot.csv", "plot.positions");
            Assert.Equal(new[] { "0,1,1", "0,2,3" }, stream.Get(0));
            Assert.Equal(new[] { "3,4,4" }, stream.Get(3));
            // State 2 has no rows, and its cached offset equals state 3's.
            Assert.Empty(stream.Get(2));
            Assert.Equal(new[] { "0", "11", "17", "17" }, File.ReadAllLines("plot.positions"));
            File.WriteAllLines("plot.positions", new[] { "0", "0" });
            // An existing positions file is used as is, not rebuilt, so these bogus offsets give
            // state 1 no rows.
            Assert.Empty(new OptimalActionStream("plot.csv", "plot.positions").Get(1));
            // A state whose rows pass the scan's buffer, and a last row with no line feed.
            File.WriteAllText("long.csv", string.Concat(Enumerable.Repeat("0,1,1\n", 400)) + "1,2,2");
            // Four hundred state-0 rows run past the scan's buffer before state 1's row, which
            // lacks a line feed.
            Assert.Equal(new[] { "1,2,2" }, new OptimalActionStream("long.csv", "long.positions").Get(1));
        }

        [Fact]
        public void NewStreamReadsJustAStatesBlock()
        {
            File.WriteAllText("block.csv", "0,1,1\n0,2,2\r\n1,3,3\r\n2,4,3\n2,5,4\r\n");
            var stream = new NewActionStream("block.csv", "block.positions");
            // Lines are split on line feeds only, so a carriage return stays on the row.
            Assert.Equal(new[] { "0,1,1", "0,2,2\r" }, stream.Get(0));
            Assert.Equal(new[] { "1,3,3\r" }, stream.Get(1));
            Assert.Equal(new[] { "2,4,3", "2,5,4\r" }, stream.Get(2));
            File.WriteAllText("long.csv", string.Concat(Enumerable.Repeat("0,1,1\n", 400)) + "0,1,1\r\n1,2,2");
            Assert.Equal(new[] { "1,2,2" }, new NewActionStream("long.csv", "long.positions").Get(1));
        }

        [Fact]
        public void JsonArraysAreSelectedAndEnumerated()
        {
            var json = JSONNode.Parse("[{\"id\": 1}, 2]");
            Assert.Equal("1", json.Select(z => z).First()["id"].Value);
            // The non-object element comes back as null.
            Assert.Null(json.Select(z => z).Last());
            Assert.Throws<InvalidCastException>(() => json.Select<string, JSONObject>(z => z["id"].Value).ToList());
            Assert.Equal(new[] { "a", "3", "true" }, JSONNode.Parse("[\"a\", 3, true]").AsArray.AsEnumerable());
        }

        [Fact]
        public void DefinitionProblemsAreReported()
        {
            File.WriteAllText("plot.csv", "0,x,1\n");
            Assert.Equal("There is a non-integer value in the plotgraph", Assert.Throws<Exception>(() => Open()).Message);
            File.WriteAllText("plot.csv", "0,9,1\n");
            // Open succeeds here; the missing label only fails when Actions looks up its name in
            // the map.
            var error = Assert.Throws<PlotGraphException>(() => Open().Actions());
            Assert.StartsWith("@Plotgraph definition problem: ", error.Message);
            Assert.Contains("9", error.Message);
        }
    }
}
