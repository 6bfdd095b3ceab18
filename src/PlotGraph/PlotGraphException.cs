/*
 * Exception whose message prefixes the given text with a fixed plot-graph marker.
 */
using System;

namespace PlotGraph
{
    public class PlotGraphException: Exception
    {
        public PlotGraphException(string msg) : base("@Plotgraph definition problem: "+msg)
        {
        }
    }
}
