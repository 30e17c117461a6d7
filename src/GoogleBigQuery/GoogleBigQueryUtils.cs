using System.Text.RegularExpressions;

namespace BoardAdapters.GoogleBigQuery
{
    /// <summary>
    /// Puts BoardConnector statements into the form BigQuery runs
    /// </summary>
    public static class GoogleBigQueryUtils
    {
        private static readonly Regex BareTable = new Regex(@"\b(FROM|JOIN)(\s+)([A-Za-z_]\w*)\b(?![.:\w])", RegexOptions.IgnoreCase);

        /// <summary>
        /// Qualifies each bare table name after FROM or JOIN as [projectId:datasetId.table]; qualified names stay
        /// </summary>
        /// <param name="statement">Statement to qualify</param>
        /// <param name="projectId">Project of the dataset</param>
        /// <param name="datasetId">Dataset of the tables</param>
        /// <returns>The qualified statement</returns>
        public static string GetBigQueryStatement(string statement, string projectId, string datasetId)
        {
            return BareTable.Replace(statement, m => m.Groups[1].Value + m.Groups[2].Value + "[" + projectId + ":" + datasetId + "." + m.Groups[3].Value + "]");
        }
    }
}
