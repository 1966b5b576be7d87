/*
 * Holds the category list as a typed DataSet whose three string columns are filled by ReadXml and
 * read through CategoryRow's getters.
 */
using System.Data;

namespace FileSquirrel.Logic.XSD
{
    // The user's categories, read with ReadXml.
    public class UserSettings : DataSet
    {
        public readonly CategoryDataTable Category = new CategoryDataTable();

        public UserSettings() : base("UserSettings")
        {
            Tables.Add(Category);
        }

        public class CategoryDataTable : TypedTableBase<CategoryRow>
        {
            public CategoryDataTable()
            {
                TableName = "Category";
                Columns.Add("Name");
                Columns.Add("Path");
                Columns.Add("Extensions");
            }

            /// <summary>
            /// Makes every row this table creates a CategoryRow, so enumerating the table yields
            /// typed rows.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CategoryRow(builder); }
        }

        public class CategoryRow : DataRow
        {
            internal CategoryRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// These getters throw InvalidCastException when the cell is DBNull, for example a
            /// category read with no Extensions value.
            /// </summary>
            public string Name { get { return (string)this["Name"]; } }
            public string Path { get { return (string)this["Path"]; } }
            public string Extensions { get { return (string)this["Extensions"]; } }
        }
    }
}
