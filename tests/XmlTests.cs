/*
 * Round-trips the provider and consumer configurations through XML. DynamicDBGetXml turns
 * attribute sets into XmlNodes, and DynamicDBSetXml writes nodes back into attribute sets.
 * Provider and Consumer build fully filled projects. Save joins the nodes in a fixed order: main
 * node, settings node, then one node per child column. The load tests feed these nodes back,
 * picked by element name. Connection strings are compared after CommonHelper's DecryptString,
 * while the exact expected XML text pins element order, attributes and numeric codes.
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Common;
using Xunit;

namespace DyDatabase.Tests
{
    /// <summary>Saving and loading the provider and consumer configuration as XML.</summary>
    public class XmlTests
    {
        private const string ConnectionString = "Data Source=plantdb;Initial Catalog=plant;User ID=op;Password=secret";
        /// <summary>
        /// This is ConnectionString with its last ";"-separated part dropped. Saved strings are
        /// expected in this form unless EnableSavePwd is set.
        /// </summary>
        private const string WithoutPassword = "Data Source=plantdb;Initial Catalog=plant;User ID=op";

        /// <summary>
        /// Both are fresh for each test, because xUnit creates a new class instance for every test.
        /// </summary>
        private readonly DynamicDBGetXml m_Get = new DynamicDBGetXml();
        private readonly DynamicDBSetXml m_Set = new DynamicDBSetXml();

        private static XmlNode Node(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            // The root element is returned, so callers' relative XPath such as "Consumer" or
            // "TableName" starts from it.
            return document.DocumentElement;
        }

        private static string Decrypted(XmlNode node, string element)
        {
            // The "//" path searches the whole owning document whatever node is given, so the
            // element is found at any depth. A missing element yields null and fails the test with
            // an exception.
            return CommonHelper.SingletonInstance.DecryptString(node.SelectSingleNode("//" + element).InnerText);
        }

        private static Project Provider()
        {
            Project project = new Project();
            IDatabaseProviderConsumerData data = Project.Set<IDatabaseProviderConsumerData>(project.Provider);
            data.DatabaseEnum = DatabaseOptions.MSSQL;
            data.ConnectionStr = ConnectionString;
            ISettingsData settings = Project.Set<ISettingsData>(project.Settings);
            settings.TriggerServer = "OPC.Server.1";
            settings.TriggerItem = "Line1.Trigger";
            settings.WhereStatement = "Qty > 5";
            Project.Set<ISchemaName>(project.Settings).Schema = "dbo";
            Project.Set<ITableName>(project.Settings).Table = "Orders";
            Project.Set<IMultiRowHandling>(project.Settings).ResultOption = ResultOptions.AllRows;
            // The SQL column is added before the OPC column. SavesProvider relies on this order
            // through Children[0] and Children[1].
            CoreObject sqlColumn = project.AddProviderConnection();
            Project.Set<IColumnName>(sqlColumn).ColumnName = "Qty";
            Project.Set<IDataType>(sqlColumn).DataType = "Long";
            CoreObject opcColumn = project.AddProviderConnection();
            Project.Set<IColumnName>(opcColumn).ColumnName = "Line1.Values";
            Project.Set<IDataType>(opcColumn).DataType = "Float";
            Project.Set<IOPCConnection>(opcColumn).IsOPCConnection = true;
            Project.Set<IArrayType>(opcColumn).ArrayType = true;
            return project;
        }

        private static Project Consumer(ErrorMessageOptions errorHandling)
        {
            Project project = new Project();
            IDatabaseProviderConsumerData data = Project.Set<IDatabaseProviderConsumerData>(project.Consumer);
            data.DatabaseEnum = DatabaseOptions.MSSQL;
            data.ConnectionStr = ConnectionString;
            Project.Set<ISchemaName>(project.Consumer).Schema = "dbo";
            Project.Set<ITableName>(project.Consumer).Table = "Results";
            Project.Set<IErrorMessage>(project.Consumer).ErrorMessageHandling = errorHandling;
            Project.Set<IDoInsert>(project.Consumer).DoInsert = true;
            Project.Set<IColumnTimeStamp>(project.Consumer).ColumnForTimeStamp = "Stamp";
            Project.Set<IColumnTimeStamp>(project.Consumer).Active = true;
            // The mapped column comes first and the WHERE column second. LoadsConsumer picks index
            // 1 for the WHERE one.
            CoreObject mapped = project.AddConsumerConnection();
            Project.Set<IColumnName>(mapped).ColumnName = "Result";
            Project.Set<IDataType>(mapped).DataType = "Double";
            CoreObject where = project.AddConsumerConnection();
            Project.Set<IColumnName>(where).ColumnName = "OrderId";
            Project.Set<IDataType>(where).DataType = "Long";
            Project.Set<IActiveConsumer>(where).ActiveConsumer = ActiveConsumerView.WhereStatement;
            return project;
        }

        /// <summary>The whole configuration of a project's provider, or consumer, as text.</summary>
        private string Save(Project project, bool consumer)
        {
            string xml;
            if (consumer)
            {
                // The consumer's settings node is read from the Consumer object itself. Its
                // columns are the Consumer's children.
                xml = ((XmlNode)m_Get.GetConsumerXmlNode(project.Consumer)).OuterXml + ((XmlNode)m_Get.GetConsumerSettingsXmlNode(project.Consumer)).OuterXml;
                foreach (CoreObject column in project.Consumer.Children)
                {
                    xml += ((XmlNode)m_Get.GetConsumerConnectionXmlNode(column)).OuterXml;
                }
            }
            else
            {
                // On the provider side, settings and columns live on the Settings object beneath
                // the Provider.
                xml = ((XmlNode)m_Get.GetProviderXmlNode(project.Provider)).OuterXml + ((XmlNode)m_Get.GetProviderSettingsXmlNode(project.Settings)).OuterXml;
                foreach (CoreObject column in project.Settings.Children)
                {
                    xml += ((XmlNode)m_Get.GetProviderConnectionXmlNode(column)).OuterXml;
                }
            }

            // The text keeps a stable order, so SaveLoadSaveGivesSameXml can compare two saves as
            // plain strings.
            return xml;
        }

        [Fact]
        public void SavesProvider()
        {
            Project project = Provider();

            XmlNode provider = (XmlNode)m_Get.GetProviderXmlNode(project.Provider);
            Assert.Equal("MSSQL", provider.Attributes["Type"].Value);
            Assert.Equal("SITBPSQL.IDBProvider", provider.Attributes["ProgID"].Value);
            Assert.Equal(WithoutPassword, Decrypted(provider, "ProviderSQLString"));
            Project.Set<IDatabaseProviderConsumerData>(project.Provider).EnableSavePwd = true;
            // Asking for the node again after EnableSavePwd is set gives the full string, password
            // included.
            Assert.Equal(ConnectionString, Decrypted((XmlNode)m_Get.GetProviderXmlNode(project.Provider), "ProviderSQLString"));

            XmlNode settings = (XmlNode)m_Get.GetProviderSettingsXmlNode(project.Settings);
            Assert.Equal("Orders", settings.SelectSingleNode("TableName").InnerText);
            Assert.Equal("dbo", settings.SelectSingleNode("Schema").InnerText);
            Assert.Equal("OPC.Server.1", settings.SelectSingleNode("TriggerProvider/Provider/@ProgID").Value);
            Assert.Equal("Line1.Trigger", settings.SelectSingleNode("TriggerProvider/Group/ItemID").InnerText);
            Assert.Equal("Orders", settings.SelectSingleNode("TriggerProvider/Group/SQLGroup/@Table").Value);
            Assert.Equal("Qty > 5", settings.SelectSingleNode("TriggerProvider/Group/SQLGroup/WhereStatement").InnerText);
            // The AllRows result option is written as "1".
            Assert.Equal("1", settings.SelectSingleNode("MultiRowsHandling").InnerText);

            // A column without the OPC flag is written as DataColumn with its SQL name. The exact
            // text also fixes the element order and the DataType code.
            Assert.Equal("<DataColumn><DataDescProviderSQL>Qty</DataDescProviderSQL><DataType>3</DataType></DataColumn>", ((XmlNode)m_Get.GetProviderConnectionXmlNode(project.Settings.Children[0])).OuterXml);
            // With the OPC flag set, the same kind of column becomes DataDescProviderDA, and the
            // column name is written as ItemID.
            Assert.Equal("<DataDescProviderDA><ItemID>Line1.Values</ItemID><DataType>8196</DataType></DataDescProviderDA>", ((XmlNode)m_Get.GetProviderConnectionXmlNode(project.Settings.Children[1])).OuterXml);
        }

        [Fact]
        public void SavesConsumer()
        {
            Project project = Consumer(ErrorMessageOptions.MessageHandlingFirstRow);

            XmlNode consumer = (XmlNode)m_Get.GetConsumerXmlNode(project.Consumer);
            Assert.Equal("SITBCSQL.IDBConsumer", consumer.Attributes["ProgID"].Value);
            Assert.Equal(WithoutPassword, Decrypted(consumer, "ConsumerDBString"));

            // The exact text pins the order of the consumer settings, with DoInsert and the active
            // time stamp both written as "1".
            Assert.Equal(
                "<GroupSQLConsumerSetting><Schema>dbo</Schema><TableName>Results</TableName><MultiRowsHandling>0</MultiRowsHandling><DoInserts>1</DoInserts><TimeStampColumn>Stamp</TimeStampColumn><TimeStampActive>1</TimeStampActive></GroupSQLConsumerSetting>",
                ((XmlNode)m_Get.GetConsumerSettingsXmlNode(project.Consumer)).OuterXml);
            Project.Set<IErrorMessage>(project.Consumer).ErrorMessageHandling = ErrorMessageOptions.MessageHandlingAllRows;
            // On the consumer, FirstRow was written as "0" and AllRows is written as "1".
            Assert.Equal("1", ((XmlNode)m_Get.GetConsumerSettingsXmlNode(project.Consumer)).SelectSingleNode("MultiRowsHandling").InnerText);

            Assert.Equal("<DataDescConsumerSQL WhereStatement=\"0\"><DataColumn>Result</DataColumn><DataType>5</DataType></DataDescConsumerSQL>", ((XmlNode)m_Get.GetConsumerConnectionXmlNode(project.Consumer.Children[0])).OuterXml);
            // The WhereStatement attribute tells the two columns apart: "0" for a mapped column
            // and "-1" for a WHERE column.
            Assert.Equal("<DataDescConsumerSQL WhereStatement=\"-1\"><DataColumn>OrderId</DataColumn><DataType>3</DataType></DataDescConsumerSQL>", ((XmlNode)m_Get.GetConsumerConnectionXmlNode(project.Consumer.Children[1])).OuterXml);
        }

        [Fact]
        public void LoadsProviderDecryptedFromVersion51()
        {
            string encrypted = CommonHelper.SingletonInstance.EncryptString("Data Source=plantdb;Integrated Security=True");
            // Here the string sits inside ConfigProviderSQL, and only Type is set on the Provider
            // element.
            XmlNode node = Node("<Provider Type=\"MSSQL\"><ConfigProviderSQL><ProviderSQLString>" + encrypted + "</ProviderSQLString></ConfigProviderSQL></Provider>");

            Project project = new Project();
            Assert.True(m_Set.SetProviderCoreObject(project.Provider, node));
            IDatabaseProviderConsumerData data = Project.Set<IDatabaseProviderConsumerData>(project.Provider);
            Assert.Equal("Data Source=plantdb;Integrated Security=True", data.ConnectionStr);
            // Loading decrypts the string, and Integrated Security=True in it turns on
            // WindowsAuthentication.
            Assert.True(data.WindowsAuthentication);

            Project older = new Project();
            Project.Set<ICoreAttributes>(older.Root).Version = "5.0";
            m_Set.SetProviderCoreObject(older.Provider, node);
            // With the root's Version set to "5.0", the loaded string is stored as it stands,
            // still encrypted.
            Assert.Equal(encrypted, Project.Set<IDatabaseProviderConsumerData>(older.Provider).ConnectionStr);
        }

        [Fact]
        public void LoadsDatabaseTypeFromTypeBeforeConnectionString()
        {
            Project project = new Project();
            // Version "5.0" makes the plain strings below load unchanged, so only the type
            // detection is tested.
            Project.Set<ICoreAttributes>(project.Root).Version = "5.0";
            IDatabaseProviderConsumerData data = Project.Set<IDatabaseProviderConsumerData>(project.Provider);

            m_Set.SetProviderCoreObject(project.Provider, Node("<Provider Type=\"OLEDB\"><ProviderSQLString>Data Source=plantdb</ProviderSQLString></Provider>"));
            Assert.Equal(DatabaseOptions.OLEDB, data.DatabaseEnum);
            m_Set.SetProviderCoreObject(project.Provider, Node("<Provider><ProviderSQLString>Data Source=plantdb</ProviderSQLString></Provider>"));
            // Without a Type attribute, a plain string gives MSSQL, while a string starting with
            // "Provider=" gives OLEDB.
            Assert.Equal(DatabaseOptions.MSSQL, data.DatabaseEnum);
            m_Set.SetProviderCoreObject(project.Provider, Node("<Provider><ProviderSQLString>Provider=SQLOLEDB;Data Source=plantdb</ProviderSQLString></Provider>"));
            Assert.Equal(DatabaseOptions.OLEDB, data.DatabaseEnum);

            // A Type value outside the known options is refused with IdbcsException.
            Assert.Throws<IdbcsException>(() => m_Set.SetProviderCoreObject(project.Provider, Node("<Provider Type=\"Oracle\"><ProviderSQLString>Data Source=plantdb</ProviderSQLString></Provider>")));
        }

        [Fact]
        public void LoadsConsumer()
        {
            string saved = Save(Consumer(ErrorMessageOptions.MessageHandlingAllRows), true);
            // The saved nodes are wrapped in one root, so each can be picked by element name.
            XmlNode file = Node("<DyDatabase>" + saved + "</DyDatabase>");

            Project project = new Project();
            CoreObject where = project.AddConsumerConnection();
            Assert.True(m_Set.SetConsumerCoreObject(project.Consumer, file.SelectSingleNode("Consumer")));
            Assert.True(m_Set.SetConsumerSettingsCoreObject(project.Consumer, file.SelectSingleNode("GroupSQLConsumerSetting")));
            // Index 1 is the WHERE column, since Consumer adds it second.
            Assert.True(m_Set.SetConsumerConnectionCoreObject(where, file.SelectNodes("DataDescConsumerSQL")[1]));

            // The string was saved without EnableSavePwd, so the loaded value has no password.
            Assert.Equal(WithoutPassword, Project.Set<IDatabaseProviderConsumerData>(project.Consumer).ConnectionStr);
            Assert.Equal(ErrorMessageOptions.MessageHandlingAllRows, Project.Set<IErrorMessage>(project.Consumer).ErrorMessageHandling);
            Assert.Equal("Stamp", Project.Set<IColumnTimeStamp>(project.Consumer).ColumnForTimeStamp);
            Assert.Equal("OrderId", Project.Set<IColumnName>(where).ColumnName);
            Assert.Equal(ActiveConsumerView.WhereStatement, Project.Set<IActiveConsumer>(where).ActiveConsumer);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SaveLoadSaveGivesSameXml(bool consumer)
        {
            // Each side's Save yields only that side's nodes, so the loop below sees provider or
            // consumer elements, never both.
            string saved = Save(consumer ? Consumer(ErrorMessageOptions.MessageHandlingAllRows) : Provider(), consumer);
            XmlNode file = Node("<DyDatabase>" + saved + "</DyDatabase>");

            Project project = new Project();
            CoreObject owner = consumer ? project.Consumer : project.Settings;
            foreach (XmlNode node in file.ChildNodes)
            {
                switch (node.Name)
                {
                    // Nodes are applied in file order, and each column node gets a newly added
                    // column, so the children come back in the saved order.
                    case "Provider": m_Set.SetProviderCoreObject(project.Provider, node); break;
                    case "GroupSQLSetting": m_Set.SetProviderSettingsCoreObject(project.Settings, node); break;
                    case "Consumer": m_Set.SetConsumerCoreObject(project.Consumer, node); break;
                    case "GroupSQLConsumerSetting": m_Set.SetConsumerSettingsCoreObject(project.Consumer, node); break;
                    case "DataDescConsumerSQL": m_Set.SetConsumerConnectionCoreObject(project.AddConsumerConnection(), node); break;
                    // Every other element is a provider column, either DataColumn or
                    // DataDescProviderDA.
                    default: m_Set.SetProviderConnectionCoreObject(project.AddProviderConnection(), node); break;
                }
            }

            // Equal text shows that loading kept every value and code the save wrote, including
            // column order.
            Assert.Equal(saved, Save(project, consumer));
        }
    }
}
