/*
 * Writes line-based text logs under "Experience Manager Logs/<id>", picking the first free
 * numbered file so files from earlier runs are kept. Each instance owns one log file. A companion
 * "-plot" file with the same number is created too, but its path is static, so the most recently
 * constructed Logger decides where WritePlot writes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PlotGraph
{
    public class Logger
    {
        const string folder = "Experience Manager Logs";
        string path;
        static string plotpath;
        /// <summary>
        /// Joins parts with "/" by building a format such as "{0}/{1}/" and dropping the last
        /// slash: ("a", "b") gives "a/b".
        /// </summary>
        string Path(params string[] strings)
        {
            string path = "";
            for (int i = 0; i < strings.Length; i++)
            {
                path += "{" + i + "}/";
            }
            var mypath = string.Format(path, strings);
            return mypath.Substring(0,mypath.Length-1);
        }
        public Logger(string path, string id)
        {
            var dir = Path(folder, id);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            path = Path(dir,path);
            string log = path;
            // The extension is cut at the last dot; a dot found only at index 0 is kept.
            if (path.IndexOf('.') > 0)
                log = path.Substring(0, path.LastIndexOf('.'));
           path = FilePath(log);
           plotpath = FilePath(log+"-plot");
            // Picks the first number n with no existing log file: if log0.txt and log1.txt exist,
            // the files become log2.txt and log-plot2.txt. Only the main log's existence is
            // checked.
            for (int i = 1; File.Exists(FilePath(log, i-1)); ++i)
            {
                path = FilePath(log,i);
                plotpath = FilePath(log + "-plot", i);

            }
            // Both files are created empty, replacing any file already at those paths.
            File.Create(path).Close();
            File.Create(plotpath).Close();
            this.path = path;
        }

        public static void WritePlot(string msg)
        {
            File.AppendAllLines(plotpath, new List<string> { msg });
        }
        private string FilePath(string filename, int number = 0)
        {
            return string.Format("{0}{1}.txt", filename, number);
        }

        public void Add(string text)
        {
            File.AppendAllLines(path, new List<string> { text });
        }

        public void Add(List<string> text)
        {
            File.AppendAllLines(path, text);
        }
         
        public void Write(string text)
        {
            // Replaces the whole file with one line, unlike Add, which appends.
            File.WriteAllLines(path, new List<string> { text });
        }
        
    }
}
