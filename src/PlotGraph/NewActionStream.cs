/*
 * Reads a plot-graph CSV in which the rows for one state form a block, with blocks ended by "\r\n"
 * and rows inside a block by "\n". Rewrite produces that layout by copying the rows into a sibling
 * file and writing a carriage return whenever the leading id changes. GetNextFilePosition finds
 * the offset where the block after a given offset begins. Get reads one block, starting at the
 * offset stored in positions for the requested state. Rows must fit the 2048-byte buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PlotGraph
{
    public class NewActionStream : ActionStream
    {
        const bool conversionRequired = false;
        public NewActionStream(string plotgraphPath, string positionPath) : base(plotgraphPath, positionPath)
        {
        }

        string Path(string plotgraphPath)
        {
            // Derives the sibling file name, e.g. "plot.csv" becomes "plot2.csv".
            return string.Format("{0}2.csv", System.IO.Path.ChangeExtension(plotgraphPath, null));
        }

        protected override void PopulatePositions(string plotgraphPath)
        {
            var newPath = Path(plotgraphPath);
            base.PopulatePositions(plotgraphPath);
        }

        string Rewrite(string plotgraphPath)
        {
            var lines = File.ReadAllLines(plotgraphPath);
            // Starting at 0 means a first row with id 0 gets no leading carriage return, while any
            // other first id puts one at the very start of the file.
            long? id = 0;
            var finalPath = Path(plotgraphPath);
            using (StreamWriter sw = new StreamWriter(File.Open(finalPath, FileMode.Create)))
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    // Shows progress on the console as "row/total", clearing it before each row.
                    Console.Clear();
                    Console.Write(i.ToString() + "/" + lines.Length);

                    // A new id writes "\r" before the "\n" separator, so the previous row ends
                    // with "\r\n" and closes its block; the "\r\n" after the loop closes the last
                    // block.
                    if (id != GetId(lines[i]))
                    {
                        sw.Write("\r");
                        id = GetId(lines[i]);
                    }

                    if (i > 0)
                        sw.Write("\n");
                    sw.Write(lines[i]);
                }
                sw.Write("\r\n");
            }
            return finalPath;
        }
        private long? GetId(string v)
        {
            // The id is the text before the first comma; a row without a comma makes Substring
            // throw ArgumentOutOfRangeException.
            return long.Parse(v.Substring(0, v.IndexOf(',')));
        }

        protected override long GetNextFilePosition(int counter, long lastFilePosition, string plotgraphPath)
        {

            // An input of -1 maps to offset 0, while -1 is also what this method returns at end of
            // file.
            if (lastFilePosition == -1)
                return 0;
            byte rc = Convert.ToByte('\r');

            using (FileStream fs = File.OpenRead(plotgraphPath))
            {
                // A block can be longer than the buffer, so it is used as a ring.
                byte[] buffer = new byte[2048];
                fs.Position = lastFilePosition;

                int i = 0;
                while (true)
                {
                    int data = fs.ReadByte();
                    if (data == -1)
                        return -1; // EOF

                    buffer[i % buffer.Length] = (byte)data;
                    // Returns the offset just past the next "\r\n": scanning from 100 with '\r' at
                    // 104 and '\n' at 105 gives i = 5 and a result of 106.
                    if (i >= 1 && buffer[i % buffer.Length] == 10 && buffer[(i-1) % buffer.Length] == rc)
                    {
                         return lastFilePosition + i + 1;
                    }

                    i++;
                }
            }
        }

        public override string[] Get(int from)
        {
            List<string> result = new List<string>();
            using (FileStream fs = File.OpenRead(plotgraphPath))
            {
                byte[] buffer = new byte[2048];
                fs.Position = positions[from];
                byte lastSymbol = 0;
                int i = 0;
                 while (true)
                    {
                        int data = fs.ReadByte();
                        if (data == -1)
                        {
                            if (i == 0)
                                break; // EOF
                            data = 10; // the end of the file closes a last row that has no line feed
                        }

                        buffer[i] = (byte)data;
                        // Line feeds split rows, and empty lines are skipped; the row that ends
                        // with "\r\n" closes the block and is kept.
                        if (buffer[i] == 10)
                        {
                            // A kept row excludes the line feed but keeps any carriage return
                            // before it.
                            if (i > 0)
                                result.Add(Encoding.ASCII.GetString(buffer, 0, i));
                            // A carriage return just before this line feed marks the block's last
                            // row, so reading stops after adding it.
                            if (lastSymbol == 13)
                                break;
                            lastSymbol = 10;
                            // Set to -1 so the increment below starts the next row at index 0.
                            i = -1;
                        }
                        else
                            lastSymbol = buffer[i];
                        i++;
                    }
            }
            return result.ToArray();
        }
    }
}
