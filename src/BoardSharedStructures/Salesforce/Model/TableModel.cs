using BoardAdapters.sforce;

namespace BoardSharedStructures.Salesforce.Model
{
    /// <summary>
    /// A Salesforce object
    /// </summary>
    public class TableModel : BoardConnectorTable
    {
        /// <summary>
        /// Creates the table of an object of describeGlobal
        /// </summary>
        /// <param name="sObject">Object described</param>
        public TableModel(DescribeGlobalSObjectResult sObject)
        {
            Name = sObject.name;
        }
    }
}
