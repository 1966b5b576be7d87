// Stand-in for CodeProject's FastDirectoryEnumerator (over Windows' file API): the members Indexer
// calls, over System.IO.
using System;
using System.IO;
using System.Linq;

namespace CodeProject
{
    public class FileData
    {
        public string Name;
        public string Path;
        public long Size;
        public DateTime LastWriteTime;
    }

    public static class FastDirectoryEnumerator
    {
        // Like Windows: the pattern matched case-insensitively, hidden files too.
        public static FileData[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            var options = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive, AttributesToSkip = 0, RecurseSubdirectories = searchOption == SearchOption.AllDirectories };
            return new DirectoryInfo(path).EnumerateFiles(searchPattern, options)
                .Select(f => new FileData { Name = f.Name, Path = f.FullName, Size = f.Length, LastWriteTime = f.LastWriteTime })
                .ToArray();
        }
    }
}
