/*
 * Builds a library index of the files in user-defined categories and saves it as XML. GatherFiles
 * walks each category's folder in parallel, once per listed extension, and sends the matches to a
 * handler chosen by category name. Each handler builds a row for every file, reusing the row from
 * the previous global library when the same path was already indexed. All handlers share one
 * dataset, and its lock guards every row. When indexing ends, the dataset is written to disk and
 * replaces the global library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FileSquirrel.Logic.XSD;
using System.Threading.Tasks;
using MediaInfoLib;
using CodeProject;

namespace FileSquirrel.Logic
{
    public class Indexer
    {
        FileInfo _outputPath;
        LibraryDataSet.LibraryRow _library;
        LibraryDataSet.FilesDataTable _oldLibraryFiles;

        public string RequestFilesName { get; set; }

        LibraryDataSet _dsFiles = new LibraryDataSet();
        public Indexer(string LibName, string LibDir)
        {
            // The library file is LibName.fsl inside LibDir, and request files go into that same
            // folder.
            _outputPath = new FileInfo(Path.Combine(LibDir, String.Format("{0}.{1}",LibName, "fsl")));

        }

        public void GatherFiles(XSD.UserSettings.CategoryDataTable categories)
        {
            // The previous global library is captured before the dataset is replaced, so paths
            // indexed last time can be reused.
            _oldLibraryFiles = Reader.GlobalLibrary._Files;
            _dsFiles = new LibraryDataSet();
            // Every new row is linked to this single library row, which is named after the current
            // machine.
            _library = _dsFiles.Library.AddLibraryRow(Environment.MachineName);

            Parallel.ForEach(categories, (cat) =>
                            {
                                var d = new DirectoryInfo(cat.Path);
                                if (d.Exists)
                                {
                                    // Extensions are separated by semicolons, and each one becomes
                                    // its own recursive search such as "*.mkv".
                                    var exts = cat.Extensions.Split(';');

                                    foreach (var ext in exts)
                                    {
                                        var files = FastDirectoryEnumerator.GetFiles(d.FullName, String.Format("*.{0}", ext), SearchOption.AllDirectories);
                                        ProcessFiles(files, cat.Name);
                                    }
                                }
                            });
            // This runs only after every category has finished, because Parallel.ForEach blocks
            // until then.
            WriteLibary();
        }

        private void WriteLibary()
        {
            if (!_outputPath.Directory.Exists)
            {
                _outputPath.Directory.Create();
            }
            _dsFiles.WriteXml(_outputPath.FullName);
            // Publishing the dataset here makes it the baseline for the next GatherFiles run.
            Reader.GlobalLibrary = _dsFiles;
        }

        public void SaveRequest()
        {
            if (!_outputPath.Directory.Exists)
            {
                _outputPath.Directory.Create();
            }

            // RequestFilesName must be set first, or the file is saved as just ".fsr".
            Reader.GlobalRequestLibrary.WriteXml(Path.Combine(_outputPath.Directory.FullName, RequestFilesName + ".fsr"));
        }

        private void ProcessFiles(FileData[] fis, string Category)
        {
            // Matching ignores case. Files in "DATAFILES" or "BOOKS" are dropped and never
            // indexed.
            switch (Category.ToUpper())
            {
                case "DATAFILES":
                case "BOOKS":
                    break;
                case "SERIES":
                case "MOVIES":
                    ProcessVideo(fis, Category);
                    break;
                default:
                    ProcessDefault(fis, Category);
                    break;
            }
        }

        private void ProcessVideo(IEnumerable<FileData> fis, string Category)
        {
            Parallel.ForEach(fis, (FI) =>
            {
                // The lock covers the whole file, including media probing, so only one file is
                // processed at a time.
                lock (_dsFiles)
                {
                    var file = _dsFiles._Files.NewFilesRow();
                    if (!IndexerDelta(FI, ref file))
                    {
                        GenericFileLib(FI, ref file, Category);
                        var MI = new MediaInfo();
                        MI.Open(FI.Path);
                        // For example, a video stream 1920 wide and 1080 high gives "1920x1080".
                        file.Resolution = String.Format("{0}x{1}", MI.Get(StreamKind.Video, 0, "Width"), MI.Get(StreamKind.Video, 0, "Height"));
                        var dur = 0.0;
                        // Duration is read as milliseconds; if it does not parse, it stays unset.
                        if (double.TryParse(MI.Get(StreamKind.Video, 0, "Duration"), out dur))
                        {
                            file.Duration = TimeSpan.FromMilliseconds(dur);
                        }
                        MI.Close();

                        if (Category.ToUpper() == "SERIES")
                        {
                            try
                            {
                                var helper = new FileNameHelper(Path.GetFileNameWithoutExtension(FI.Path));
                                // If no show name is found in the file name, the full path of the
                                // containing folder is used instead.
                                file.Show = String.IsNullOrEmpty(helper.Show) ? new FileInfo(FI.Path).DirectoryName : helper.Show;
                                file.Season = helper.Season;
                                file.EpisodeNr = helper.Episode;
                            }
                            catch (Exception)
                            {
                                // When parsing the name fails, the row is still added, but under
                                // the category "Unknown".
                                file.Category = "Unknown";
                            }
                        }

                        _dsFiles._Files.AddFilesRow(file);
                    }
                    else
                    {
                        // The matched old row comes from another table, so it is copied in rather
                        // than added.
                        _dsFiles._Files.ImportRow(file);
                    }
                }
            });
        }

        private bool IndexerDelta(FileData indFile, ref LibraryDataSet.FilesRow libFile)
        {
            // Single quotes are doubled to escape them in the filter, so O'Brien becomes
            // 'O''Brien'. Only the first match is used.
            var rows = _oldLibraryFiles.Select(String.Format("Path = '{0}'", indFile.Path.Replace("'","''")));
            if (rows.Length > 0)
            {
                libFile = (LibraryDataSet.FilesRow)rows[0];
            }
            return rows.Length > 0;
        }

        private void ProcessDefault(FileData[] fis, string Category)
        {
            foreach (var FI in fis)
            {
                lock (_dsFiles)
                {
                    var file = _dsFiles._Files.NewFilesRow();

                    if (!IndexerDelta(FI, ref file))
                    {
                        GenericFileLib(FI, ref file, Category);
                        _dsFiles._Files.AddFilesRow(file);
                    }
                    else
                    {
                        _dsFiles._Files.ImportRow(file);
                    }
                }
            }
        }

        private void GenericFileLib(FileData FI, ref LibraryDataSet.FilesRow libfile, string Category)
        {

            libfile.LibraryRow = _library;
            libfile.Category = Category;
            libfile.DateModified = FI.LastWriteTime;
            libfile.Extension = Path.GetExtension(FI.Name);
            libfile.Name = Path.GetFileNameWithoutExtension(FI.Path);
            libfile.Path = FI.Path;
            // The size is divided by 1024 twice, so 5,242,880 bytes is stored as 5.
            libfile.Size = Convert.ToInt32((FI.Size/1024)/1024);
        }
    }

}
