/*
 * Shares two process-wide libraries whose fields are writable, so callers may replace either.
 */
using FileSquirrel.Logic.XSD;

namespace FileSquirrel.Logic
{
    public static class Reader
    {
        public static LibraryDataSet GlobalLibrary = new LibraryDataSet();
        public static LibraryDataSet GlobalRequestLibrary = new LibraryDataSet();
    }
}
