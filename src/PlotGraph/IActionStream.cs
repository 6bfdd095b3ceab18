/*
 * Contract for fetching the raw comma-separated rows stored for one state.
 */
using System.Linq;

namespace PlotGraph
{
    interface IActionStream
    {
        string[] Get(int from);
    }
}
