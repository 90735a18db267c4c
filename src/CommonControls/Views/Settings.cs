using System.Resources;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>Edits a provider's settings: schema, table, multi-row handling and trigger; its texts from a resource set.</summary>
    public class Settings : EditorControl
    {
        public Settings(IWorkingContext context, ICoreObject settings, string resourceSetName)
        {
            ResourceManager texts = new ResourceManager(resourceSetName, GetType().Assembly);
            ISchemaName schema = (ISchemaName)settings.GetAttributeSet(typeof(ISchemaName));
            ITableName table = (ITableName)settings.GetAttributeSet(typeof(ITableName));
            IMultiRowHandling multiRow = (IMultiRowHandling)settings.GetAttributeSet(typeof(IMultiRowHandling));
            ISettingsData settingsData = (ISettingsData)settings.GetAttributeSet(typeof(ISettingsData));
            AddText(texts.GetString("Schema"), schema.Schema, value => schema.Schema = value);
            AddText(texts.GetString("Table"), table.Table, value => table.Table = settingsData.ConnectionInEdit = value);
            AddChoice(texts.GetString("MultiRowHandling"), multiRow.ResultOption, value => multiRow.ResultOption = value);
            AddText(texts.GetString("TriggerServer"), settingsData.TriggerServer, value => settingsData.TriggerServer = value);
            AddText(texts.GetString("TriggerItem"), settingsData.TriggerItem, value => settingsData.TriggerItem = value);
        }
    }
}
