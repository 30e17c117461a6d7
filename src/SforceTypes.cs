namespace BoardAdapters.sforce
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    public class UpsertResult
    {
        private bool createdField;
        private Error[] errorsField;
        private string idField;
        private bool successField;

        public bool created
        {
            get
            {
                return this.createdField;
            }
            set
            {
                this.createdField = value;
            }
        }

        [XmlElement("errors")]
        public Error[] errors
        {
            get
            {
                return this.errorsField;
            }
            set
            {
                this.errorsField = value;
            }
        }

        [XmlElement(IsNullable = true)]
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

        public bool success
        {
            get
            {
                return this.successField;
            }
            set
            {
                this.successField = value;
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class SaveResult
    {
        private Error[] errorsField;
        private string idField;
        private bool successField;

        [XmlElement("errors")]
        public Error[] errors
        {
            get
            {
                return this.errorsField;
            }
            set
            {
                this.errorsField = value;
            }
        }

        [XmlElement(IsNullable = true)]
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

        public bool success
        {
            get
            {
                return this.successField;
            }
            set
            {
                this.successField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class DescribeTab
    {
        private DescribeColor[] colorsField;
        private bool customField;
        private string iconUrlField;
        private DescribeIcon[] iconsField;
        private string labelField;
        private string miniIconUrlField;
        private string nameField;
        private string sobjectNameField;
        private string urlField;

        [XmlElement("colors")]
        public DescribeColor[] colors
        {
            get
            {
                return this.colorsField;
            }
            set
            {
                this.colorsField = value;
            }
        }

        public bool custom
        {
            get
            {
                return this.customField;
            }
            set
            {
                this.customField = value;
            }
        }

        public string iconUrl
        {
            get
            {
                return this.iconUrlField;
            }
            set
            {
                this.iconUrlField = value;
            }
        }

        [XmlElement("icons")]
        public DescribeIcon[] icons
        {
            get
            {
                return this.iconsField;
            }
            set
            {
                this.iconsField = value;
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

        public string miniIconUrl
        {
            get
            {
                return this.miniIconUrlField;
            }
            set
            {
                this.miniIconUrlField = value;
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

        [XmlElement(IsNullable = true)]
        public string sobjectName
        {
            get
            {
                return this.sobjectNameField;
            }
            set
            {
                this.sobjectNameField = value;
            }
        }

        public string url
        {
            get
            {
                return this.urlField;
            }
            set
            {
                this.urlField = value;
            }
        }
    }

    [Serializable]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class DescribeTabSetResult
    {
        private string labelField;
        private string logoUrlField;
        private string namespaceField;
        private bool selectedField;
        private DescribeTab[] tabsField;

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

        public string logoUrl
        {
            get
            {
                return this.logoUrlField;
            }
            set
            {
                this.logoUrlField = value;
            }
        }

        public string @namespace
        {
            get
            {
                return this.namespaceField;
            }
            set
            {
                this.namespaceField = value;
            }
        }

        public bool selected
        {
            get
            {
                return this.selectedField;
            }
            set
            {
                this.selectedField = value;
            }
        }

        [XmlElement("tabs")]
        public DescribeTab[] tabs
        {
            get
            {
                return this.tabsField;
            }
            set
            {
                this.tabsField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class ListViewRecordColumn
    {
        private string fieldNameOrPathField;
        private string valueField;

        public string fieldNameOrPath
        {
            get
            {
                return this.fieldNameOrPathField;
            }
            set
            {
                this.fieldNameOrPathField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class ListViewRecord
    {
        private ListViewRecordColumn[] columnsField;
        private string tmpField;

        [XmlElement("columns")]
        public ListViewRecordColumn[] columns
        {
            get
            {
                return this.columnsField;
            }
            set
            {
                this.columnsField = value;
            }
        }

        [XmlAttribute]
        public string tmp
        {
            get
            {
                return this.tmpField;
            }
            set
            {
                this.tmpField = value;
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DebuggerStepThrough]
    public class ExecuteListViewResult
    {
        private ListViewColumn[] columnsField;
        private string developerNameField;
        private bool doneField;
        private string idField;
        private string labelField;
        private ListViewRecord[] recordsField;
        private int sizeField;

        [XmlElement("columns")]
        public ListViewColumn[] columns
        {
            get
            {
                return this.columnsField;
            }
            set
            {
                this.columnsField = value;
            }
        }

        public string developerName
        {
            get
            {
                return this.developerNameField;
            }
            set
            {
                this.developerNameField = value;
            }
        }

        public bool done
        {
            get
            {
                return this.doneField;
            }
            set
            {
                this.doneField = value;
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

        [XmlElement("records")]
        public ListViewRecord[] records
        {
            get
            {
                return this.recordsField;
            }
            set
            {
                this.recordsField = value;
            }
        }

        public int size
        {
            get
            {
                return this.sizeField;
            }
            set
            {
                this.sizeField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class ListViewColumn
    {
        private string ascendingLabelField;
        private string descendingLabelField;
        private string fieldNameOrPathField;
        private bool hiddenField;
        private string labelField;
        private string selectListItemField;
        private orderByDirection? sortDirectionField;
        private int? sortIndexField;
        private bool sortableField;
        private fieldType typeField;

        [XmlElement(IsNullable = true)]
        public string ascendingLabel
        {
            get
            {
                return this.ascendingLabelField;
            }
            set
            {
                this.ascendingLabelField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string descendingLabel
        {
            get
            {
                return this.descendingLabelField;
            }
            set
            {
                this.descendingLabelField = value;
            }
        }

        public string fieldNameOrPath
        {
            get
            {
                return this.fieldNameOrPathField;
            }
            set
            {
                this.fieldNameOrPathField = value;
            }
        }

        public bool hidden
        {
            get
            {
                return this.hiddenField;
            }
            set
            {
                this.hiddenField = value;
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

        public string selectListItem
        {
            get
            {
                return this.selectListItemField;
            }
            set
            {
                this.selectListItemField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public orderByDirection? sortDirection
        {
            get
            {
                return this.sortDirectionField;
            }
            set
            {
                this.sortDirectionField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public int? sortIndex
        {
            get
            {
                return this.sortIndexField;
            }
            set
            {
                this.sortIndexField = value;
            }
        }

        public bool sortable
        {
            get
            {
                return this.sortableField;
            }
            set
            {
                this.sortableField = value;
            }
        }

        public fieldType type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class ExecuteListViewRequest
    {
        private string developerNameOrIdField;
        private int? limitField;
        private int? offsetField;
        private ListViewOrderBy[] orderByField;
        private string sobjectTypeField;

        public string developerNameOrId
        {
            get
            {
                return this.developerNameOrIdField;
            }
            set
            {
                this.developerNameOrIdField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public int? limit
        {
            get
            {
                return this.limitField;
            }
            set
            {
                this.limitField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public int? offset
        {
            get
            {
                return this.offsetField;
            }
            set
            {
                this.offsetField = value;
            }
        }

        [XmlElement("orderBy")]
        public ListViewOrderBy[] orderBy
        {
            get
            {
                return this.orderByField;
            }
            set
            {
                this.orderByField = value;
            }
        }

        public string sobjectType
        {
            get
            {
                return this.sobjectTypeField;
            }
            set
            {
                this.sobjectTypeField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    public class ListViewOrderBy
    {
        private string fieldNameOrPathField;
        private orderByNullsPosition? nullsPositionField;
        private orderByDirection? sortDirectionField;

        public string fieldNameOrPath
        {
            get
            {
                return this.fieldNameOrPathField;
            }
            set
            {
                this.fieldNameOrPathField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public orderByNullsPosition? nullsPosition
        {
            get
            {
                return this.nullsPositionField;
            }
            set
            {
                this.nullsPositionField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public orderByDirection? sortDirection
        {
            get
            {
                return this.sortDirectionField;
            }
            set
            {
                this.sortDirectionField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlInclude(typeof(SoqlNotCondition))]
    [XmlInclude(typeof(SoqlSubQueryCondition))]
    [XmlInclude(typeof(SoqlConditionGroup))]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [XmlInclude(typeof(SoqlCondition))]
    public class SoqlWhereCondition
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class SoqlSubQueryCondition : SoqlWhereCondition
    {
        private string fieldField;
        private soqlOperator operatorField;
        private string subQueryField;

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

        public soqlOperator @operator
        {
            get
            {
                return this.operatorField;
            }
            set
            {
                this.operatorField = value;
            }
        }

        public string subQuery
        {
            get
            {
                return this.subQueryField;
            }
            set
            {
                this.subQueryField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DesignerCategory("code")]
    public class SoqlConditionGroup : SoqlWhereCondition
    {
        private SoqlWhereCondition[] conditionsField;
        private soqlConjunction conjunctionField;

        [XmlElement("conditions")]
        public SoqlWhereCondition[] conditions
        {
            get
            {
                return this.conditionsField;
            }
            set
            {
                this.conditionsField = value;
            }
        }

        public soqlConjunction conjunction
        {
            get
            {
                return this.conjunctionField;
            }
            set
            {
                this.conjunctionField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DesignerCategory("code")]
    public class SoqlNotCondition : SoqlWhereCondition
    {
        private SoqlWhereCondition conditionField;

        public SoqlWhereCondition condition
        {
            get
            {
                return this.conditionField;
            }
            set
            {
                this.conditionField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [DesignerCategory("code")]
    public class SoqlCondition : SoqlWhereCondition
    {
        private string fieldField;
        private soqlOperator operatorField;
        private string[] valuesField;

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

        public soqlOperator @operator
        {
            get
            {
                return this.operatorField;
            }
            set
            {
                this.operatorField = value;
            }
        }

        [XmlElement("values")]
        public string[] values
        {
            get
            {
                return this.valuesField;
            }
            set
            {
                this.valuesField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeSoqlListView
    {
        private ListViewColumn[] columnsField;
        private string idField;
        private ListViewOrderBy[] orderByField;
        private string queryField;
        private string scopeField;
        private string sobjectTypeField;
        private SoqlWhereCondition whereConditionField;

        [XmlElement("columns")]
        public ListViewColumn[] columns
        {
            get
            {
                return this.columnsField;
            }
            set
            {
                this.columnsField = value;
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

        [XmlElement("orderBy")]
        public ListViewOrderBy[] orderBy
        {
            get
            {
                return this.orderByField;
            }
            set
            {
                this.orderByField = value;
            }
        }

        public string query
        {
            get
            {
                return this.queryField;
            }
            set
            {
                this.queryField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string scope
        {
            get
            {
                return this.scopeField;
            }
            set
            {
                this.scopeField = value;
            }
        }

        public string sobjectType
        {
            get
            {
                return this.sobjectTypeField;
            }
            set
            {
                this.sobjectTypeField = value;
            }
        }

        public SoqlWhereCondition whereCondition
        {
            get
            {
                return this.whereConditionField;
            }
            set
            {
                this.whereConditionField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    public class DescribeSoqlListViewParams
    {
        private string developerNameOrIdField;
        private string sobjectTypeField;

        public string developerNameOrId
        {
            get
            {
                return this.developerNameOrIdField;
            }
            set
            {
                this.developerNameOrIdField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string sobjectType
        {
            get
            {
                return this.sobjectTypeField;
            }
            set
            {
                this.sobjectTypeField = value;
            }
        }
    }

    [XmlType(Namespace = "urn:partner.soap.sforce.com")]
    [GeneratedCode("System.Xml", "4.6.57.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    public class DescribeApprovalLayout
    {
        private string idField;
        private string labelField;
        private DescribeLayoutItem[] layoutItemsField;
        private string nameField;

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

        [XmlElement("layoutItems")]
        public DescribeLayoutItem[] layoutItems
        {
            get
            {
                return this.layoutItemsField;
            }
            set
            {
                this.layoutItemsField = value;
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
}
