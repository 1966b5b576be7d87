/*
 * Defines a typed DataSet for a file library: a Library table of machine names and a Files table
 * of per-file metadata, joined by a relation on MachineName. The NewRowFromBuilder overrides make
 * every row these tables create a LibraryRow or FilesRow. The casts in AddLibraryRow and
 * NewFilesRow, and the typed enumeration of Files, depend on that. FilesRow properties read and
 * write cells by column name, so they must match the names declared in FilesDataTable.
 */
using System;
using System.Data;

namespace FileSquirrel.Logic.XSD
{
    public class LibraryDataSet : DataSet
    {
        public readonly LibraryDataTable Library = new LibraryDataTable();
        public readonly FilesDataTable _Files = new FilesDataTable();

        public LibraryDataSet() : base("LibraryDataSet")
        {
            Tables.Add(Library);
            Tables.Add(_Files);
            // Adding the relation this way also creates constraints. Library.MachineName must be
            // unique, and while constraints are enforced, a Files row whose non-null MachineName
            // is missing from Library is rejected.
            Relations.Add(Library.Columns["MachineName"], _Files.Columns["MachineName"]);
        }

        public class LibraryDataTable : DataTable
        {
            public LibraryDataTable()
            {
                TableName = "Library";
                Columns.Add("MachineName");
            }

            public LibraryRow AddLibraryRow(string MachineName)
            {
                // Rows.Add builds the row from the value through NewRowFromBuilder, so the cast
                // holds; it throws if the machine name already exists.
                return (LibraryRow)Rows.Add(MachineName);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LibraryRow(builder); }
        }

        public class LibraryRow : DataRow
        {
            internal LibraryRow(DataRowBuilder builder) : base(builder) { }
        }

        public class FilesDataTable : TypedTableBase<FilesRow>
        {
            public FilesDataTable()
            {
                TableName = "Files";
                foreach (var column in "MachineName Category Name Extension Path Resolution Show".Split(' '))
                {
                    Columns.Add(column);
                }
                foreach (var column in "Size Season EpisodeNr".Split(' '))
                {
                    Columns.Add(column, typeof(int));
                }
                Columns.Add("DateModified", typeof(DateTime));
                Columns.Add("Duration", typeof(TimeSpan));
            }

            public FilesRow NewFilesRow() { return (FilesRow)NewRow(); }
            public void AddFilesRow(FilesRow row) { Rows.Add(row); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FilesRow(builder); }
        }

        public class FilesRow : DataRow
        {
            internal FilesRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Setting the parent copies its MachineName into this row through the single relation
            /// between the two tables.
            /// </summary>
            public LibraryRow LibraryRow { set { SetParentRow(value); } }
            /// <summary>
            /// Getters cast the raw cell, so reading a column that holds DBNull throws
            /// InvalidCastException. The properties with only a setter are write-only.
            /// </summary>
            public string Category { get { return (string)this["Category"]; } set { this["Category"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public string Extension { set { this["Extension"] = value; } }
            public string Path { set { this["Path"] = value; } }
            public string Resolution { get { return (string)this["Resolution"]; } set { this["Resolution"] = value; } }
            public string Show { get { return (string)this["Show"]; } set { this["Show"] = value; } }
            public int Size { get { return (int)this["Size"]; } set { this["Size"] = value; } }
            public DateTime DateModified { set { this["DateModified"] = value; } }
            public TimeSpan Duration { get { return (TimeSpan)this["Duration"]; } set { this["Duration"] = value; } }
            public int Season { get { return (int)this["Season"]; } set { this["Season"] = value; } }
            public int EpisodeNr { get { return (int)this["EpisodeNr"]; } set { this["EpisodeNr"] = value; } }
        }
    }
}
