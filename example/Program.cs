/*
 * Runs one indexing pass from the command line and needs at least three arguments: args[0] is the
 * settings XML, args[1] the library name and args[2] its folder. Any saved library is loaded
 * before gathering, and the Files rows of Reader.GlobalLibrary are printed afterwards. A fourth
 * argument merges GlobalLibrary into GlobalRequestLibrary and calls SaveRequest under that name.
 */
using System;
using System.IO;
using System.Linq;
using FileSquirrel.Logic;
using FileSquirrel.Logic.XSD;

namespace FileSquirrel.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            var settings = new UserSettings();
            settings.ReadXml(args[0]);
            // Rows of the run before are reused.
            var libraryFile = Path.Combine(args[2], args[1] + ".fsl");
            if (File.Exists(libraryFile))
            {
                Reader.GlobalLibrary.ReadXml(libraryFile);
            }

            var indexer = new Indexer(args[1], args[2]);
            indexer.GatherFiles(settings.Category);
            var columns = "Category Name Size Resolution Duration Show Season EpisodeNr".Split(' ');
            foreach (var file in Reader.GlobalLibrary._Files)
            {
                // Each cell is looked up by column name, so every entry in columns must exist in
                // the Files table; empty cells are DBNull, which prints as an empty string.
                Console.WriteLine(String.Join(" | ", columns.Select(c => file[c])));
            }

            if (args.Length > 3)
            {
                Reader.GlobalRequestLibrary.Merge(Reader.GlobalLibrary);
                indexer.RequestFilesName = args[3];
                indexer.SaveRequest();
            }
        }
    }
}
