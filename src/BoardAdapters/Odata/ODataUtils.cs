using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BoardAdapters.Odata
{
    /// <summary>
    /// Turns the entries of an OData query into the columns and rows of a table
    /// </summary>
    public static class ODataUtils
    {
        /// <summary>
        /// The entity set named by the query (Products?$top=1 and Categories(1)/Products give Products)
        /// </summary>
        /// <param name="query">Query sent to the service</param>
        /// <returns>Name of the entity set</returns>
        public static string GetTableName(string query)
        {
            var path = query.Split('?')[0].TrimEnd('/');
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var parenthesis = name.IndexOf('(');
            return parenthesis >= 0 ? name.Substring(0, parenthesis) : name;
        }

        /// <summary>
        /// Adds a column for each plain property of the entries, and one for each inner property of an
        /// expanded entity, complex value or expanded collection, named Outer/Inner, two levels deep
        /// </summary>
        /// <param name="entries">Entries of the query</param>
        /// <param name="dt">Table receiving the columns</param>
        /// <param name="listColumns">Receives the column names</param>
        public static void CreateColumns(IEnumerable<IDictionary<string, object>> entries, ref DataTable dt, ref ArrayList listColumns)
        {
            var table = dt;
            var names = listColumns;
            foreach (var entry in entries)
            {
                foreach (var property in entry)
                {
                    if (property.Value is IDictionary<string, object>)
                        AddInnerColumns(property.Key, (IDictionary<string, object>)property.Value, table, names);
                    else if (property.Value is List<IDictionary<string, object>>)
                        ((List<IDictionary<string, object>>)property.Value).ForEach(item => AddInnerColumns(property.Key, item, table, names));
                    else
                        AddColumn(property.Key, null, null, table, names);
                }
            }

            // A property left empty in one entry and expanded in another keeps only its inner columns
            var columns = table.Columns.Cast<DataColumn>().ToList();
            foreach (var column in columns.Where(c => columns.Any(n => c.ColumnName.Equals(n.ExtendedProperties["OriginalName"]))))
            {
                table.Columns.Remove(column);
                names.Remove(column.ColumnName);
            }
        }

        /// <summary>
        /// Walks the path of expanded entities from index and returns the inner value, "" when absent
        /// </summary>
        /// <param name="path">Names of the expanded properties, outermost first</param>
        /// <param name="newColumn">Name of the inner property</param>
        /// <param name="entry">Entry to read</param>
        /// <param name="index">Position in the path to start from</param>
        /// <returns>The value of the inner property</returns>
        public static object GetRowValues(string[] path, string newColumn, IDictionary<string, object> entry, int index)
        {
            object value = entry;
            foreach (var name in path.Skip(index).Concat(new[] { newColumn }))
            {
                var properties = value as IDictionary<string, object>;
                if (properties == null || !properties.TryGetValue(name.Trim(), out value))
                    return "";
            }
            return value ?? "";
        }

        /// <summary>
        /// Adds the cells as one row, or with channels as one row per item of the list cells
        /// </summary>
        /// <param name="hasChannels">True when a cell holds the values of an expanded collection</param>
        /// <param name="channels">Number of items of the expanded collection</param>
        /// <param name="cells">Values of the row, a list for each channel cell</param>
        /// <param name="dt">Table receiving the rows</param>
        public static void AddRows(bool hasChannels, int channels, ArrayList cells, ref DataTable dt)
        {
            if (!hasChannels)
            {
                dt.Rows.Add(cells.ToArray());
                return;
            }
            for (int i = 0; i < channels; i++)
            {
                var index = i;
                dt.Rows.Add(cells.Cast<object>().Select(c => c is ArrayList ? (index < ((ArrayList)c).Count ? ((ArrayList)c)[index] : "") : c).ToArray());
            }
        }

        private static void AddInnerColumns(string outer, IDictionary<string, object> inner, DataTable dt, ArrayList listColumns)
        {
            foreach (var property in inner)
            {
                if (property.Value is IDictionary<string, object>)
                {
                    foreach (var key in ((IDictionary<string, object>)property.Value).Keys)
                        AddColumn(outer + "/" + property.Key + "/" + key, outer + "-" + property.Key, key, dt, listColumns);
                }
                else if (!(property.Value is IList))
                    AddColumn(outer + "/" + property.Key, outer, property.Key, dt, listColumns);
            }
        }

        private static void AddColumn(string name, string originalName, string newColumn, DataTable dt, ArrayList listColumns)
        {
            if (dt.Columns.Contains(name))
                return;
            var column = dt.Columns.Add(name);
            if (originalName != null)
            {
                column.ExtendedProperties["OriginalName"] = originalName;
                column.ExtendedProperties["NewColumn"] = newColumn;
            }
            listColumns.Add(name);
        }
    }
}
