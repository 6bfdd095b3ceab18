using System;
using PlotGraph;

namespace Walk
{
    /// <summary>
    /// Walks a plot graph: arguments are the plot graph, the map, the positions file, the log name
    /// and the id; each line of standard input names the action to take.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            var graph = new Graph(args[0], args[1], args[2], args[3], args[4]);
            Print(graph);
            string name;
            while ((name = Console.ReadLine()) != null)
            {
                if (graph.Navigate(name) == null)
                    Console.WriteLine("No action open here is called \"" + name + "\".");
                else
                    Print(graph);
            }
        }

        static void Print(Graph graph)
        {
            var actions = graph.Actions();
            Console.WriteLine("State " + graph.Current() + ": " + (actions.Count == 0 ? "the end" : string.Join(" | ", actions)));
        }
    }
}
