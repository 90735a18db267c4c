/*
 * Binds an OPC item's column name and data type to a mapping control and keeps them in step with
 * the object model. Assigning a view frame hooks the frame's visibility and wraps the model's
 * ColumnName and DataType properties in local string adapters. For items flagged as OPC
 * connections, it also listens to the model's DataType and to the parent's ConnectionInEdit
 * setting, and both listeners pull model values into the local adapters. Showing the frame pushes
 * the local values back into the model and sets the OPC flag to true. The frame must be assigned
 * before Control is first read, because the control receives the adapters held at that moment.
 */
using System;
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
    /// Creation of ViewStarter for OPC item mapping view.
    /// </summary>
    public class OpcItemsViewStarter : ViewStarterBase
    {
        /// <summary>
        /// Local adapter for the column name, created by the ViewFrame setter and handed to the
        /// mapping control. When the frame becomes visible, its value is written back to both
        /// ColumnName and the core Name.
        /// </summary>
        private IPropertyAdapter m_ColumnNameAdap;
        /// <summary>
        /// Local adapter for the data type, handed to the mapping control and written back to the
        /// model's DataType when the frame becomes visible.
        /// </summary>
        private IPropertyAdapter m_DataTypeAdap;
        /// <summary>
        /// The model's own DataType adapter, held so its PropertyChanged subscription can be
        /// removed again. It is set only when the item is flagged as an OPC connection.
        /// </summary>
        private IPropertyAdapter m_ObjFrameDataTypeAdap;
        /// <summary>
        /// The parent object's ConnectionInEdit adapter. A change to it triggers a refresh of the
        /// local adapters from the model.
        /// </summary>
        private IPropertyAdapter m_ConnectionInEditAdap;

        /// <summary>
        /// Gets or sets the data type adap.
        /// </summary>
        /// <value>
        /// The data type adap.
        /// </value>
        public IPropertyAdapter DataTypeAdap
        {
            get
            {
                return m_DataTypeAdap;
            }

            set
            {
                m_DataTypeAdap = value;
            }
        }

        /// <summary>
        /// Gets or sets the column name adap.
        /// </summary>
        /// <value>
        /// The column name adap.
        /// </value>
        public IPropertyAdapter ColumnNameAdap
        {
            get
            {
                return m_ColumnNameAdap;
            }

            set
            {
                m_ColumnNameAdap = value;
            }
        }

        /// <summary>
        /// Unlinking eventhandlers.
        /// </summary>
        public override void Close()
        {
            // Each unsubscription is guarded because a source may never have been hooked; for
            // example, ConnectionInEdit is hooked only when the parent's container exposes that
            // property.
            if (m_ConnectionInEditAdap != null)
            {
                m_ConnectionInEditAdap.PropertyChanged -= ConnectionInEditAdap_PropertyChanged;
            }

            if (base.ViewFrame != null)
            {
                base.ViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
            }

            if (m_ObjFrameDataTypeAdap != null)
            {
                m_ObjFrameDataTypeAdap.PropertyChanged -= ObjFrameDataTypeAdap_PropertyChanged;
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
                // The control is created once and cached. The adapters passed are the ones the
                // fields hold at first access, so reading Control before the ViewFrame setter has
                // run, and without using the public setters, hands the control null adapters.
                if (ViewUserControl == null)
                {
                    ViewUserControl = new OpcdaConnectionMapping(BaseCoreObject, WorkingContext, m_ColumnNameAdap, m_DataTypeAdap);
                }

                return ViewUserControl;
            }
        }

        /// <summary>
        /// Gets or sets the view frame.
        /// </summary>
        /// <value>
        /// The view frame.
        /// </value>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public override IViewFrame ViewFrame
        {
            get
            {
                return BaseViewFrame;
            }

            set
            {
                // Null is rejected here, which keeps the later BaseViewFrame.CanActivate and
                // Activate calls from running on a missing frame.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The handler is removed from the previous frame first, so after reassignment only
                // the new frame's visibility drives the write-back into the model.
                if (BaseViewFrame != null)
                {
                    BaseViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
                }

                // The frame is stored before the subscription so that base.ViewFrame returns it
                // for the subscription below.
                BaseViewFrame = value;

                if (base.ViewFrame != null)
                {
                    base.ViewFrame.VisibleChanged += ViewFrame_VisibleChanged;
                }

                // Everything below runs again on every assignment, so the two local adapters are
                // rebuilt and the model subscriptions renewed each time a frame is set.
                IPropertyContainer opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);
                if (opcItemPropertyContainer != null)
                {
                    m_ColumnNameAdap = new StringPropertyAdapter("Column Name",
                            opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"]);

                    m_DataTypeAdap = new StringPropertyAdapter("Data Type",
                         opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"]);

                    // Values are copied in, the DataType listener is attached and activation is
                    // attempted only when IsOPCConnection exists and converts to true. For any
                    // other item, the new adapters are not filled explicitly here.
                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"] != null &&
                        Convert.ToBoolean(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                    {
                        m_ColumnNameAdap.PropertyValue = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue;
                        m_DataTypeAdap.PropertyValue = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue;
                        // The earlier subscription is dropped before rebinding, so repeated frame
                        // assignments do not stack handlers on the model's DataType adapter.
                        if (m_ObjFrameDataTypeAdap != null)
                        {
                            m_ObjFrameDataTypeAdap.PropertyChanged -= ObjFrameDataTypeAdap_PropertyChanged;
                        }

                        m_ObjFrameDataTypeAdap = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"];
                        m_ObjFrameDataTypeAdap.PropertyChanged += ObjFrameDataTypeAdap_PropertyChanged;
                        // Activation is requested only when the frame reports that it can be
                        // activated; otherwise the frame's state is left unchanged.
                        if (BaseViewFrame.CanActivate)
                        {
                            BaseViewFrame.Activate(true);
                        }
                    }

                    // The variable is reused for the parent's container, because the
                    // ConnectionInEdit setting is read from the parent, not from the item.
                    opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject.GetParent());

                    if (opcItemPropertyContainer != null && opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ISettingsData.ConnectionInEdit"] != null)
                    {
                        // The same unsubscribe-then-subscribe pattern keeps a single handler on
                        // the ConnectionInEdit adapter across repeated frame assignments.
                        if (m_ConnectionInEditAdap != null)
                        {
                            m_ConnectionInEditAdap.PropertyChanged -= ConnectionInEditAdap_PropertyChanged;
                        }

                        m_ConnectionInEditAdap = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ISettingsData.ConnectionInEdit"];
                        m_ConnectionInEditAdap.PropertyChanged += ConnectionInEditAdap_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// GetService used for providing required information to UI Controls.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>Service</returns>
        public override object GetService(Type serviceType)
        {
            // A control asking for the core object receives the parent, which carries the
            // ConnectionInEdit setting, rather than the item itself. If BaseCoreObject is null,
            // the request falls through to the base implementation.
            if (serviceType == typeof(ICoreObject) && BaseCoreObject != null)
            {
                return BaseCoreObject.GetParent();
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Connections the in edit adap_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void ConnectionInEditAdap_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // This runs when the parent's ConnectionInEdit value changes. Nothing happens unless
            // the parent has ISettingsData with a non-empty ConnectionInEdit and this item's
            // IsOPCConnection converts to true.
            if (BaseCoreObject != null)
            {
                ICoreObject settingsObject = BaseCoreObject.GetParent();

                if (settingsObject != null && settingsObject.GetAttributeSet(typeof(ISettingsData), false) != null &&
                    !string.IsNullOrEmpty(((settingsObject.GetAttributeSet(typeof(ISettingsData), false)) as ISettingsData).ConnectionInEdit))
                {
                    IPropertyContainer opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

                    if (opcItemPropertyContainer != null && opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"] != null &&
                        Convert.ToBoolean(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                    {
                        // Values are compared as strings and copied only when they differ. For
                        // example, a local "Temp" against a model "Temp1" assigns "Temp1", while
                        // equal values skip the assignment.
                        if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"] != null &&
                            ColumnNameAdap != null &&
                            Convert.ToString(ColumnNameAdap.PropertyValue, CommonConstants.FormatProviderCultureInfo) != Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                        {
                            ColumnNameAdap.PropertyValue = Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                        }

                        // The same string comparison as for the column name, applied to the data
                        // type.
                        if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"] != null &&
                            DataTypeAdap != null &&
                            Convert.ToString(DataTypeAdap.PropertyValue, CommonConstants.FormatProviderCultureInfo) != Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                        {
                            DataTypeAdap.PropertyValue = Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                        }

                        // After the refresh, a hidden frame that can be activated is activated; a
                        // frame that is already visible is left as it is.
                        if (!ViewFrame.Visible &&
                            ViewFrame.CanActivate)
                        {
                            ViewFrame.Activate(true);
                        }
                    }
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
            // VisibleChanged fires on both show and hide, but only the transition to visible
            // writes back into the model.
            if (ViewFrame != null && ViewFrame.Visible)
            {
                IPropertyContainer opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

                if (opcItemPropertyContainer != null)
                {
                    // Each model property is checked before use, so a missing property is skipped
                    // on its own and does not stop the other write-backs.
                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"] != null && ColumnNameAdap != null)
                    {
                        opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue = ColumnNameAdap.PropertyValue;
                    }

                    // The column name is also copied into the core Name, so the object's name
                    // follows the column name each time the view is shown.
                    if (opcItemPropertyContainer["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"] != null && ColumnNameAdap != null)
                    {
                        opcItemPropertyContainer["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"].PropertyValue = ColumnNameAdap.PropertyValue;
                    }

                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"] != null && DataTypeAdap != null)
                    {
                        opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue = DataTypeAdap.PropertyValue;
                    }

                    // Whenever this view is shown, the item is marked as an OPC connection.
                    // ProviderTableViewStarter sets the same flag to false when its view is shown.
                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"] != null)
                    {
                        opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"].PropertyValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles object frame DataType PropertyChanged event of the ObjFrameDataTypeAdap control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void ObjFrameDataTypeAdap_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Model DataType changes are mirrored into the local adapter only while the frame is
            // visible. While it is hidden they are not copied, and the next show writes the local
            // value back over the model.
            if (ViewFrame.Visible && m_ObjFrameDataTypeAdap != null)
            {
                DataTypeAdap.PropertyValue = m_ObjFrameDataTypeAdap.PropertyValue;
            }
        }
    }
}
