using BoardAdapters.sforce;

namespace BoardSharedStructures.Salesforce.Model
{
    /// <summary>
    /// A field of a Salesforce object
    /// </summary>
    public class FieldModel : BoardConnectorField
    {
        /// <summary>
        /// Creates the field of a field of describeSObjects
        /// </summary>
        /// <param name="field">Field described</param>
        public FieldModel(Field field)
        {
            FieldName = field.name;
        }
    }
}
