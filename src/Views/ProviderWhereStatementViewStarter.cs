/*
 * Shows a where-statement editor for a provider connection, fed with the field names and data
 * types of its configured database table. Control builds that list once through ProviderTableData,
 * which reads the table name from the object's model and asks the server connection manager for
 * the table's columns. Whenever the view frame becomes visible, the Name of a linked sibling
 * object, found as the source of a settings-to-provider link, is cleared.
 */
using System;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.BusinessLogic;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views
{
    /// <summary>
    /// Creation of ViewStarter for ProviderWhereStatement view.
    /// </summary>
    public class ProviderWhereStatementViewStarter : ViewStarterBase
    {
        /// <summary>
        /// Unlinking eventhandlers.
        /// </summary>
        public override void Close()
        {
            if (ViewFrame != null)
            {
                ViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
            }

            base.Close();
        }
        
        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>
        /// The control.
        /// </value>
        public override System.Windows.Forms.Control Control
        {
            get
            {
                // The column list is read from the database only on first access; later changes to
                // the table name do not refresh the list in the existing control.
                if (ViewUserControl == null)
                {
                    DataTable providerTable = ProviderTableData();
                    providerTable.Locale = CultureInfo.CreateSpecificCulture("en-US");
                    ViewUserControl = new WhereStatement(WorkingContext, BaseCoreObject, providerTable);
                }

                return ViewUserControl;
            }
        }

        /// <summary>
        /// GetService used for providing required information to UI Controls.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>Service</returns>
        public override object GetService(Type serviceType)
        {
            // Unlike the mapping views, this returns the object itself rather than its parent, and
            // it returns it even when it is null.
            if (serviceType == typeof(ICoreObject))
            {
                return BaseCoreObject;
            }
            
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Gets or sets the view frame.
        /// </summary>
        /// <value>
        /// The view frame.
        /// </value>
        public override IViewFrame ViewFrame
        {
            get
            {
                return base.ViewFrame;
            }

            set
            {
                // The handler is moved from the old frame to the new one, so only the current
                // frame's visibility clears the linked name. A null frame read back leaves nothing
                // subscribed.
                if (ViewFrame != null)
                {
                    ViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
                }

                base.ViewFrame = value;
                if (ViewFrame != null)
                {
                    ViewFrame.VisibleChanged += ViewFrame_VisibleChanged;
                }
            }
        }

        /// <summary>
        /// Handles the VisibleChanged event of the ViewFrame control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ViewFrame_VisibleChanged(object sender, EventArgs e)
        {
            // Only the transition to visible acts; hiding the frame does nothing.
            if (ViewFrame != null && ViewFrame.Visible)
            {
                // The linked object is looked up by link name, with flags that restrict the search
                // to the source ends of directed links among siblings. BaseCoreObject must be
                // non-null at this point.
                IPropertyContainer iPropConWhereStatement = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject.GetLinkedObject("Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.SettingsData.SettingsToProviderConnectionData",
                    GetLinkedObjectsFlags.GetSources | GetLinkedObjectsFlags.OnlyDirectedLinks | GetLinkedObjectsFlags.OnlySiblings));

                // The name is set to an empty string only when both the linked object's container
                // and its Name property exist.
                if (iPropConWhereStatement != null && iPropConWhereStatement["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"] != null)
                {
                    iPropConWhereStatement["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"].PropertyValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Providers the table data.
        /// </summary>
        /// <returns>The field names and database data types of the provider table.</returns>
        private DataTable ProviderTableData()
        {
            // The result has no columns at all when BaseCoreObject is null, the Table property is
            // missing, or no provider configuration with IDatabaseProviderConsumerData is found.
            // Otherwise it has two columns and one row per table column.
            DataTable dataTable = new DataTable();
            dataTable.Locale = CultureInfo.CreateSpecificCulture("en-US");
            try
            {
                if (BaseCoreObject != null)
                {
                    IPropertyContainer iPropConTable = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

                    if (iPropConTable != null && iPropConTable["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ITableName.Table"] != null)
                    {
                        IPropertyAdapter iPropAdapTable = iPropConTable["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ITableName.Table"];

                        ICoreObject providerConfigObject = CommonHelper.SingletonInstance.ProviderConfigFromSettings(BaseCoreObject);

                        if (providerConfigObject != null && providerConfigObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData), false) != null)
                        {
                            IDatabaseProviderConsumerData providerConsumerData = (providerConfigObject.GetAttributeSet(typeof(IDatabaseProviderConsumerData), false)) as IDatabaseProviderConsumerData;

                            DataTable tableColumns = null;
                            try
                            {
                                // The query uses the database kind and connection string from the
                                // provider configuration, plus the table name converted to a
                                // string. An IdbcsException is replaced by an empty table, so the
                                // result still gets its two columns but no rows.
                                tableColumns = ServerConnectionManager.SingletonInstance.ColumnsList(providerConsumerData.DatabaseEnum, providerConsumerData.ConnectionStr, Convert.ToString(iPropAdapTable.PropertyValue, CommonConstants.FormatProviderCultureInfo), true);
                            }
                            catch (IdbcsException)
                            {
                                tableColumns = new DataTable();
                            }

                            tableColumns.Locale = CultureInfo.CreateSpecificCulture("en-US");

                            // DataColumnCollection.Add with only a name creates string columns, so
                            // both the field name and the type name are stored as text.
                            dataTable.Columns.Add("Fieldname");
                            dataTable.Columns.Add("DB-Datatype");

                            foreach (DataColumn tableColumn in tableColumns.Columns)
                            {
                                // Each DataColumn of the query result becomes one row; for
                                // example, a column "Id" of type Int32 yields the row ("Id",
                                // "System.Int32").
                                dataTable.Rows.Add(new object[] {  tableColumn.ColumnName, tableColumn.DataType.ToString() });
                            }
                        }
                    }
                }

                if (dataTable == null)
                {
                    dataTable = new DataTable();
                    dataTable.Locale = CultureInfo.CreateSpecificCulture("en-US");
                }

                return dataTable;
            }
            catch (IdbcsException)
            {
                // An IdbcsException thrown by the lookups outside the column query yields an empty
                // table without columns.
                dataTable = new DataTable();
                dataTable.Locale = CommonConstants.FormatProviderCultureInfo;
                return dataTable;
            }
        }
    }
}
