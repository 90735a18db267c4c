using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>
    /// Edits the database connection of a provider or consumer; a consumer's also its table, time
    /// stamp, inserts and multi-row error handling.
    /// </summary>
    public class ServerConfigHolder : EditorControl
    {
        public ServerConfigHolder(bool isConsumer, bool showSavePassword, ICoreObject config)
        {
            IDatabaseProviderConsumerData data = (IDatabaseProviderConsumerData)config.GetAttributeSet(typeof(IDatabaseProviderConsumerData));
            AddChoice("Database type", data.DatabaseEnum, value => data.DatabaseEnum = value);
            AddText("Connection string", data.ConnectionStr, value => data.ConnectionStr = value);
            AddCheck("Windows authentication", data.WindowsAuthentication, value => data.WindowsAuthentication = value);
            if (showSavePassword)
            {
                AddCheck("Save password", data.EnableSavePwd, value => data.EnableSavePwd = value);
            }

            if (isConsumer)
            {
                ISchemaName schema = (ISchemaName)config.GetAttributeSet(typeof(ISchemaName));
                ITableName table = (ITableName)config.GetAttributeSet(typeof(ITableName));
                ISettingsData settings = (ISettingsData)config.GetAttributeSet(typeof(ISettingsData));
                IColumnTimeStamp timeStamp = (IColumnTimeStamp)config.GetAttributeSet(typeof(IColumnTimeStamp));
                IDoInsert doInsert = (IDoInsert)config.GetAttributeSet(typeof(IDoInsert));
                IErrorMessage errorMessage = (IErrorMessage)config.GetAttributeSet(typeof(IErrorMessage));
                AddText("Schema", schema.Schema, value => schema.Schema = value);
                AddText("Table", table.Table, value => table.Table = settings.ConnectionInEdit = value);
                AddText("Time stamp column", timeStamp.ColumnForTimeStamp, value => timeStamp.ColumnForTimeStamp = value);
                AddCheck("Write time stamp", timeStamp.Active, value => timeStamp.Active = value);
                AddCheck("Insert rows", doInsert.DoInsert, value => doInsert.DoInsert = value);
                AddChoice("Several rows", errorMessage.ErrorMessageHandling, value => errorMessage.ErrorMessageHandling = value);
            }
        }
    }
}
