using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>
    /// The base of the editor controls: labelled fields one below the other, each loaded with the
    /// object's value and writing each edit at once.
    /// </summary>
    public class EditorControl : UserControl
    {
        private int m_Top = 8;
        private bool m_Loading;

        public EditorControl()
        {
            AutoScroll = true;
        }

        /// <summary>Adds a field with its label.</summary>
        protected T AddField<T>(string label, T field) where T : Control
        {
            Controls.Add(new Label { Text = label, Left = 8, Top = m_Top + 3, Width = 170 });
            field.Left = 180;
            field.Top = m_Top;
            field.Width = 320;
            Controls.Add(field);
            m_Top += field.Height + 8;
            return field;
        }

        /// <summary>Adds a text box that writes each edit.</summary>
        protected TextBox AddText(string label, string value, Action<string> write)
        {
            TextBox textBox = AddField(label, new TextBox { Text = value });
            textBox.TextChanged += delegate { Write(() => write(textBox.Text)); };
            return textBox;
        }

        /// <summary>Adds a check box that writes each change.</summary>
        protected CheckBox AddCheck(string label, bool value, Action<bool> write)
        {
            CheckBox checkBox = AddField(label, new CheckBox { Checked = value });
            checkBox.CheckedChanged += delegate { Write(() => write(checkBox.Checked)); };
            return checkBox;
        }

        /// <summary>Adds a list of an enum's values that writes each choice.</summary>
        protected ComboBox AddChoice<T>(string label, T value, Action<T> write)
        {
            ComboBox comboBox = AddField(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            foreach (object item in Enum.GetValues(typeof(T)))
            {
                comboBox.Items.Add(item);
            }

            comboBox.SelectedItem = value;
            comboBox.SelectedIndexChanged += delegate { Write(() => write((T)comboBox.SelectedItem)); };
            return comboBox;
        }

        /// <summary>
        /// Adds a combo box with choices and free text that writes each edit to the object and to
        /// the adapter, and shows each change of the adapter.
        /// </summary>
        protected ComboBox AddCombo(string label, IEnumerable<string> items, string value, IPropertyAdapter adapter, Action<string> write)
        {
            ComboBox comboBox = AddField(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDown });
            foreach (string item in items)
            {
                comboBox.Items.Add(item);
            }

            comboBox.Text = adapter == null ? value : Convert.ToString(adapter.PropertyValue, CommonConstants.FormatProviderCultureInfo);
            comboBox.TextChanged += delegate
            {
                Write(() =>
                {
                    write(comboBox.Text);
                    if (adapter != null)
                    {
                        adapter.PropertyValue = comboBox.Text;
                    }
                });
            };
            if (adapter != null)
            {
                adapter.PropertyChanged += delegate
                {
                    m_Loading = true;
                    comboBox.Text = Convert.ToString(adapter.PropertyValue, CommonConstants.FormatProviderCultureInfo);
                    m_Loading = false;
                };
            }

            return comboBox;
        }

        /// <summary>Writes an edit unless the control is showing a change made elsewhere.</summary>
        private void Write(Action write)
        {
            if (!m_Loading)
            {
                write();
            }
        }
    }
}
