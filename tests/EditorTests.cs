/*
 * Drives the plug-in's editors the way a user would, inside a real shown form: it runs edit
 * commands through the command targets from the shared registration, types into fields, picks
 * combo items and switches tabs. It then reads the attribute sets back through Project.Set to
 * check what each edit stored. xUnit builds a new instance for each test, so every test gets a
 * fresh Project, Form and EditorArea. Edit passes the area in the command's "EditorFrameGroup"
 * argument, so the target opens its views there. Field finds a control by the label placed just
 * before it, so the tests depend on each view's child order.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Xunit;

namespace DyDatabase.Tests
{
    /// <summary>The editors, opened through the command targets in a shown editor area and used as a user would.</summary>
    public sealed class EditorTests : IDisposable
    {
        /// <summary>
        /// A fresh object tree for each test. Every CoreObject the test edits is created under it
        /// or under its Root.
        /// </summary>
        private readonly Project m_Project = new Project();
        /// <summary>
        /// Shown in the constructor, so the editor area lives in a visible window for the whole
        /// test. Dispose releases it together with the area it holds.
        /// </summary>
        private readonly Form m_Window = new Form();
        /// <summary>
        /// Set in the constructor and replaced only by UseRegistration, so it is never null while a
        /// test runs.
        /// </summary>
        private EditorArea m_Area;

        public EditorTests()
        {
            // The area is placed in the form before Show, so it is docked and sized when the
            // window first appears.
            UseRegistration(Project.Registration);
            m_Window.Show();
        }

        public void Dispose()
        {
            m_Window.Dispose();
        }

        /// <summary>
        /// Clearing first leaves exactly one area in the window.
        /// OpensNoViewThatTheRegistrationLacks calls this again with a rewritten registration.
        /// </summary>
        private void UseRegistration(Registration registration)
        {
            m_Window.Controls.Clear();
            m_Area = new EditorArea(registration) { Dock = DockStyle.Fill };
            m_Window.Controls.Add(m_Area);
        }

        /// <summary>
        /// With no selection the command carries the edited object alone; an explicit selection
        /// lets tests send a non-object or two objects. The target always comes from the shared
        /// Project.Registration by the object's TypeName, even after UseRegistration has given the
        /// area another registration. Only the return code is kept.
        /// </summary>
        private CommandReturnCodes Edit(CoreObject coreObject, string commandId = "Application.EditObject", params object[] selection)
        {
            Command command = new Command(commandId, selection.Length == 0 ? new object[] { coreObject } : selection);
            command.Arguments["EditorFrameGroup"] = m_Area;
            return Project.Registration.CommandTarget(coreObject.TypeName).Execute(command).ReturnCode;
        }

        /// <summary>
        /// Single throws when no tab, or more than one, has this text. Each lookup therefore also
        /// asserts that exactly one view of that name is open.
        /// </summary>
        private TabPage Tab(string text)
        {
            return m_Area.TabPages.Cast<TabPage>().Single(page => page.Text == text);
        }

        /// <summary>Selects a view's tab and gives its field with the label.</summary>
        private T Field<T>(string tab, string label) where T : Control
        {
            // The tab is selected before its controls are read, so reading a field also makes that
            // view the active one, as a click would.
            m_Area.SelectedTab = Tab(tab);
            Control view = Tab(tab).Controls[0];
            Control labelControl = view.Controls.Cast<Control>().Single(control => control is Label && control.Text == label);
            // The field is the sibling right after its label in the view's child order. For
            // example, a label at index 4 gives the control at index 5; the cast throws if that
            // control is of another kind.
            return (T)view.Controls[view.Controls.GetChildIndex(labelControl) + 1];
        }

        private static void Choose(ComboBox comboBox, object item)
        {
            // Selecting the item raises the combo's change handling, as a user choice would.
            comboBox.SelectedItem = item;
        }

        [Fact]
        public void EditsProviderConnection()
        {
            // A successful edit opens the provider view and brings its tab, titled with the view
            // name, to the front.
            Assert.Equal(CommandReturnCodes.Success, Edit(m_Project.Provider));
            Assert.Equal("ProviderConfigurationView", m_Area.SelectedTab.Text);

            Choose(Field<ComboBox>("ProviderConfigurationView", "Database type"), DatabaseOptions.MSSQL);
            Field<TextBox>("ProviderConfigurationView", "Connection string").Text = "Data Source=plantdb";
            Field<CheckBox>("ProviderConfigurationView", "Save password").Checked = true;

            // The fields are read back from the attribute set straight away, with no save step, so
            // each change is written through as it is made.
            IDatabaseProviderConsumerData data = Project.Set<IDatabaseProviderConsumerData>(m_Project.Provider);
            Assert.Equal(DatabaseOptions.MSSQL, data.DatabaseEnum);
            Assert.Equal("Data Source=plantdb", data.ConnectionStr);
            Assert.True(data.EnableSavePwd);
        }

        [Fact]
        public void EditsConsumerConfiguration()
        {
            Assert.Equal(CommandReturnCodes.Success, Edit(m_Project.Consumer));

            Field<TextBox>("ConsumerConfigurationView", "Table").Text = "Results";
            Field<TextBox>("ConsumerConfigurationView", "Time stamp column").Text = "Stamp";
            Field<CheckBox>("ConsumerConfigurationView", "Insert rows").Checked = true;
            Choose(Field<ComboBox>("ConsumerConfigurationView", "Several rows"), ErrorMessageOptions.MessageHandlingAllRows);

            Assert.Equal("Results", Project.Set<ITableName>(m_Project.Consumer).Table);
            // On the consumer, the table typed in the view also appears as ConnectionInEdit of the
            // settings set.
            Assert.Equal("Results", Project.Set<ISettingsData>(m_Project.Consumer).ConnectionInEdit);
            Assert.Equal("Stamp", Project.Set<IColumnTimeStamp>(m_Project.Consumer).ColumnForTimeStamp);
            Assert.True(Project.Set<IDoInsert>(m_Project.Consumer).DoInsert);
            Assert.Equal(ErrorMessageOptions.MessageHandlingAllRows, Project.Set<IErrorMessage>(m_Project.Consumer).ErrorMessageHandling);
        }

        [Fact]
        public void EditsProviderSettings()
        {
            Assert.Equal(CommandReturnCodes.Success, Edit(m_Project.Settings));

            Field<TextBox>("Settings", "Table").Text = "Orders";
            Field<TextBox>("Settings", "Trigger OPC server").Text = "OPC.Server.1";
            Choose(Field<ComboBox>("Settings", "Several rows"), ResultOptions.AllRows);

            // In Settings, the Table field feeds ConnectionInEdit, and the trigger field feeds
            // TriggerServer.
            Assert.Equal("Orders", Project.Set<ISettingsData>(m_Project.Settings).ConnectionInEdit);
            Assert.Equal("OPC.Server.1", Project.Set<ISettingsData>(m_Project.Settings).TriggerServer);
            Assert.Equal(ResultOptions.AllRows, Project.Set<IMultiRowHandling>(m_Project.Settings).ResultOption);
        }

        [Fact]
        public void MapsProviderColumn()
        {
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Provider).DatabaseEnum = DatabaseOptions.MSSQL;
            // The connection string points at a closed local port with a one-second timeout, so
            // the column and field lists have nothing to load. This is why the edit returns Ok
            // rather than Success, and the Fields list is empty.
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Provider).ConnectionStr = Project.Unreachable;
            Project.Set<ITableName>(m_Project.Settings).Table = "Orders";
            CoreObject column = m_Project.AddProviderConnection();
            Project.Set<IOPCConnection>(column).IsOPCConnection = true;

            Assert.Equal(CommandReturnCodes.Ok, Edit(column));
            Assert.Empty(Field<ListView>("ProviderWhereStatementView", "Fields").Items);

            Field<ComboBox>("ProviderTableView", "Column").Text = "Qty";
            Field<ComboBox>("ProviderTableView", "Data type").Text = "Long";
            // Choosing a database column in the table view clears the OPC flag set at the start.
            Assert.False(Project.Set<IOPCConnection>(column).IsOPCConnection);
            Assert.Equal("Long", Project.Set<IDataType>(column).DataType);

            Field<ComboBox>("OPCItemsView", "OPC item ID").Text = "Line1.Values";
            Field<CheckBox>("OPCItemsView", "Array").Checked = true;
            // Filling the OPC view sets the flag again, sets ArrayType, and stores the item ID as
            // the column name.
            Assert.True(Project.Set<IOPCConnection>(column).IsOPCConnection);
            Assert.True(Project.Set<IArrayType>(column).ArrayType);
            Assert.Equal("Line1.Values", Project.Set<IColumnName>(column).ColumnName);

            // Passing through the WHERE view first shows that the rename follows the view being
            // entered, not the one being left.
            m_Area.SelectedTab = Tab("ProviderWhereStatementView");
            m_Area.SelectedTab = Tab("OPCItemsView");
            // The object's Name follows the view entered: the OPC view gives "Line1.Values", and
            // the table view gives back "Qty".
            Assert.Equal("Line1.Values", column.Name);
            m_Area.SelectedTab = Tab("ProviderTableView");
            Assert.Equal("Qty", column.Name);
        }

        [Fact]
        public void ColumnViewFollowsTableChangedInSettings()
        {
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Provider).DatabaseEnum = DatabaseOptions.MSSQL;
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Provider).ConnectionStr = Project.Unreachable;
            CoreObject column = m_Project.AddProviderConnection();
            // Both editors share one area. The column's tabs are opened first, then the Settings
            // tab.
            Edit(column);
            Edit(m_Project.Settings);

            Project.Set<IColumnName>(column).ColumnName = "Qty";
            // Changing the table in Settings brings the column's table view forward. The view
            // shows the column name set directly on the attribute set, not a stale value.
            Field<TextBox>("Settings", "Table").Text = "Orders";

            Assert.Equal("ProviderTableView", m_Area.SelectedTab.Text);
            Assert.Equal("Qty", Field<ComboBox>("ProviderTableView", "Column").Text);
        }

        [Fact]
        public void MapsConsumerColumn()
        {
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Consumer).DatabaseEnum = DatabaseOptions.MSSQL;
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Consumer).ConnectionStr = Project.Unreachable;
            CoreObject column = m_Project.AddConsumerConnection();

            Assert.Equal(CommandReturnCodes.Success, Edit(column));
            Field<ComboBox>("ConsumerWhereStatementView", "Column").Text = "OrderId";
            Field<ComboBox>("ConsumerWhereStatementView", "Data type").Text = "Long";
            m_Area.SelectedTab = Tab("ConsumerTableView");
            // Leaving the WHERE view for the table view records ColumnMapping as the active
            // consumer view.
            Assert.Equal(ActiveConsumerView.ColumnMapping, Project.Set<IActiveConsumer>(column).ActiveConsumer);

            m_Area.SelectedTab = Tab("ConsumerWhereStatementView");
            // Back in the WHERE view, the name gets the "(WhereStatement)" suffix, and
            // ActiveConsumer switches to WhereStatement.
            Assert.Equal("OrderId(WhereStatement)", column.Name);
            Assert.Equal("Long", Project.Set<IDataType>(column).DataType);
            Assert.Equal(ActiveConsumerView.WhereStatement, Project.Set<IActiveConsumer>(column).ActiveConsumer);

            // Edited again, a WHERE column opens its WHERE view in place of the old one.
            m_Area.SelectedTab = Tab("ConsumerTableView");
            Project.Set<IActiveConsumer>(column).ActiveConsumer = ActiveConsumerView.WhereStatement;
            Edit(column);
            // Two tabs means the second Edit did not add another pair of views beside the first.
            Assert.Equal(2, m_Area.TabPages.Count);
            Assert.Equal("ConsumerWhereStatementView", m_Area.SelectedTab.Text);
        }

        /// <summary>A table view given another column: edits made in its open control don't reach that column.</summary>
        [Theory]
        [InlineData("Provider", "ProviderTableView", "ProviderWhereStatementView")]
        [InlineData("Consumer", "ConsumerTableView", "ConsumerWhereStatementView")]
        public void TableViewGivenAnotherColumnKeepsThatColumnsValues(string config, string view, string otherView)
        {
            // Each case runs the same steps on the provider or consumer side with that side's two
            // views.
            CoreObject owner = config == "Provider" ? m_Project.Provider : m_Project.Consumer;
            Project.Set<IDatabaseProviderConsumerData>(owner).DatabaseEnum = DatabaseOptions.MSSQL;
            Project.Set<IDatabaseProviderConsumerData>(owner).ConnectionStr = Project.Unreachable;
            CoreObject first = config == "Provider" ? m_Project.AddProviderConnection() : m_Project.AddConsumerConnection();
            CoreObject second = config == "Provider" ? m_Project.AddProviderConnection() : m_Project.AddConsumerConnection();
            Project.Set<IColumnName>(second).ColumnName = "Price";
            Edit(first);
            m_Area.SelectedTab = Tab(view);

            // SetPayload points the open starter at the second column. The "Qty" typed next, and
            // the tab switches that would store it, must leave "Price" on that column.
            m_Area.ActiveStarter.SetPayload(second);
            Field<ComboBox>(view, "Column").Text = "Qty";
            m_Area.SelectedTab = Tab(otherView);
            m_Area.SelectedTab = Tab(view);

            Assert.Equal("Price", Project.Set<IColumnName>(second).ColumnName);
        }

        [Fact]
        public void WhereViewGivenAColumnOfAnotherConsumerNoLongerFollowsTheFirst()
        {
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Consumer).DatabaseEnum = DatabaseOptions.MSSQL;
            Project.Set<IDatabaseProviderConsumerData>(m_Project.Consumer).ConnectionStr = Project.Unreachable;
            CoreObject first = m_Project.AddConsumerConnection();
            // The second column hangs under a separate Consumer object with the same parent, so it
            // belongs to another consumer than the one being changed.
            CoreObject second = Project.Registration.CreateObject("ConsumerConnection", Project.Registration.CreateObject("Consumer", m_Project.Consumer.Parent));
            Project.Set<IActiveConsumer>(second).ActiveConsumer = ActiveConsumerView.WhereStatement;
            Edit(first);
            m_Area.SelectedTab = Tab("ConsumerWhereStatementView");

            m_Area.ActiveStarter.SetPayload(second);
            m_Area.SelectedTab = Tab("ConsumerTableView");
            // Changing the first consumer's ConnectionInEdit must not pull the area back to any of
            // its views, so the selected tab stays where the user left it.
            Project.Set<ISettingsData>(m_Project.Consumer).ConnectionInEdit = "Results";

            Assert.Equal("ConsumerTableView", m_Area.SelectedTab.Text);
        }

        [Theory]
        [InlineData("Provider", CommandReturnCodes.Error)]
        [InlineData("Settings", CommandReturnCodes.Error)]
        [InlineData("ProviderConnection", CommandReturnCodes.Error)]
        [InlineData("Consumer", CommandReturnCodes.Aborted)]
        [InlineData("ConsumerConnection", CommandReturnCodes.Aborted)]
        public void RefusesOtherCommandsAndCommandsWithoutOneObject(string typeName, CommandReturnCodes otherCommand)
        {
            // Created straight under Root, outside the usual parents.
            CoreObject coreObject = Project.Registration.CreateObject(typeName, m_Project.Root);

            // A command other than EditObject gives each type's own code: Error for the provider
            // side and Aborted for the consumer side.
            Assert.Equal(otherCommand, Edit(coreObject, "Application.DeleteObject"));
            Assert.Throws<AutomationException>(() => Edit(coreObject, "Application.EditObject", "not an object"));
            // Two objects in the selection are refused just like a selection that is not an
            // object. No case opens a tab.
            Assert.Throws<AutomationException>(() => Edit(coreObject, "Application.EditObject", coreObject, coreObject));
            Assert.Empty(m_Area.TabPages);
        }

        [Fact]
        public void OpensNoViewThatTheRegistrationLacks()
        {
            // The registration file is copied with one view name and one view class replaced, so
            // these entries no longer match the editors the command targets look for.
            string registration = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DyDatabase.Registration.xml"))
                .Replace("Dynamic Database Provider Configuration View", "Another View")
                .Replace("Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.SettingsView", "Another.SettingsView");
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, registration);
            UseRegistration(new Registration(fileName));
            // The temporary file is deleted right after the Registration is built and before any
            // Edit runs.
            File.Delete(fileName);

            // Only the area uses the rewritten registration; the command targets still come from
            // the shared one. The edit reports Error and opens nothing.
            Assert.Equal(CommandReturnCodes.Error, Edit(m_Project.Provider));
            Assert.Equal(CommandReturnCodes.Error, Edit(m_Project.Settings));
            Assert.Empty(m_Area.TabPages);
        }
    }
}
