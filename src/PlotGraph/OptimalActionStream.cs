/*
 * Reads a plot-graph CSV whose rows are separated by line feeds and expected to be ordered by the
 * state number in their first field. GetNextFilePosition skips ahead to where the rows for a given
 * state begin. Get starts at the offset kept in positions for a state and collects that state's
 * consecutive rows. A state with no rows yields an empty array, because the first row read then
 * carries another id and ends the scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PlotGraph
{
    public class OptimalActionStream: ActionStream
    {
        public OptimalActionStream(string plotgraphPath, string positionPath) : base(plotgraphPath, positionPath)
        {
        }

        protected override long GetNextFilePosition(int current, long lastFilePosition, string plotgraphPath)
        {

            // An input of -1 maps to offset 0, while -1 is also the end-of-file result.
            if (lastFilePosition == -1)
                return 0;
            byte comma = Convert.ToByte(',');

            using (FileStream fs = File.OpenRead(plotgraphPath))
            {
                // The scan can pass more bytes than the buffer holds, so it is used as a ring.
                byte[] buffer = new byte[2048];
                fs.Position = lastFilePosition;

                int i = 0;
                while (true)
                {
                    int data = fs.ReadByte();
                    if (data == -1)
                        return -1; // EOF

                    buffer[i % buffer.Length] = (byte)data;
                    // Each line feed starts a candidate row whose id is read up to the next comma;
                    // the file's first row has no line feed before it and is never checked here.
                    if (buffer[i % buffer.Length] == 10)
                    {
                        // The returned offset points at the line feed itself, which Get then skips
                        // as an empty row.
                        var position = lastFilePosition + i;
                        List<byte> result = new List<byte>();
                        // read till ','
                        do
                        {
                            i++;
                            data = fs.ReadByte();
                            if (data == -1)
                                return -1; // EOF  
                            result.Add((byte)data);
                        }
                        while (result.Last() != comma && !result.Last().Equals(-1));
                        // The trailing comma is dropped from the id text, and non-numeric text
                        // makes long.Parse throw FormatException.
                        var idText = Encoding.ASCII.GetString(result.ToArray(), 0, result.Count-1);
                        // Rows with a smaller id are passed over, and the first id equal to or
                        // above current ends the scan. With current 3 and rows 2, 2, 3, the offset
                        // of the line feed before the first 3 is returned.
                        if (long.Parse(idText) < current)
                        {
                            i++;
                            continue;
                        }

                        return position;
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
                    if (buffer[i] == 10)
                    {
                        if (i > 0)
                        {
                            var row = Encoding.ASCII.GetString(buffer, 0, i);
                            var state = row.Substring(0, row.IndexOf(','));
                            // Matching compares exact text, so "03" does not match state 3; the
                            // first row with another id ends the block, and a row without a comma
                            // makes Substring throw.
                            if (state.Equals(from.ToString()))
                                result.Add(row);
                            else
                                break;
                        }
                        // Set to -1 so the increment below starts the next row at index 0.
                        i = -1;
                    }
                    i++;
                }

            }
            return result.ToArray();
        }
    }
}
