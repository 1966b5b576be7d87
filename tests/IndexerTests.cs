/*
 * Checks Indexer against real folders. Each test builds category subfolders in a fresh temporary
 * directory, gathers into the library named Home and reads back the Home.fsl it expects there. The
 * assertions cover how names, sizes, media details and episode markers end up in Files rows. They
 * also check that rows already in Reader.GlobalLibrary are kept.
 */
using System.IO;
using System.Linq;
using FileSquirrel.Logic.XSD;
using Xunit;

namespace FileSquirrel.Logic.Tests
{
    // One class: Reader is static, so these run one at a time.
    public class IndexerTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so every test gets its own directory, which Dispose
        /// deletes again.
        /// </summary>
        readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        readonly UserSettings _settings = new UserSettings();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        string Category(string name, string extensions, int size, params string[] files)
        {
            var path = Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;
            _settings.Category.Rows.Add(name, path, extensions);
            foreach (var file in files)
            {
                // Each file is filled with size zero bytes; 1572864 is 1.5 × 1048576, and the
                // assertions expect it stored as Size 1.
                File.WriteAllBytes(Path.Combine(path, file), new byte[size]);
            }
            return path;
        }

        LibraryDataSet Index()
        {
            new Indexer("Home", _dir).GatherFiles(_settings.Category);
            var library = new LibraryDataSet();
            library.ReadXml(Path.Combine(_dir, "Home.fsl"));
            return library;
        }

        [Fact]
        public void GatherFilesIndexesEachCategoryByItsRules()
        {
            // clip.avi must sit in the test's working directory, and its resolution and duration
            // are the values asserted below.
            File.Copy("clip.avi", Path.Combine(Category("Movies", "avi", 0), "clip.avi"));
            var series = Category("Series", "mkv", 0, "The.Big.Show.S01E02.720p.mkv", "S03E10.mkv", "pilot.mkv");
            Category("music", "mp3", 1572864, "O'Brien.mp3");
            Category("Books", "pdf", 0, "book.pdf");

            // Rows are keyed by Name, which is expected without its extension; a duplicate name
            // would throw here.
            var files = Index()._Files.ToDictionary(f => f.Name);

            Assert.Equal("32x24", files["clip"].Resolution);
            Assert.InRange(files["clip"].Duration.TotalSeconds, 1.5, 3.5);
            var episode = files["The.Big.Show.S01E02.720p"];
            Assert.Equal(new object[] { "The Big Show", 1, 2 }, new object[] { episode.Show, episode.Season, episode.EpisodeNr });
            // A name that is only the marker leaves an empty show, and the expected Show is then
            // the category's folder path.
            Assert.Equal(series, files["S03E10"].Show);
            Assert.Equal("Unknown", files["pilot"].Category);
            Assert.Equal(1, files["O'Brien"].Size);
            Assert.False(files.ContainsKey("book"));
        }

        [Fact]
        public void GatherFilesReusesTheRowsOfTheLibraryReadBack()
        {
            var music = Category("Music", "mp3", 1572864, "O'Brien.mp3");
            // Replacing the static library leaves it set for later tests in the same process.
            Reader.GlobalLibrary = Index();
            File.WriteAllBytes(Path.Combine(music, "O'Brien.mp3"), new byte[3145728]);
            File.WriteAllText(Path.Combine(music, "new.mp3"), "");

            var files = Index()._Files;

            // The file now has 3145728 bytes, yet the Size stays 1, so the first pass's row is
            // expected to be reused unchanged.
            Assert.Equal(1, files.Single(f => f.Name == "O'Brien").Size);
            Assert.Contains(files, f => f.Name == "new");
        }

        [Fact]
        public void SaveRequestWritesTheRequestLibrary()
        {
            Reader.GlobalRequestLibrary.Library.AddLibraryRow("other");

            new Indexer("Home", _dir) { RequestFilesName = "Wanted" }.SaveRequest();

            var saved = new LibraryDataSet();
            saved.ReadXml(Path.Combine(_dir, "Wanted.fsr"));
            Assert.Equal("other", saved.Library.Rows[0]["MachineName"]);
        }

        // The dotted name, the marker alone and no marker are read through Indexer above.
        [Fact]
        public void FileNameHelperReadsLowerCaseUnderscoresAndDashes()
        {
            var helper = new FileNameHelper("the_big_show - s10e05");
            Assert.Equal(new object[] { "the big show", 10, 5 }, new object[] { helper.Show, helper.Season, helper.Episode });
        }
    }
}
