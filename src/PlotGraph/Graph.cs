/*
 * Tracks a walk through a plot graph of integer states, starting at state 0. The constructor opens
 * a log whose first line is the current date and time, builds the label-to-name mapper, and reads
 * edges through an OptimalActionStream. Actions lists the mapped names of the current state's
 * edges. Navigate follows the edge whose name matches, replaces the current node and appends that
 * name to the log. A node's edges are loaded from the stream when that node is entered, in the
 * constructor, Navigate or Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PlotGraph
{
    public class Graph
    {
        const char delimiter = ',';

        private Logger log;
        private ActionNameMapper mapper;
        private IActionStream stream;
        private Node current;
        public Graph(string plotgraph, string map, string positions, string log, string id)
        {
            this.log = new Logger(log, id);
            this.log.Write(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString());
            this.mapper = new ActionNameMapper(map);
            this.stream = new OptimalActionStream(plotgraph, positions);
            current = new Node(0, GetEdgesFor(0));
        }

        private class Node
        {
            public int name { get; set; }
            public List<PlotGraphEdge> edges { get; set;}
            public Node(int name, List<PlotGraphEdge> edges)
            {
                this.name = name;
                this.edges = edges;
            }
            public bool hasEdges
            {
                get
                { 
                    // True when any edge starts at this node; edges built by GetEdgesFor always
                    // carry the node's state as their start, so this is true exactly when the list
                    // is not empty.
                    return edges.FirstOrDefault(z => z.from == name) != null;
                }
            }
        }

        public List<string> Actions()
        {
            return current.edges.Select(z => mapper[z.label]).ToList();
        }

        public int? Navigate(string name)
        {
                    // Name matching ignores case, and with several matching edges the first one
                    // wins; no match leaves both the current state and the log unchanged.
                    var newstate = current.edges.FirstOrDefault(z => z.from.Equals( current.name) && mapper[z.label].ToLower().Equals(name.ToLower()))?.to;
                    if (!newstate.HasValue)
                        return null;
                    current = new Node(newstate.Value, GetEdgesFor(newstate.Value));

                    // The log gets the name as the caller typed it, written only after the move
                    // succeeded.
                    log.Add(name);
                    return newstate.Value;
        }

        private List<PlotGraphEdge> GetEdgesFor(int state)
        {
            try
            {
                // Each row is split on commas: field 1 becomes the label, field 2 the target, and
                // the requested state the start, so row "3, 7, 12" gives label 7 from 3 to 12.
                // Trim removes spaces and a trailing carriage return.
                return stream.Get(state).Select(z => new PlotGraphEdge(int.Parse(z.Split(delimiter)[1].Trim()), state, int.Parse(z.Split(delimiter)[2].Trim()))).ToList();
            }
            catch (FormatException)
            {
                // Only parse failures are rewrapped; a row with fewer than three fields raises
                // IndexOutOfRangeException instead.
                throw new Exception("There is a non-integer value in the plotgraph"); 
            }
        }

        public void Reset(string log, string id)
        {
            // Starts a new log file and returns to state 0, keeping the same mapper and stream.
            this.log = new Logger(log, id);
            this.log.Write(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString());
            current = new Node(0, GetEdgesFor(0));
        }

        public int Current()
        {
            return current.name;
        }
    }
}
