using System.Collections.Generic;
using System.Data;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>Maps a column to a column of the table of its provider or consumer, with its data type.</summary>
    public class ColumnMapping : EditorControl
    {
        public ColumnMapping(ICoreObject column, IWorkingContext context, string caption, IPropertyAdapter columnNameAdapter, IPropertyAdapter dataTypeAdapter, bool isConsumer)
        {
            Text = caption;
            IColumnName columnName = (IColumnName)column.GetAttributeSet(typeof(IColumnName));
            IDataType dataType = (IDataType)column.GetAttributeSet(typeof(IDataType));
            AddCombo("Column", TableColumns(column.GetParent(), isConsumer), columnName.ColumnName, columnNameAdapter, value => columnName.ColumnName = value);
            AddCombo("Data type", ServerConnectionManager.SingletonInstance.DataTypeNames, dataType.DataType, dataTypeAdapter, value => dataType.DataType = value);
        }

        /// <summary>
        /// The columns of the table that the consumer, or the provider settings, name; none when the
        /// database can't be reached.
        /// </summary>
        private static IEnumerable<string> TableColumns(ICoreObject tableOwner, bool isConsumer)
        {
            ICoreObject config = isConsumer ? tableOwner : CommonHelper.SingletonInstance.ProviderConfigFromSettings(tableOwner);
            IDatabaseProviderConsumerData data = config == null ? null : config.GetAttributeSet(typeof(IDatabaseProviderConsumerData), false) as IDatabaseProviderConsumerData;
            ITableName table = tableOwner == null ? null : tableOwner.GetAttributeSet(typeof(ITableName), false) as ITableName;
            List<string> columns = new List<string>();
            if (data != null && table != null)
            {
                try
                {
                    foreach (DataColumn tableColumn in ServerConnectionManager.SingletonInstance.ColumnsList(data.DatabaseEnum, data.ConnectionStr, table.Table, true).Columns)
                    {
                        columns.Add(tableColumn.ColumnName);
                    }
                }
                catch (IdbcsException)
                {
                    // The database can't be reached: the column name is free text.
                }
            }

            return columns;
        }
    }
}
