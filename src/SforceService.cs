namespace BoardAdapters.sforce
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class RecordTypeCompactLayoutMapping
    {
        private bool availableField;
        private string compactLayoutIdField;
        private string compactLayoutNameField;
        private string recordTypeIdField;
        private string recordTypeNameField;

        public bool available
        {
            get
            {
                return this.availableField;
            }
            set
            {
                this.availableField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string compactLayoutId
        {
            get
            {
                return this.compactLayoutIdField;
            }
            set
            {
                this.compactLayoutIdField = value;
            }
        }

        public string compactLayoutName
        {
            get
            {
                return this.compactLayoutNameField;
            }
            set
            {
                this.compactLayoutNameField = value;
            }
        }

        public string recordTypeId
        {
            get
            {
                return this.recordTypeIdField;
            }
            set
            {
                this.recordTypeIdField = value;
            }
        }

        public string recordTypeName
        {
            get
            {
                return this.recordTypeNameField;
            }
            set
            {
                this.recordTypeNameField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DesignerCategory("code")]
    public class DescribeCompactLayout
    {
        private DescribeLayoutButton[] actionsField;
        private DescribeLayoutItem[] fieldItemsField;
        private string idField;
        private DescribeLayoutItem[] imageItemsField;
        private string labelField;
        private string nameField;
        private string objectTypeField;

        [XmlElement("actions")]
        public DescribeLayoutButton[] actions
        {
            get
            {
                return this.actionsField;
            }
            set
            {
                this.actionsField = value;
            }
        }

        [XmlElement("fieldItems")]
        public DescribeLayoutItem[] fieldItems
        {
            get
            {
                return this.fieldItemsField;
            }
            set
            {
                this.fieldItemsField = value;
            }
        }

        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [XmlElement("imageItems")]
        public DescribeLayoutItem[] imageItems
        {
            get
            {
                return this.imageItemsField;
            }
            set
            {
                this.imageItemsField = value;
            }
        }

        public string label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string objectType
        {
            get
            {
                return this.objectTypeField;
            }
            set
            {
                this.objectTypeField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [DesignerCategory("code")]
    public class DescribeCompactLayoutsResult
    {
        private DescribeCompactLayout[] compactLayoutsField;
        private string defaultCompactLayoutIdField;
        private RecordTypeCompactLayoutMapping[] recordTypeCompactLayoutMappingsField;

        [XmlElement("compactLayouts")]
        public DescribeCompactLayout[] compactLayouts
        {
            get
            {
                return this.compactLayoutsField;
            }
            set
            {
                this.compactLayoutsField = value;
            }
        }

        public string defaultCompactLayoutId
        {
            get
            {
                return this.defaultCompactLayoutIdField;
            }
            set
            {
                this.defaultCompactLayoutIdField = value;
            }
        }

        [XmlElement("recordTypeCompactLayoutMappings")]
        public RecordTypeCompactLayoutMapping[] recordTypeCompactLayoutMappings
        {
            get
            {
                return this.recordTypeCompactLayoutMappingsField;
            }
            set
            {
                this.recordTypeCompactLayoutMappingsField = value;
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class DescribeSearchScopeOrderResult
    {
        private string keyPrefixField;
        private string nameField;

        public string keyPrefix
        {
            get
            {
                return this.keyPrefixField;
            }
            set
            {
                this.keyPrefixField = value;
            }
        }

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeColumn
    {
        private string fieldField;
        private string formatField;
        private string labelField;
        private string nameField;

        public string field
        {
            get
            {
                return this.fieldField;
            }
            set
            {
                this.fieldField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        public string label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeSearchLayoutResult
    {
        private string errorMsgField;
        private string labelField;
        private int? limitRowsField;
        private string objectTypeField;
        private DescribeColumn[] searchColumnsField;

        [XmlElement(IsNullable = true)]
        public string errorMsg
        {
            get
            {
                return this.errorMsgField;
            }
            set
            {
                this.errorMsgField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public int? limitRows
        {
            get
            {
                return this.limitRowsField;
            }
            set
            {
                this.limitRowsField = value;
            }
        }

        public string objectType
        {
            get
            {
                return this.objectTypeField;
            }
            set
            {
                this.objectTypeField = value;
            }
        }

        [XmlElement("searchColumns", IsNullable = true)]
        public DescribeColumn[] searchColumns
        {
            get
            {
                return this.searchColumnsField;
            }
            set
            {
                this.searchColumnsField = value;
            }
        }
    }

    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class DescribeSoftphoneLayoutItem
    {
        private string itemApiNameField;

        public string itemApiName
        {
            get
            {
                return this.itemApiNameField;
            }
            set
            {
                this.itemApiNameField = value;
            }
        }
    }

    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [Serializable]
    public class DescribeSoftphoneLayoutSection
    {
        private string entityApiNameField;
        private DescribeSoftphoneLayoutItem[] itemsField;

        public string entityApiName
        {
            get
            {
                return this.entityApiNameField;
            }
            set
            {
                this.entityApiNameField = value;
            }
        }

        [XmlElement("items")]
        public DescribeSoftphoneLayoutItem[] items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class DescribeSoftphoneScreenPopOption
    {
        private string matchTypeField;
        private string screenPopDataField;
        private string screenPopTypeField;

        public string matchType
        {
            get
            {
                return this.matchTypeField;
            }
            set
            {
                this.matchTypeField = value;
            }
        }

        public string screenPopData
        {
            get
            {
                return this.screenPopDataField;
            }
            set
            {
                this.screenPopDataField = value;
            }
        }

        public string screenPopType
        {
            get
            {
                return this.screenPopTypeField;
            }
            set
            {
                this.screenPopTypeField = value;
            }
        }
    }

    [DesignerCategory("code")]
    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class DescribeSoftphoneLayoutInfoField
    {
        private string nameField;

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [DesignerCategory("code")]
    [Serializable]
    public class DescribeSoftphoneLayoutCallType
    {
        private DescribeSoftphoneLayoutInfoField[] infoFieldsField;
        private string nameField;
        private DescribeSoftphoneScreenPopOption[] screenPopOptionsField;
        private string screenPopsOpenWithinField;
        private DescribeSoftphoneLayoutSection[] sectionsField;

        [XmlElement("infoFields")]
        public DescribeSoftphoneLayoutInfoField[] infoFields
        {
            get
            {
                return this.infoFieldsField;
            }
            set
            {
                this.infoFieldsField = value;
            }
        }

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlElement("screenPopOptions")]
        public DescribeSoftphoneScreenPopOption[] screenPopOptions
        {
            get
            {
                return this.screenPopOptionsField;
            }
            set
            {
                this.screenPopOptionsField = value;
            }
        }

        public string screenPopsOpenWithin
        {
            get
            {
                return this.screenPopsOpenWithinField;
            }
            set
            {
                this.screenPopsOpenWithinField = value;
            }
        }

        [XmlElement("sections")]
        public DescribeSoftphoneLayoutSection[] sections
        {
            get
            {
                return this.sectionsField;
            }
            set
            {
                this.sectionsField = value;
            }
        }
    }
}

namespace BoardAdapters.sforce
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client of the Salesforce partner API; its address is the setting BoardAdapters_sforce_SforceService
    /// </summary>
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [WebServiceBinding(Name = "SoapBinding", Namespace = "urn:partner.soap.sforce.com")]
    public class SforceService : SoapHttpClientProtocol
    {
        private const string Ns = "urn:partner.soap.sforce.com";

        public SessionHeader SessionHeaderValue;

        public SforceService()
        {
            this.Url = global::BoardAdapters.Properties.Settings.Default.BoardAdapters_sforce_SforceService;
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("result")]
        public LoginResult login(string username, string password)
        {
            return (LoginResult)this.Invoke("login", new object[] { username, password })[0];
        }

        [SoapHeader("SessionHeaderValue")]
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void logout()
        {
            this.Invoke("logout", new object[0]);
        }

        [SoapHeader("SessionHeaderValue")]
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("result")]
        public QueryResult queryAll(string queryString)
        {
            return (QueryResult)this.Invoke("queryAll", new object[] { queryString })[0];
        }

        [SoapHeader("SessionHeaderValue")]
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("result")]
        public QueryResult queryMore(string queryLocator)
        {
            return (QueryResult)this.Invoke("queryMore", new object[] { queryLocator })[0];
        }

        [SoapHeader("SessionHeaderValue")]
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("result")]
        public DescribeGlobalResult describeGlobal()
        {
            return (DescribeGlobalResult)this.Invoke("describeGlobal", new object[0])[0];
        }

        [SoapHeader("SessionHeaderValue")]
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("result")]
        public DescribeSObjectResult[] describeSObjects([XmlElement("sObjectType")] string[] sObjectType)
        {
            return (DescribeSObjectResult[])this.Invoke("describeSObjects", new object[] { sObjectType })[0];
        }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [XmlRoot(Namespace = "urn:partner.soap.sforce.com", IsNullable = false)]
    public class SessionHeader : SoapHeader
    {
        public string sessionId { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class LoginResult
    {
        public bool passwordExpired { get; set; }

        public string serverUrl { get; set; }

        public string sessionId { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class QueryResult
    {
        public bool done { get; set; }

        [XmlElement(IsNullable = true)]
        public string queryLocator { get; set; }

        [XmlElement("records")]
        public sObject[] records { get; set; }

        public int size { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:sobject.partner.soap.sforce.com")]
    public class sObject
    {
        [XmlElement(IsNullable = true)]
        public string Id { get; set; }

        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeGlobalResult
    {
        [XmlElement("sobjects")]
        public DescribeGlobalSObjectResult[] sobjects { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeGlobalSObjectResult
    {
        public string name { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeSObjectResult
    {
        [XmlElement("fields")]
        public Field[] fields { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class Field
    {
        public string name { get; set; }
    }

    // Types named by the generated classes of this proxy; no job reads their members.
    public class DescribeLayoutButton { }

    public class DescribeLayoutItem { }

    public class Error { }

    public class DescribeColor { }

    public class DescribeIcon { }

    public enum orderByDirection { }

    public enum fieldType { }

    public enum orderByNullsPosition { }

    public enum soqlOperator { }

    public enum soqlConjunction { }
}
