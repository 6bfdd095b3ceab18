using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PlotGraph
{
    /// <summary>
    /// Reads a state's rows from the byte offset where they start; the offsets, indexed by state
    /// id, are cached one a line in the positions file so the next stream on the plot graph reuses
    /// them.
    /// </summary>
    public abstract class ActionStream : IActionStream
    {
        protected string plotgraphPath;
        protected List<long> positions = new List<long>();

        public ActionStream(string plotgraphPath, string positionPath)
        {
            this.plotgraphPath = plotgraphPath;
            if (File.Exists(positionPath))
            {
                positions = File.ReadAllLines(positionPath).Select(long.Parse).ToList();
                return;
            }
            PopulatePositions(plotgraphPath);
            File.WriteAllLines(positionPath, positions.Select(z => z.ToString()));
        }

        /// <summary>
        /// Asks for the offset of each state in turn, starting from -1, until the end of the file
        /// answers -1.
        /// </summary>
        protected virtual void PopulatePositions(string plotgraphPath)
        {
            long position = -1;
            for (int counter = 0; (position = GetNextFilePosition(counter, position, plotgraphPath)) != -1; counter++)
                positions.Add(position);
        }

        protected abstract long GetNextFilePosition(int current, long lastFilePosition, string plotgraphPath);

        public abstract string[] Get(int from);

        /// <summary>
        /// A state past the last one in the table is an ending: it has no rows.
        /// </summary>
        string[] IActionStream.Get(int from)
        {
            return from < positions.Count ? Get(from) : new string[0];
        }
    }
}
