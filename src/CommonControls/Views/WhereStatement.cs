using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>Edits a provider's WHERE statement; picking one of the table's fields inserts its name.</summary>
    public class WhereStatement : EditorControl
    {
        public WhereStatement(IWorkingContext context, ICoreObject settings, DataTable fields)
        {
            ISettingsData settingsData = (ISettingsData)settings.GetAttributeSet(typeof(ISettingsData));
            ListView fieldList = AddField("Fields", new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, Height = 160 });
            foreach (DataColumn column in fields.Columns)
            {
                fieldList.Columns.Add(column.ColumnName, 150);
            }

            foreach (DataRow row in fields.Rows)
            {
                fieldList.Items.Add(new ListViewItem(System.Array.ConvertAll(row.ItemArray, System.Convert.ToString)));
            }

            Button insert = AddField(string.Empty, new Button { Text = "Insert field" });
            TextBox statement = AddText("WHERE statement", settingsData.WhereStatement, value => settingsData.WhereStatement = value);
            statement.Multiline = true;
            statement.Height = 120;
            insert.Click += delegate
            {
                if (fieldList.SelectedItems.Count == 1)
                {
                    statement.SelectedText = fieldList.SelectedItems[0].Text;
                }
            };
        }

        /// <summary>
        /// &lt;SQLGroup Table="table"&gt;&lt;WhereStatement&gt;statement&lt;/WhereStatement&gt;&lt;/SQLGroup&gt;;
        /// null when the settings have no WHERE statement.
        /// </summary>
        public static XmlNode WriteWhereStatementXmlNode(ICoreObject settings, string table)
        {
            ISettingsData settingsData = settings.GetAttributeSet(typeof(ISettingsData), false) as ISettingsData;
            if (settingsData == null || string.IsNullOrEmpty(settingsData.WhereStatement))
            {
                return null;
            }

            XmlDocument document = new XmlDocument();
            XmlElement sqlGroup = document.CreateElement("SQLGroup");
            sqlGroup.SetAttribute("Table", table);
            sqlGroup.AppendChild(document.CreateElement("WhereStatement")).InnerText = settingsData.WhereStatement;
            return sqlGroup;
        }

        /// <summary>Reads the WHERE statement back from an SQLGroup node.</summary>
        public static void SetWhereStatementCoreObject(ICoreObject settings, IXPathNavigable sqlGroupNode)
        {
            ISettingsData settingsData = settings.GetAttributeSet(typeof(ISettingsData), false) as ISettingsData;
            XmlNode statement = ((XmlNode)sqlGroupNode).SelectSingleNode("WhereStatement");
            if (settingsData != null && statement != null)
            {
                settingsData.WhereStatement = statement.InnerText;
            }
        }
    }
}
