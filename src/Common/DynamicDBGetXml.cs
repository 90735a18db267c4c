/*
 * Turns the attribute sets of core objects into XML configuration fragments: one builder each for
 * provider and consumer connection strings, provider and consumer settings, and single provider or
 * consumer column mappings. Every call creates its own XmlDocument, builds the elements from the
 * DyDatabaseConstants names and returns the root element, so the calls share no state and can run
 * in any order. Nodes made by the TriggerProvider and WhereStatement helpers are imported into the
 * local document before they are appended. Errors inside the try blocks are wrapped in
 * IdbcsException with the text "DyDB Xml". A null argument raises ArgumentNullException before any
 * try block, so that exception is not wrapped.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Common
{
    /// <summary>
    /// Reads data from the Core Object instances to write the Data into the database file
    /// </summary>
    public class DynamicDBGetXml : BaseGetXmls
    {
        /// <summary>
        /// Returns the XmlNode for the Provider configuration
        /// </summary>
        /// <param name="providerCoreObject"></param>
        /// <returns>XmlNode : XmlNode containing the configuration data</returns>
        public override IXPathNavigable GetProviderXmlNode(ICoreObject providerCoreObject)
        {
            // The null check runs before the try, so the caller gets ArgumentNullException itself
            // and not an IdbcsException.
            if (null == providerCoreObject)
            {
                throw new ArgumentNullException("providerCoreObject");
            }
            
            try
            {
                // When the object has no IDatabaseProviderConsumerData set, the block is skipped
                // and the method returns null.
                if ((null != providerCoreObject) &&
                    (null != providerCoreObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData), false))
                   )
                {
                    XmlDocument xdoc = new XmlDocument();

                    XmlAttribute progID = xdoc.CreateAttribute("ProgID");
                    XmlAttribute type = xdoc.CreateAttribute("Type");
                    XmlAttribute name = xdoc.CreateAttribute("Name");

                    XmlNode connectionStr = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.ProviderSQLString, null);
                    XmlNode provider = xdoc.CreateNode(XmlNodeType.Element, "Provider", null);
                    XmlNode configProviderSql = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.ConfigProviderSQL, null);

                    IDatabaseProviderConsumerData providerInstance = providerCoreObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData)) as IDatabaseProviderConsumerData;

                    // The Type attribute holds the enum member name of DatabaseEnum, as produced
                    // by ToString.
                    type.Value = providerInstance.DatabaseEnum.ToString();
                    progID.Value = DyDatabaseConstants.SitbpsqlIDBProvider;
                    name.Value = DyDatabaseConstants.ConfigSQLP;

                    // When saving the password is enabled, the full connection string is
                    // encrypted. Otherwise RemovePassword strips the password for the given
                    // database type first, and only the result is encrypted.
                    if (providerInstance.EnableSavePwd == true)
                    {
                        connectionStr.InnerText = CommonHelper.SingletonInstance.EncryptString(providerInstance.ConnectionStr);
                    }
                    else
                    {
                        connectionStr.InnerText = CommonHelper.SingletonInstance.EncryptString(ServerConnectionManager.SingletonInstance.RemovePassword(providerInstance.ConnectionStr, providerInstance.DatabaseEnum));
                    }

                    // The attributes are added in the order ProgID, Name, Type.
                    provider.Attributes.SetNamedItem(progID);
                    provider.Attributes.SetNamedItem(name);
                    provider.Attributes.SetNamedItem(type);

                    // The result has the shape Provider(ProgID="SITBPSQL.IDBProvider",
                    // Name="ConfigSQLP", Type=...) containing ConfigProviderSQL, which holds
                    // ProviderSQLString with the encrypted text.
                    xdoc.AppendChild(provider);
                    provider.AppendChild(configProviderSql);
                    configProviderSql.AppendChild(connectionStr);

                    // The Provider element is the document's only child, so index 0 returns it.
                    return xdoc.ChildNodes[0];
                }
            }
            catch (Exception ex)
            {
                throw new IdbcsException("DyDB Xml", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the XmlNode for the Consumer configuration
        /// </summary>
        /// <param name="consumerCoreObject"></param>
        /// <returns>XmlNode : XmlNode containing the configuration data</returns>
        public override IXPathNavigable GetConsumerXmlNode(ICoreObject consumerCoreObject)
        {
            if (null == consumerCoreObject)
            {
                throw new ArgumentNullException("consumerCoreObject");
            }
            
            try
            {
                if ((null != consumerCoreObject) &&
                    (null != consumerCoreObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData), false))
                   )
                {
                    XmlDocument xdoc = new XmlDocument();

                    XmlAttribute progID = xdoc.CreateAttribute("ProgID");
                    XmlAttribute type = xdoc.CreateAttribute("Type");
                    XmlAttribute name = xdoc.CreateAttribute("Name");

                    XmlNode connectionStr = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.ConsumerDBString, null);
                    XmlNode consumer = xdoc.CreateNode(XmlNodeType.Element, "Consumer", null);

                    // The literal equals DyDatabaseConstants.ConfigConsumerSQL, so changing that
                    // constant does not rename this element.
                    XmlNode configConsumerSql = xdoc.CreateElement("ConfigConsumerSQL");

                    IDatabaseProviderConsumerData consumerInstance = consumerCoreObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData)) as IDatabaseProviderConsumerData;

                    // As for the provider, Type is the DatabaseEnum member name, and the
                    // connection string is encrypted with or without its password depending on
                    // EnableSavePwd.
                    type.Value = consumerInstance.DatabaseEnum.ToString();

                    if (consumerInstance.EnableSavePwd == true)
                    {
                        connectionStr.InnerText = CommonHelper.SingletonInstance.EncryptString(consumerInstance.ConnectionStr);
                    }
                    else
                    {
                        connectionStr.InnerText = CommonHelper.SingletonInstance.EncryptString(ServerConnectionManager.SingletonInstance.RemovePassword(consumerInstance.ConnectionStr, consumerInstance.DatabaseEnum));
                    }

                    name.Value = DyDatabaseConstants.ConfigSQLC;
                    progID.Value = DyDatabaseConstants.SitbcsqlIDBConsumer;

                    consumer.Attributes.SetNamedItem(progID);
                    consumer.Attributes.SetNamedItem(name);
                    consumer.Attributes.SetNamedItem(type);

                    // The result is Consumer(ProgID="SITBCSQL.IDBConsumer", Name="ConfigSQLC",
                    // Type=...) containing ConfigConsumerSQL, which holds ConsumerDBString.
                    configConsumerSql.AppendChild(connectionStr);
                    consumer.AppendChild(configConsumerSql);
                    xdoc.AppendChild(consumer);

                    return xdoc.ChildNodes[0];
                }
            }
            catch (Exception ex)
            {
                throw new IdbcsException("DyDB Xml", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the XmlNode for the Provider Settings
        /// </summary>
        /// <param name="settingsCoreObject"></param>
        /// <returns>XmlNode : XmlNode containing the configuration data</returns>
        public override IXPathNavigable GetProviderSettingsXmlNode(ICoreObject settingsCoreObject)
        {
            if (null == settingsCoreObject)
            {
                throw new ArgumentNullException("settingsCoreObject");
            }
            
            try
            {
                if (null != settingsCoreObject)
                {

                    XmlDocument xdoc = new XmlDocument();

                    XmlNode grpSqlSetting = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.GroupSQLSetting, null);
                    
                    XmlNode updTime = xdoc.CreateNode(XmlNodeType.Element, "UpdateTime", null);
                    XmlNode tableName = xdoc.CreateNode(XmlNodeType.Element, "TableName", null);
                    XmlNode schema = xdoc.CreateNode(XmlNodeType.Element, "Schema", null);
                    XmlNode updByChange = xdoc.CreateNode(XmlNodeType.Element, "UpdatebyChange", null);
                    XmlNode updByEvent = xdoc.CreateNode(XmlNodeType.Element, "UpdatebyEvent", null);
                    XmlNode updAlways = xdoc.CreateNode(XmlNodeType.Element, "UpdateAlways", null);

                    XmlNode trgProvider = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.TriggerProvider, null);

                    // The helper builds this node in its own document, which is why it is passed
                    // through ImportNode before it is appended. XmlNode.AppendChild throws when a
                    // node belongs to a different document.
                    XmlNode provider = TriggerProvider.WriteProviderNode(settingsCoreObject) as XmlNode;

                    XmlNode grpTrigger = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.Group, null);
                    // CreateAttribute returns an XmlAttribute kept in an XmlNode variable, so it
                    // is cast back to XmlAttribute when it is appended.
                    XmlNode grpTriggerAttr = xdoc.CreateAttribute("Name");
                    XmlNode trgGrp = TriggerProvider.WriteTriggerGroupNode(settingsCoreObject) as XmlNode;

                    XmlNode multiRowHandlingNode = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.MultiRowsHandling, null);

                    // Each lookup yields null when the set is absent. The lookups are checked
                    // below, not here.
                    ISchemaName schemaNameInstance = settingsCoreObject.GetAttributeSet(typeof(ISchemaName), false) as ISchemaName;
                    ITableName tableNameInstance = settingsCoreObject.GetAttributeSet(typeof(ITableName), false) as ITableName;
                    IMultiRowHandling multiRowHandlingInstance = settingsCoreObject.GetAttributeSet(typeof(IMultiRowHandling), false) as IMultiRowHandling;

                    // Both schema and table are required. If either is missing, every child
                    // element stays empty, the Group element gets no Name attribute and no
                    // trigger, provider or where nodes. The empty skeleton is still returned.
                    if ((null != schemaNameInstance) && (null != tableNameInstance))
                    {
                        // The update settings are fixed, not read from the object. UpdateTime is
                        // "1000". Boolean ToString writes "False", "True" and "False" for change,
                        // event and always.
                        updTime.InnerText = Convert.ToString(1000, CultureInfo.CreateSpecificCulture("en-US"));
                        tableName.InnerText = tableNameInstance.Table;
                        schema.InnerText = schemaNameInstance.Schema;
                        updByChange.InnerText = Convert.ToBoolean(false, CultureInfo.CreateSpecificCulture("en-US")).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                        updByEvent.InnerText = Convert.ToBoolean(true, CultureInfo.CreateSpecificCulture("en-US")).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                        updAlways.InnerText = Convert.ToBoolean(false, CultureInfo.CreateSpecificCulture("en-US")).ToString(CultureInfo.CreateSpecificCulture("en-US"));

                        // The helper may return null, in which case TriggerProvider contains only
                        // the Group element.
                        if (provider != null)
                        {
                            provider = xdoc.ImportNode(provider, true);
                            trgProvider.AppendChild(provider);
                        }

                        grpTriggerAttr.Value = DyDatabaseConstants.GroupAttribute;

                        grpTrigger.Attributes.Append((XmlAttribute)grpTriggerAttr);

                        if (trgGrp != null)
                        {
                            trgGrp = xdoc.ImportNode(trgGrp, true);
                            grpTrigger.AppendChild(trgGrp);
                        }

                        // The where statement is built for the current table name and, if present,
                        // sits inside Group after the trigger group node.
                        XmlNode whereStatement = WhereStatement.WriteWhereStatementXmlNode(settingsCoreObject, tableNameInstance.Table) as XmlNode;
                
                        if (whereStatement != null)
                        {
                            whereStatement = xdoc.ImportNode(whereStatement, true);
                            grpTrigger.AppendChild(whereStatement);
                        }

                        if (multiRowHandlingInstance != null)
                        {
                            // ResultOption is converted to a 16-bit integer, so its numeric value
                            // is written. For example, a ResultOption of 2 gives "2". Without the
                            // set, the value is "0".
                            multiRowHandlingNode.InnerText = Convert.ToInt16(multiRowHandlingInstance.ResultOption, CultureInfo.CreateSpecificCulture("en-US")).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        else
                        {
                            multiRowHandlingNode.InnerText = Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US"));
                        }
                    }

                    // Element order: UpdateTime, TableName, Schema, UpdatebyChange, UpdatebyEvent,
                    // UpdateAlways, TriggerProvider (optional provider node, then Group),
                    // MultiRowsHandling.
                    grpSqlSetting.AppendChild(updTime);
                    grpSqlSetting.AppendChild(tableName);
                    grpSqlSetting.AppendChild(schema);
                    grpSqlSetting.AppendChild(updByChange);
                    grpSqlSetting.AppendChild(updByEvent);
                    grpSqlSetting.AppendChild(updAlways);

                    // Group is appended after the imported provider node, so the provider node
                    // comes first inside TriggerProvider.
                    trgProvider.AppendChild(grpTrigger);
                    grpSqlSetting.AppendChild(trgProvider);
                    grpSqlSetting.AppendChild(multiRowHandlingNode);
                    
                    xdoc.AppendChild(grpSqlSetting);

                    return xdoc.ChildNodes[0];
                }
            }
            catch (Exception ex)
            {
                throw new IdbcsException("DyDB Xml", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the XmlNode for the providerConnection configuration
        /// </summary>
        /// <param name="providerConnectionCoreObject"></param>
        /// <returns>XmlNode : XmlNode containing the configuration data</returns>
        public override IXPathNavigable GetProviderConnectionXmlNode(ICoreObject providerConnectionCoreObject)
        {
            if (null == providerConnectionCoreObject)
            {
                throw new ArgumentNullException("providerConnectionCoreObject");
            }
            
            // The four attribute set lookups below run outside the try, so an exception thrown by
            // GetAttributeSet there reaches the caller unwrapped.
            if (null != providerConnectionCoreObject)
            {

                IColumnName columnNameInstance = null;

                if (null != providerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false))
                {
                    columnNameInstance = providerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false) as IColumnName;
                }

                IDataType dataTypeInstance = null;

                if (null != providerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false))
                {
                    dataTypeInstance = providerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false) as IDataType;
                }

                IOPCConnection opcConnection = null;

                if (null != providerConnectionCoreObject.GetAttributeSet(typeof(IOPCConnection), false))
                {
                    opcConnection = providerConnectionCoreObject.GetAttributeSet(typeof(IOPCConnection), false) as IOPCConnection;
                }

                IArrayType arrayTypeInstance = null;

                if (null != providerConnectionCoreObject.GetAttributeSet(typeof(IArrayType), false))
                {
                    arrayTypeInstance = providerConnectionCoreObject.GetAttributeSet(typeof(IArrayType), false) as IArrayType;
                }

                try
                {
                    XmlDocument xdoc = new XmlDocument();

                    // These are the default element names. If any of the four sets is missing, the
                    // result is DataColumn with an empty DataDescProviderSQL and an empty
                    // DataType.
                    XmlNode dataColumn = xdoc.CreateNode(XmlNodeType.Element, "DataColumn", null);
                    XmlNode dataDescColumn = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.DataDescProviderSQL, null);

                    XmlNode dataType = xdoc.CreateNode(XmlNodeType.Element, "DataType", null);

                    // All four sets are required before any value is written.
                    if ((null != columnNameInstance) &&
                        (null != dataTypeInstance) &&
                        (null != arrayTypeInstance) &&
                        (null != opcConnection)
                       )
                    {
                        // DataTypeInteger maps the configured data type to an integer code, which
                        // is written in en-US formatting.
                        dataType.InnerText = ServerConnectionManager.SingletonInstance.DataTypeInteger(dataTypeInstance.DataType).ToString(CultureInfo.CreateSpecificCulture("en-US"));

                        // For an OPC connection the element names change: the outer element
                        // becomes DataDescProviderDA and the column name goes into ItemID.
                        if (Convert.ToBoolean(opcConnection.IsOPCConnection, CultureInfo.CreateSpecificCulture("en-US")))
                        {
                            dataDescColumn = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.ItemID, null);

                            dataColumn = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.DataDescProviderDA, null);

                            // Array types add 8192 to the base code. For example, a base code of 5
                            // becomes "8197". The base code is parsed back as Int16 from the text
                            // written above.
                            if (Convert.ToBoolean((arrayTypeInstance.ArrayType), CultureInfo.CreateSpecificCulture("en-US")))
                            {
                                dataType.InnerText = (8192 + Convert.ToInt16(dataType.InnerText, CultureInfo.CreateSpecificCulture("en-US"))).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                            }
                        }
                        else
                        {
                            // The non-OPC branch recreates the same names as the defaults, giving
                            // DataColumn containing DataDescProviderSQL.
                            dataColumn = xdoc.CreateNode(XmlNodeType.Element, "DataColumn", null);
                            dataDescColumn = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.DataDescProviderSQL, null);
                        }


                        // The column name goes into the inner element in both branches.
                        dataDescColumn.InnerText = columnNameInstance.ColumnName;
                    }

                    // The column element comes before DataType.
                    dataColumn.AppendChild(dataDescColumn);
                    dataColumn.AppendChild(dataType);

                    xdoc.AppendChild(dataColumn);

                    // The outer element, DataColumn or DataDescProviderDA, is returned as the
                    // document's only child.
                    return xdoc.ChildNodes[0];
                }
                catch (Exception ex)
                {
                    throw new IdbcsException("DyDB Xml", ex);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the XmlNode for the consumerConnection configuration
        /// </summary>
        /// <param name="consumerConnectionCoreObject"></param>
        /// <returns>XmlNode : XmlNode containing the configuration data</returns>
        public override IXPathNavigable GetConsumerConnectionXmlNode(ICoreObject consumerConnectionCoreObject)
        {

            if (null == consumerConnectionCoreObject)
            {
                throw new ArgumentNullException("consumerConnectionCoreObject");
            }
            
            if (null != consumerConnectionCoreObject)
            {
                // As in the provider mapping, these lookups run outside the try, so their
                // exceptions are not wrapped.
                IColumnName columnNameInstance = null;

                if (null != consumerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false))
                {
                    columnNameInstance = consumerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false) as IColumnName;
                }

                IDataType dataTypeInstance = null;

                if (null != consumerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false))
                {
                    dataTypeInstance = consumerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false) as IDataType;
                }

                IActiveConsumer activeConsumer = null;

                if (null != consumerConnectionCoreObject.GetAttributeSet(typeof(IActiveConsumer), false))
                {
                    activeConsumer = consumerConnectionCoreObject.GetAttributeSet(typeof(IActiveConsumer), false) as IActiveConsumer;
                }

                try
                {
                    XmlDocument xdoc = new XmlDocument();

                    // The layout is inverted compared with the provider mapping.
                    // DataDescConsumerSQL is the outer element and carries the WhereStatement
                    // attribute. DataColumn is its child and holds the column name as text.
                    XmlNode dataColumn = xdoc.CreateNode(XmlNodeType.Element, "DataColumn", null);
                    XmlNode dataDescColumn = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.DataDescConsumerSQL, null);

                    XmlNode dataType = xdoc.CreateNode(XmlNodeType.Element, "DataType", null);
                    XmlAttribute whereStatement = xdoc.CreateAttribute(DyDatabaseConstants.WhereStatement);

                    // Without all three sets, DataColumn and DataType stay empty and the
                    // WhereStatement attribute is still added, with an empty value.
                    if ((null != columnNameInstance) &&
                        (null != dataTypeInstance) &&
                        (null != activeConsumer)
                       )
                    {
                        dataColumn.InnerText = columnNameInstance.ColumnName;

                        // The same integer data type code as in the provider mapping. No array
                        // offset is applied on the consumer side.
                        dataType.InnerText = ServerConnectionManager.SingletonInstance.DataTypeInteger(dataTypeInstance.DataType).ToString(CultureInfo.CreateSpecificCulture("en-US"));

                        if (activeConsumer.ActiveConsumer == ActiveConsumerView.WhereStatement)
                        {
                            // WHERE columns get WhereStatement "-1" and mapped columns "0".
                            whereStatement.Value = Convert.ToString(-1, CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        else
                        {
                            whereStatement.Value = Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US"));
                        }
                    }

                    // The attribute is attached whatever branch ran above.
                    dataDescColumn.Attributes.Append(whereStatement);
                    
                    dataDescColumn.AppendChild(dataColumn);
                    dataDescColumn.AppendChild(dataType);

                    // The outer element is returned directly. It belongs to xdoc but was never
                    // appended to it, so it has no parent, and a caller must import it before
                    // inserting it into another document.
                    return dataDescColumn;

                }
                catch (Exception ex)
                {
                    throw new IdbcsException("DyDB Xml", ex);
                }
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Returns the XmlNode for the ConsumerSettings
        /// </summary>
        /// <param name="consumerConfig"></param>
        /// <returns>XmlNode : XmlNode containing the configuration data</returns>
        public override IXPathNavigable GetConsumerSettingsXmlNode(ICoreObject consumerConfig)
        {
            if (null == consumerConfig)
            {
                throw new ArgumentNullException("consumerConfig");
            }
            
            try
            {
                if (null != consumerConfig)
                {
                    // This lookup yields null when the set is absent, which the time stamp check
                    // below handles.
                    IColumnTimeStamp columnTimeStampInstance = consumerConfig.GetAttributeSet(typeof(IColumnTimeStamp), false) as IColumnTimeStamp;

                    #region Version 5.1 changes

                    // Each set is looked up once to test it and again to fetch it. Any that is
                    // missing stays null.
                    IErrorMessage errorMessageInstance = null;

                    if (null != consumerConfig.GetAttributeSet(typeof(IErrorMessage), false))
                    {
                        errorMessageInstance = consumerConfig.GetAttributeSet(typeof(IErrorMessage), false) as IErrorMessage;
                    }

                    IDoInsert doInsertInstance = null;

                    if (null != consumerConfig.GetAttributeSet(typeof(IDoInsert), false))
                    {
                        doInsertInstance = consumerConfig.GetAttributeSet(typeof(IDoInsert), false) as IDoInsert;
                    }

                    ISchemaName schemaNameInstance = null;

                    if (null != consumerConfig.GetAttributeSet(typeof(ISchemaName), false))
                    {
                        schemaNameInstance = consumerConfig.GetAttributeSet(typeof(ISchemaName), false) as ISchemaName;
                    }

                    ITableName tableNameInstance = null;

                    if (null != consumerConfig.GetAttributeSet(typeof(ITableName), false))
                    {
                        tableNameInstance = consumerConfig.GetAttributeSet(typeof(ITableName), false) as ITableName;
                    }
                    #endregion

                    XmlDocument xdoc = new XmlDocument();

                    XmlNode groupSQLConsumerSetting = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.GroupSQLConsumerSetting, null);

                    #region Version 5.1 changes
                    XmlNode doInsert = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.DoInserts, null);
                    XmlNode tableName = xdoc.CreateNode(XmlNodeType.Element, "TableName", null);
                    XmlNode schema = xdoc.CreateNode(XmlNodeType.Element, "Schema", null);
                    #endregion

                    XmlNode timeStampColumn = xdoc.CreateNode(XmlNodeType.Element, "TimeStampColumn", null);
                    XmlNode timeStampActive = xdoc.CreateNode(XmlNodeType.Element, "TimeStampActive", null);

                    XmlNode multiRowHandlingNode = xdoc.CreateNode(XmlNodeType.Element, DyDatabaseConstants.MultiRowsHandling, null);

                    #region Version 5.1 changes
                    // All four sets are required. If one is missing, Schema, TableName,
                    // MultiRowsHandling and DoInserts are written as empty elements.
                    if ((null != tableNameInstance) &&
                        (null != schemaNameInstance) &&
                        (null != errorMessageInstance) &&
                        (null != doInsertInstance)
                       )
                    {
                        // MultiRowsHandling is 1 only for MessageHandlingAllRows, otherwise 0.
                        multiRowHandlingNode.InnerText = (errorMessageInstance.ErrorMessageHandling == ErrorMessageOptions.MessageHandlingAllRows) ? Convert.ToString(1, CultureInfo.CreateSpecificCulture("en-US")) : Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US"));

                        // DoInserts is "1" when DoInsert is true and "0" otherwise.
                        doInsert.InnerText = (doInsertInstance.DoInsert == true) ? Convert.ToString(1, CultureInfo.CreateSpecificCulture("en-US")) : Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US"));

                        tableName.InnerText = tableNameInstance.Table;
                        schema.InnerText = schemaNameInstance.Schema;
                    }
                    #endregion

                    // A time stamp column that is empty or whitespace only counts as no column.
                    // Then TimeStampColumn is empty and TimeStampActive is "0" whatever Active
                    // holds.
                    if ((null != columnTimeStampInstance) &&
                        (!string.IsNullOrEmpty(columnTimeStampInstance.ColumnForTimeStamp.Trim()))
                       )
                    {
                        // The untrimmed column name is written. Only the emptiness test uses the
                        // trimmed value.
                        timeStampColumn.InnerText = columnTimeStampInstance.ColumnForTimeStamp;
                        timeStampActive.InnerText = (columnTimeStampInstance.Active == true) ? Convert.ToString(1, CultureInfo.CreateSpecificCulture("en-US")) : Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US"));
                    }
                    else
                    {
                        timeStampColumn.InnerText = string.Empty;
                        timeStampActive.InnerText = Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US"));
                    }

                    #region Version 5.1 changes
                    // Element order: Schema, TableName, MultiRowsHandling, DoInserts,
                    // TimeStampColumn, TimeStampActive. Schema comes before TableName here, unlike
                    // in the provider settings.
                    groupSQLConsumerSetting.AppendChild(schema);
                    groupSQLConsumerSetting.AppendChild(tableName);
                    groupSQLConsumerSetting.AppendChild(multiRowHandlingNode);
                    groupSQLConsumerSetting.AppendChild(doInsert);
                    #endregion

                    groupSQLConsumerSetting.AppendChild(timeStampColumn);
                    groupSQLConsumerSetting.AppendChild(timeStampActive);

                    xdoc.AppendChild(groupSQLConsumerSetting);

                    // The GroupSQLConsumerSetting element is returned as the document's only
                    // child.
                    return xdoc.ChildNodes[0];
                }
            }
            catch (Exception ex)
            {
                throw new IdbcsException("DyDB Xml", ex);
            }

            return null;
        }
    }
}
