/*
 * Reads database connection, settings and column-mapping data from XML nodes and writes it into
 * attribute sets of core objects. Each override rejects null arguments with ArgumentNullException,
 * then re-parses the node's OuterXml into a standalone XmlDocument. It reads values from the first
 * element with a given tag name at any depth and copies them into the matching attribute sets. For
 * connection strings, it decrypts the text when the grandparent object's version passes
 * CheckEncryptedVersion, chooses a DatabaseOptions value and normalises the string through
 * ServerConnectionManager. Each method returns true once its key element or its required attribute
 * sets are present, and false otherwise. Exceptions inside a method's try block are rethrown as
 * IdbcsException with the original as the inner exception.
 */
namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Common
{
    using System;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Xml;
    using System.Xml.XPath;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;

    /// <summary>
    /// Each override fills one kind of core object from one XML node. The class holds no fields, so
    /// calls share no state. The settings and mapping methods only write into attribute sets the
    /// object already carries; they never create them.
    /// </summary>
    public class DynamicDBSetXml : BaseSetXmls
    {
        /// <summary>
        /// Returns true as soon as a ProviderSQLString element exists, even when the object has no
        /// IDatabaseProviderConsumerData set to receive the values; returns false when the element
        /// is missing.
        /// </summary>
        public override bool SetProviderCoreObject(ICoreObject providerCoreObject, IXPathNavigable providerXmlNode)
        {
            if (providerCoreObject == null)
            {
                throw new ArgumentNullException("providerCoreObject");
            }

            if (providerXmlNode == null)
            {
                throw new ArgumentNullException("providerXmlNode");
            }

            try
            {
                if (null != providerCoreObject && null != providerXmlNode)
                {
                    XmlDocument providerNode = new XmlDocument();
                    // Re-parsing limits GetElementsByTagName to this node's subtree. The cast
                    // requires the argument to really be an XmlNode; any other IXPathNavigable
                    // throws InvalidCastException, which is wrapped below.
                    providerNode.LoadXml(((XmlNode)providerXmlNode).OuterXml);

                    // read xml data
                    if (providerNode.GetElementsByTagName("ProviderSQLString").Count > 0)
                    {
                        // The first ProviderSQLString in document order wins. An empty element
                        // yields an empty string, which still goes through decryption, type
                        // detection and normalisation.
                        string connectionStr = providerNode.GetElementsByTagName("ProviderSQLString")[0].InnerText;
                        // Decryption depends on the grandparent's ICoreAttributes.Version,
                        // trimmed. If there is no parent, no grandparent, no attribute set or a
                        // null Version, the && chain stops there and the string is used exactly as
                        // read.
                        if (providerCoreObject.GetParent() != null && providerCoreObject.GetParent().GetParent() != null
                                                                   && providerCoreObject.GetParent().GetParent().GetAttributeSet(typeof(ICoreAttributes), false) != null
                                                                   && (providerCoreObject.GetParent().GetParent().GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes).Version != null
                                                                   && CommonHelper.CheckEncryptedVersion((providerCoreObject.GetParent().GetParent().GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes).Version.Trim()))
                        {
                            connectionStr = CommonHelper.SingletonInstance.DecryptString(connectionStr);
                        }

                        // OLEDB is only a starting value; one of the two branches below always
                        // replaces it.
                        DatabaseOptions dbType = DatabaseOptions.OLEDB;
                        // GetElementsByTagName matches whole names only, so a ProviderSQLString
                        // element does not count as a Provider element here.
                        if (providerNode.GetElementsByTagName("Provider").Count > 0 && providerNode.GetElementsByTagName("Provider")[0].Attributes["Type"] != null)
                        {
                            // A Type attribute on the first Provider element takes precedence over
                            // detection. For example, Type="MSSQL" gives DatabaseOptions.MSSQL.
                            // Enum.Parse is case-sensitive and throws ArgumentException for
                            // unknown names, which ends up in IdbcsException.
                            dbType = (DatabaseOptions)Enum.Parse(typeof(DatabaseOptions), providerNode.GetElementsByTagName("Provider")[0].Attributes["Type"].Value);
                        }
                        else
                        {
                            // Without a Type attribute, the type is inferred from the (possibly
                            // decrypted) connection string itself.
                            dbType = ServerConnectionManager.SingletonInstance.DatabaseType(connectionStr);
                        }

                        // Windows authentication stays false for every type except MSSQL. It also
                        // stays false for MSSQL when the string cannot be turned into a builder
                        // and null comes back.
                        bool integratedSecurity = false;
                        if (dbType == DatabaseOptions.MSSQL)
                        {
                            SqlConnectionStringBuilder sqlConnString = ServerConnectionManager.SingletonInstance.SetFieldsOfConnectionString(connectionStr);
                            if (sqlConnString != null)
                            {
                                integratedSecurity = sqlConnString.IntegratedSecurity;
                            }
                        }

                        // This runs after the integrated-security flag is taken, so the flag
                        // reflects the string as read from the XML, not the rewritten one.
                        connectionStr = ServerConnectionManager.SingletonInstance.SetConnectionString(dbType, connectionStr);

                        // Type, string and authentication flag are written together; if the set is
                        // absent, none of them is stored.
                        IDatabaseProviderConsumerData providerSQL = providerCoreObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData)) as IDatabaseProviderConsumerData;
                        if (providerSQL != null)
                        {
                            providerSQL.DatabaseEnum = dbType;
                            providerSQL.ConnectionStr = connectionStr;
                            providerSQL.WindowsAuthentication = integratedSecurity;
                        }

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // ArgumentNullException from the checks above is thrown before the try block and
                // is not wrapped; everything raised inside it is.
                throw new IdbcsException("DyDB Xml", e);
            }

            // Reached only when the node has no ProviderSQLString element.
            return false;
        }

        /// <summary>
        /// Mirrors SetProviderCoreObject for a consumer. The string comes from ConsumerDBString,
        /// and the type from the Type attribute of the first Consumer element. Decryption, type
        /// choice and return rules are the same.
        /// </summary>
        public override bool SetConsumerCoreObject(ICoreObject consumerCoreObject, IXPathNavigable consumerXmlNode)
        {
            if (consumerCoreObject == null)
            {
                throw new ArgumentNullException("consumerCoreObject");
            }

            if (consumerXmlNode == null)
            {
                throw new ArgumentNullException("consumerXmlNode");
            }

            try
            {
                if (null != consumerCoreObject && null != consumerXmlNode)
                {
                    XmlDocument consumerNode = new XmlDocument();
                    consumerNode.LoadXml(((XmlNode)consumerXmlNode).OuterXml);

                    // read xml data
                    if (consumerNode.GetElementsByTagName("ConsumerDBString").Count > 0)
                    {
                        string connectionStr = consumerNode.GetElementsByTagName("ConsumerDBString")[0].InnerText;
                        // The same grandparent version test decides whether the consumer string is
                        // decrypted.
                        if (consumerCoreObject.GetParent() != null && consumerCoreObject.GetParent().GetParent() != null
                                                                   && consumerCoreObject.GetParent().GetParent().GetAttributeSet(typeof(ICoreAttributes), false) != null
                                                                   && (consumerCoreObject.GetParent().GetParent().GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes).Version != null
                                                                   && CommonHelper.CheckEncryptedVersion((consumerCoreObject.GetParent().GetParent().GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes).Version.Trim()))
                        {
                            connectionStr = CommonHelper.SingletonInstance.DecryptString(connectionStr);
                        }

                        DatabaseOptions dbType = DatabaseOptions.OLEDB;
                        // ConsumerDBString is not matched by the tag name Consumer, so only a real
                        // Consumer element can supply the Type attribute.
                        if (consumerNode.GetElementsByTagName("Consumer").Count > 0 && consumerNode.GetElementsByTagName("Consumer")[0].Attributes["Type"] != null)
                        {
                            dbType = (DatabaseOptions)Enum.Parse(typeof(DatabaseOptions), consumerNode.GetElementsByTagName("Consumer")[0].Attributes["Type"].Value);
                        }
                        else
                        {
                            dbType = ServerConnectionManager.SingletonInstance.DatabaseType(connectionStr);
                        }

                        bool integratedSecurity = false;
                        if (dbType == DatabaseOptions.MSSQL)
                        {
                            // For MSSQL, the builder's IntegratedSecurity value becomes the
                            // WindowsAuthentication flag.
                            SqlConnectionStringBuilder sqlConnString = ServerConnectionManager.SingletonInstance.SetFieldsOfConnectionString(connectionStr);
                            if (sqlConnString != null)
                            {
                                integratedSecurity = sqlConnString.IntegratedSecurity;
                            }
                        }

                        connectionStr = ServerConnectionManager.SingletonInstance.SetConnectionString(dbType, connectionStr);

                        IDatabaseProviderConsumerData consumerSQL = consumerCoreObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData)) as IDatabaseProviderConsumerData;
                        if (consumerSQL != null)
                        {
                            consumerSQL.DatabaseEnum = dbType;
                            consumerSQL.ConnectionStr = connectionStr;
                            consumerSQL.WindowsAuthentication = integratedSecurity;
                        }

                        // True even when the object lacks the data set and nothing was stored.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new IdbcsException("DyDB Xml", e);
            }

            return false;
        }

        // Settings
        public override bool SetProviderSettingsCoreObject(ICoreObject settingsCoreObject, IXPathNavigable settingsXmlNode)
        {
            // Fills schema, table, an optional multi-row option, trigger provider and WHERE
            // statement. Each value is read only if its element is present, so missing elements
            // keep earlier values. ISchemaName and ITableName are required; without either, the
            // XML is parsed but nothing is read and false is returned.
            if (settingsCoreObject == null)
            {
                throw new ArgumentNullException("settingsCoreObject");
            }

            if (settingsXmlNode == null)
            {
                throw new ArgumentNullException("settingsXmlNode");
            }

            try
            {
                if (null != settingsCoreObject && null != settingsXmlNode)
                {
                    XmlDocument providerSettingsNode = new XmlDocument();
                    providerSettingsNode.LoadXml(((XmlNode)settingsXmlNode).OuterXml);

                    ISchemaName schema = settingsCoreObject.GetAttributeSet(typeof(ISchemaName), false) as ISchemaName;
                    ITableName table = settingsCoreObject.GetAttributeSet(typeof(ITableName), false) as ITableName;
                    // The multi-row set is optional; its element is skipped when the set is
                    // absent.
                    IMultiRowHandling multirow = settingsCoreObject.GetAttributeSet(typeof(IMultiRowHandling), false) as IMultiRowHandling;

                    if (schema != null && table != null)
                    {
                        // read xml data
                        if (providerSettingsNode.GetElementsByTagName("Schema").Count > 0)
                        {
                            schema.Schema = providerSettingsNode.GetElementsByTagName("Schema")[0].InnerText;
                        }

                        if (providerSettingsNode.GetElementsByTagName("TableName").Count > 0)
                        {
                            table.Table = providerSettingsNode.GetElementsByTagName("TableName")[0].InnerText;
                        }

                        if (multirow != null && providerSettingsNode.GetElementsByTagName("MultiRowsHandling").Count > 0)
                        {
                            // The text is parsed as Int16 using en-US rules and cast to
                            // ResultOptions, so "1" gives (ResultOptions)1. Non-numeric text
                            // throws FormatException and values outside the Int16 range throw
                            // OverflowException; both are wrapped below.
                            multirow.ResultOption = (ResultOptions)Convert.ToInt16(providerSettingsNode.GetElementsByTagName("MultiRowsHandling")[0].InnerText, CultureInfo.CreateSpecificCulture("en-US"));
                        }

                        if (providerSettingsNode.GetElementsByTagName("TriggerProvider").Count > 0)
                        {
                            // Only the first TriggerProvider element is passed on. It comes from
                            // the re-parsed copy, not the caller's node, and is read into the same
                            // core object.
                            TriggerProvider.ReadTriggerProviderNode(settingsCoreObject, providerSettingsNode.GetElementsByTagName("TriggerProvider")[0]);
                        }

                        // SQLGroup
                        if (providerSettingsNode.GetElementsByTagName("SQLGroup").Count > 0)
                        {
                            // The first SQLGroup element is handed to WhereStatement to fill the
                            // WHERE statement data on this same settings object.
                            WhereStatement.SetWhereStatementCoreObject(settingsCoreObject, providerSettingsNode.GetElementsByTagName("SQLGroup")[0]);
                        }

                        // Returns true whenever schema and table sets exist, even if the XML held
                        // none of the elements.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new IdbcsException("DyDB Xml", e);
            }

            return false;
        }

        // Mapping
        public override bool SetProviderConnectionCoreObject(ICoreObject providerConnectionCoreObject, IXPathNavigable providerConnectionXmlNode)
        {
            // Reads one provider column mapping in one of two forms, told apart by a
            // DataDescProviderSQL or a DataDescProviderDA element. The SQL form is tested first,
            // so a node containing both is read as SQL. The attribute lookups run before the try
            // block, so exceptions from them are not wrapped.
            if (providerConnectionCoreObject == null)
            {
                throw new ArgumentNullException("providerConnectionCoreObject");
            }

            if (providerConnectionXmlNode == null)
            {
                throw new ArgumentNullException("providerConnectionXmlNode");
            }

            if (null != providerConnectionCoreObject && null != providerConnectionXmlNode)
            {
                // Each lookup calls GetAttributeSet twice, once to test for the set and once to
                // cast it; the as-cast leaves the variable null if the set is of another type.
                IColumnName columnName = null;
                if (providerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false) != null)
                {
                    columnName = providerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false) as IColumnName;
                }

                IDataType dataType = null;
                if (providerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false) != null)
                {
                    dataType = providerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false) as IDataType;
                }

                IOPCConnection opcConnection = null;
                if (providerConnectionCoreObject.GetAttributeSet(typeof(IOPCConnection), false) != null)
                {
                    opcConnection = providerConnectionCoreObject.GetAttributeSet(typeof(IOPCConnection), false) as IOPCConnection;
                }

                IArrayType arrayType = null;
                if (providerConnectionCoreObject.GetAttributeSet(typeof(IArrayType), false) != null)
                {
                    arrayType = providerConnectionCoreObject.GetAttributeSet(typeof(IArrayType), false) as IArrayType;
                }

                try
                {
                    // All four sets are required even for the SQL form, which uses only column
                    // name and data type. If any set is missing, the XML is not parsed and false
                    // is returned.
                    if (columnName != null && dataType != null && arrayType != null && opcConnection != null)
                    {
                        XmlDocument providerConnectionXml = new XmlDocument();
                        providerConnectionXml.LoadXml(((XmlNode)providerConnectionXmlNode).OuterXml);

                        // Read xml
                        if (providerConnectionXml.GetElementsByTagName("DataDescProviderSQL").Count > 0)
                        {
                            if (providerConnectionXml.GetElementsByTagName("DataColumn").Count > 0)
                            {
                                columnName.ColumnName = providerConnectionXml.GetElementsByTagName("DataDescProviderSQL")[0].InnerText;
                            }

                            if (providerConnectionXml.GetElementsByTagName("DataType").Count > 0)
                            {
                                // The DataType text is parsed as Int32 and turned into a type name
                                // by ServerConnectionManager.DataTypeString.
                                dataType.DataType = ServerConnectionManager.SingletonInstance.DataTypeString(Convert.ToInt32(providerConnectionXml.GetElementsByTagName("DataType")[0].InnerText, CultureInfo.CreateSpecificCulture("en-US")));
                            }
                        }
                        else if (providerConnectionXml.GetElementsByTagName("DataDescProviderDA").Count > 0)
                        {
                            // The value 8 is used when the node has no DataType element.
                            int dataTypeInt = 8;
                            if (providerConnectionXml.GetElementsByTagName("ItemID").Count > 0)
                            {
                                columnName.ColumnName = providerConnectionXml.GetElementsByTagName("ItemID")[0].InnerText;
                            }

                            if (providerConnectionXml.GetElementsByTagName("DataType").Count > 0)
                            {
                                // Unlike the SQL form, this parse uses Convert.ToInt16, so values
                                // above 32767 throw OverflowException, which is wrapped below.
                                dataTypeInt = Convert.ToInt16(providerConnectionXml.GetElementsByTagName("DataType")[0].InnerText, CultureInfo.CreateSpecificCulture("en-US"));
                            }

                            // Set for the DA form whether or not ItemID or DataType were found.
                            // The SQL form never touches IsOPCConnection or ArrayType, so their
                            // earlier values stay.
                            opcConnection.IsOPCConnection = true;
                            // Values above 8192 carry an array marker. For example, 8200 becomes 8
                            // with ArrayType set true, while exactly 8192 is passed on unchanged.
                            // ArrayType is never set back to false here.
                            if (dataTypeInt > 8192)
                            {
                                dataTypeInt = dataTypeInt - 8192;
                                arrayType.ArrayType = true;
                            }

                            dataType.DataType = ServerConnectionManager.SingletonInstance.DataTypeString(dataTypeInt);
                        }

                        // True whenever the four sets exist, even if neither description element
                        // was present.
                        return true;
                    }
                }
                catch (Exception e)
                {
                    throw new IdbcsException("DyDB Xml", e);
                }
            }

            // Reached when at least one of the four attribute sets is missing.
            return false;
        }

        /// <summary>
        /// Reads one consumer column mapping: the column name from DataColumn and the type name
        /// from DataType. It may also mark the column as a WHERE column from the
        /// DataDescConsumerSQL element. IColumnName, IDataType and IActiveConsumer must all be
        /// present; otherwise false is returned without parsing.
        /// </summary>
        public override bool SetConsumerConnectionCoreObject(ICoreObject consumerConnectionCoreObject, IXPathNavigable consumerConnectionXmlNode)
        {
            if (consumerConnectionCoreObject == null)
            {
                throw new ArgumentNullException("consumerConnectionCoreObject");
            }

            if (consumerConnectionXmlNode == null)
            {
                throw new ArgumentNullException("consumerConnectionXmlNode");
            }

            try
            {
                if (null != consumerConnectionCoreObject && null != consumerConnectionXmlNode)
                {
                    XmlDocument consumerConnectionNode = null;

                    IColumnName columnName = null;
                    if (consumerConnectionCoreObject.GetAttributeSet(typeof(IColumnName), false) != null)
                    {
                        columnName = consumerConnectionCoreObject.GetAttributeSet(typeof(IColumnName)) as IColumnName;
                    }

                    IDataType dataType = null;
                    if (consumerConnectionCoreObject.GetAttributeSet(typeof(IDataType), false) != null)
                    {
                        dataType = consumerConnectionCoreObject.GetAttributeSet(typeof(IDataType)) as IDataType;
                    }

                    IActiveConsumer activeConsumer = null;
                    if (consumerConnectionCoreObject.GetAttributeSet(typeof(IActiveConsumer), false) != null)
                    {
                        activeConsumer = consumerConnectionCoreObject.GetAttributeSet(typeof(IActiveConsumer), false) as IActiveConsumer;
                    }

                    if (columnName != null && dataType != null && activeConsumer != null)
                    {
                        // The XML is parsed only after the three sets are confirmed, so a call
                        // that returns false never parses it.
                        consumerConnectionNode = new XmlDocument();
                        consumerConnectionNode.LoadXml(((XmlNode)consumerConnectionXmlNode).OuterXml);

                        // Read xml
                        if (consumerConnectionNode.GetElementsByTagName("DataColumn").Count > 0)
                        {
                            // Here the column name comes from the DataColumn element's own text.
                            columnName.ColumnName = consumerConnectionNode.GetElementsByTagName("DataColumn")[0].InnerText;
                        }

                        if (consumerConnectionNode.GetElementsByTagName("DataType").Count > 0)
                        {
                            // Parsed as Int32 with en-US rules, the same as the provider SQL form.
                            dataType.DataType = ServerConnectionManager.SingletonInstance.DataTypeString(Convert.ToInt32(consumerConnectionNode.GetElementsByTagName("DataType")[0].InnerText, CultureInfo.CreateSpecificCulture("en-US")));
                        }

                        if (consumerConnectionNode.GetElementsByTagName("DataDescConsumerSQL").Count > 0)
                        {
                            // Only the first DataDescConsumerSQL element is examined; without a
                            // WhereStatement attribute, ActiveConsumer keeps its value.
                            XmlNode nodeData = consumerConnectionNode.GetElementsByTagName("DataDescConsumerSQL")[0];
                            if (nodeData.Attributes["WhereStatement"] != null)
                            {
                                // Only the exact text "-1" marks the column as WHERE column. Any other
                                // value leaves ActiveConsumer unchanged rather than resetting it.
                                if (nodeData.Attributes["WhereStatement"].Value == Convert.ToString(-1, CultureInfo.CreateSpecificCulture("en-US")))
                                {
                                    activeConsumer.ActiveConsumer = ActiveConsumerView.WhereStatement;
                                }
                            }
                        }

                        // Returns true once the three sets exist, whatever elements the XML
                        // contained.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new IdbcsException("DyDB Xml", e);
            }

            return false;
        }

        /// <summary>
        /// Reads consumer settings: time stamp column, multi-row error handling, insert flag,
        /// schema and table. ITableName, ISchemaName, IErrorMessage and IDoInsert are required.
        /// IColumnTimeStamp is optional and used only when the time stamp is active.
        /// </summary>
        public override bool SetConsumerSettingsCoreObject(ICoreObject consumerConfigCoreObject, IXPathNavigable consumerSettingsXmlNode)
        {
            if (consumerConfigCoreObject == null)
            {
                throw new ArgumentNullException("consumerConfigCoreObject");
            }

            if (consumerSettingsXmlNode == null)
            {
                throw new ArgumentNullException("consumerSettingsXmlNode");
            }

            try
            {
                if (null != consumerConfigCoreObject && null != consumerSettingsXmlNode)
                {
                    // The time stamp set is not required; if it is absent, TimeStampColumn is
                    // skipped and no error is raised.
                    IColumnTimeStamp timeStamp = consumerConfigCoreObject.GetAttributeSet(typeof(IColumnTimeStamp), false) as IColumnTimeStamp;
                    IErrorMessage errorMessage = null;
                    if (consumerConfigCoreObject.GetAttributeSet(typeof(IErrorMessage), false) != null)
                    {
                        errorMessage = consumerConfigCoreObject.GetAttributeSet(typeof(IErrorMessage), false) as IErrorMessage;
                    }

                    IDoInsert insert = null;
                    if (consumerConfigCoreObject.GetAttributeSet(typeof(IDoInsert), false) != null)
                    {
                        insert = consumerConfigCoreObject.GetAttributeSet(typeof(IDoInsert), false) as IDoInsert;
                    }

                    ISchemaName schema = null;
                    if (consumerConfigCoreObject.GetAttributeSet(typeof(ISchemaName), false) != null)
                    {
                        schema = consumerConfigCoreObject.GetAttributeSet(typeof(ISchemaName), false) as ISchemaName;
                    }

                    ITableName table = null;
                    if (consumerConfigCoreObject.GetAttributeSet(typeof(ITableName), false) != null)
                    {
                        table = consumerConfigCoreObject.GetAttributeSet(typeof(ITableName), false) as ITableName;
                    }

                    if (table != null && schema != null && errorMessage != null && insert != null)
                    {
                        XmlDocument consumerSettingsNode = new XmlDocument();
                        consumerSettingsNode.LoadXml(((XmlNode)consumerSettingsXmlNode).OuterXml);

                        // read xml data
                        if (consumerSettingsNode.GetElementsByTagName("TimeStampActive").Count > 0)
                        {
                            // The text is compared with "1", so "true" or " 1" does not activate
                            // the time stamp. Active is set only when a TimeStampColumn element
                            // also exists, and it is never cleared here.
                            if (consumerSettingsNode.GetElementsByTagName("TimeStampActive")[0].InnerText == Convert.ToString(1, CultureInfo.CreateSpecificCulture("en-US")))
                            {
                                if (consumerSettingsNode.GetElementsByTagName("TimeStampColumn").Count > 0 && timeStamp != null)
                                {
                                    timeStamp.ColumnForTimeStamp = consumerSettingsNode.GetElementsByTagName("TimeStampColumn")[0].InnerText;
                                    timeStamp.Active = true;
                                }
                            }
                        }

                        if (consumerSettingsNode.GetElementsByTagName("MultiRowsHandling").Count > 0)
                        {
                            // "0" selects first-row handling; any other text, empty included,
                            // selects all rows. So whenever the element is present, a value is
                            // always set.
                            if (consumerSettingsNode.GetElementsByTagName("MultiRowsHandling")[0].InnerText == Convert.ToString(0, CultureInfo.CreateSpecificCulture("en-US")))
                            {
                                errorMessage.ErrorMessageHandling = ErrorMessageOptions.MessageHandlingFirstRow;
                            }
                            else
                            {
                                errorMessage.ErrorMessageHandling = ErrorMessageOptions.MessageHandlingAllRows;
                            }
                        }

                        if (consumerSettingsNode.GetElementsByTagName("DoInserts").Count > 0)
                        {
                            // Only the exact text "1" sets DoInsert; no value in this method sets
                            // it back to false.
                            if (consumerSettingsNode.GetElementsByTagName("DoInserts")[0].InnerText == Convert.ToString(1, CultureInfo.CreateSpecificCulture("en-US")))
                            {
                                insert.DoInsert = true;
                            }
                        }

                        if (consumerSettingsNode.GetElementsByTagName("Schema").Count > 0)
                        {
                            // Schema and table names are copied verbatim, so an empty element
                            // stores an empty name.
                            schema.Schema = consumerSettingsNode.GetElementsByTagName("Schema")[0].InnerText;
                        }

                        if (consumerSettingsNode.GetElementsByTagName("TableName").Count > 0)
                        {
                            table.Table = consumerSettingsNode.GetElementsByTagName("TableName")[0].InnerText;
                        }

                        // True once the four required sets exist, even if none of the elements
                        // were present.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Parse failures and errors from the attribute setters reach the caller as
                // IdbcsException with the original as the inner exception.
                throw new IdbcsException("DyDB Xml", e);
            }

            return false;
        }
    }
}
