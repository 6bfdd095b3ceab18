using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;

namespace PlotGraph
{
    /// <summary>
    /// Turns action labels into readable names; the map file is a JSON array of
    /// {"id": label, "name": readable name} objects.
    /// </summary>
    public class ActionNameMapper
    {
        private Dictionary<int, string> names;

        public ActionNameMapper(string map)
        {
            names = JSONNode.Parse(File.ReadAllText(map))
                .Select(z => new KeyValuePair<int, string>(int.Parse(z["id"].Value), z["name"].Value))
                .ToDictionary(z => z.Key, z => z.Value);
        }

        /// <summary>
        /// A label that the map lacks is a definition problem.
        /// </summary>
        public string this[int label]
        {
            get
            {
                string name;
                if (!names.TryGetValue(label, out name))
                    throw new PlotGraphException("action " + label + " has no name in the map");
                return name;
            }
        }
    }
}
