/*
 * Binds a provider table connection's column name and data type to a column mapping control and
 * keeps them in step with the object model. SetPayload takes the core object and builds local
 * string adapters over its ColumnName and DataType. For objects not flagged as OPC connections, it
 * also listens to the model's DataType, and it listens to the parent's ConnectionInEdit setting.
 * Those listeners pull model values into the local adapters, while showing the frame pushes them
 * back and sets the OPC flag to false. SetPayload must run before Control is first read, because
 * the control is built once with the adapters held at that moment.
 */
using System;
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
    /// Creation of ViewStarter for OPC table mapping view.
    /// </summary>
    public class ProviderTableViewStarter : ViewStarterBase
    {
        /// <summary>
        /// Local adapter for the column name, rebuilt by SetPayload when the payload object
        /// changes. When the frame becomes visible, its value is written back to ColumnName and to
        /// the core Name.
        /// </summary>
        private IPropertyAdapter m_ColumnNameAdap;
        /// <summary>
        /// Local adapter for the data type, handed to the mapping control and written back to the
        /// model's DataType when the frame becomes visible.
        /// </summary>
        private IPropertyAdapter m_DataTypeAdap;
        /// <summary>
        /// The model's own DataType adapter, kept so its PropertyChanged subscription can be
        /// removed. It is subscribed only for objects whose IsOPCConnection converts to false.
        /// </summary>
        private IPropertyAdapter m_ObjFrameDataTypeAdap;
        /// <summary>
        /// The parent object's ConnectionInEdit adapter. A change to it refreshes the local
        /// adapters from the model.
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
            // Each unsubscription is guarded because a source may never have been hooked, for
            // example when SetPayload never ran or the parent has no ConnectionInEdit property.
            if (m_ConnectionInEditAdap != null)
            {
                m_ConnectionInEditAdap.PropertyChanged -= ConnectionInEditAdap_PropertyChanged;
            }

            if (ViewFrame != null)
            {
                ViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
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
                // The control is created once and cached. It keeps the adapters held at first
                // access, so a later SetPayload for a different object replaces the fields but not
                // the adapters inside an existing control.
                if (ViewUserControl == null)
                {
                    ViewUserControl = new ColumnMapping(BaseCoreObject, WorkingContext, string.Empty, m_ColumnNameAdap, m_DataTypeAdap, false);
                }

                return ViewUserControl;
            }
        }

        /// <summary>
        /// Sets the payload.
        /// </summary>
        /// <param name="payload">The payload.</param>
        public override void SetPayload(Object payload)
        {
            // A payload that is not an ICoreObject, including null, is ignored entirely. The
            // current object and its subscriptions stay as they are.
            ICoreObject providerConnection = payload as ICoreObject;

            if (providerConnection != null)
            {
                // Switching to a different object discards the adapters so they are rebuilt below
                // against the new object's properties. The same object keeps its adapters and
                // their current values.
                if (providerConnection != BaseCoreObject)
                {
                    m_ColumnNameAdap = null;
                    m_DataTypeAdap = null;
                }

                BaseCoreObject = providerConnection;

                IPropertyContainer opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

                if (opcItemPropertyContainer != null)
                {
                    // Existing adapters are kept only while the payload stays the same object.
                    if (m_ColumnNameAdap == null)
                    {
                        m_ColumnNameAdap = new StringPropertyAdapter("Column Name",
                            opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"]);
                    }

                    if (m_DataTypeAdap == null)
                    {
                        m_DataTypeAdap = new StringPropertyAdapter("Data Type",
                            opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"]);
                    }

                    // The old DataType subscription is removed on every call, even when the object
                    // turns out to be an OPC connection and no new subscription is made below.
                    if (m_ObjFrameDataTypeAdap != null)
                    {
                        m_ObjFrameDataTypeAdap.PropertyChanged -= ObjFrameDataTypeAdap_PropertyChanged;
                    }

                    // The condition is the inverse of the OPC item view. Values are copied and the
                    // DataType listener attached only when IsOPCConnection exists and converts to
                    // false under en-US rules; if the property is missing, neither happens.
                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"] != null &&
                        !Convert.ToBoolean(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"].PropertyValue, CultureInfo.CreateSpecificCulture("en-US")))
                    {
                        m_ColumnNameAdap.PropertyValue = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue;
                        m_DataTypeAdap.PropertyValue = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue;
                        m_ObjFrameDataTypeAdap = opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"];
                        m_ObjFrameDataTypeAdap.PropertyChanged += ObjFrameDataTypeAdap_PropertyChanged;
                    }

                    // The variable is reused for the parent's container, because the
                    // ConnectionInEdit setting is read from the parent object.
                    opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject.GetParent());

                    if (opcItemPropertyContainer != null && opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ISettingsData.ConnectionInEdit"] != null)
                    {
                        // Unsubscribing before rebinding keeps a single handler on the
                        // ConnectionInEdit adapter when SetPayload is called repeatedly.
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
        /// <returns>Service.</returns>
        public override object GetService(Type serviceType)
        {
            // A control asking for the core object receives the parent rather than the connection
            // itself. A null BaseCoreObject falls through to the base implementation.
            if (serviceType == typeof(ICoreObject) && BaseCoreObject != null)
            {
                return BaseCoreObject.GetParent();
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
                // The handler is taken off the current frame before the new one is stored, so only
                // the assigned frame drives the write-back.
                if (ViewFrame != null)
                {
                    ViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
                }

                // The value is stored through the base property and then read back, so the
                // subscription goes to whatever frame the base now returns. If that frame is null,
                // nothing is subscribed.
                base.ViewFrame = value;
                if (ViewFrame != null)
                {
                    ViewFrame.VisibleChanged += ViewFrame_VisibleChanged;
                }
            }
        }

        /// <summary>
        /// Connections the in edit adap_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void ConnectionInEditAdap_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // This runs when the parent's ConnectionInEdit value changes. It acts only when the
            // parent has ISettingsData with a non-empty ConnectionInEdit and this object's
            // IsOPCConnection converts to false.
            if (BaseCoreObject != null)
            {
                ICoreObject settingsObject = BaseCoreObject.GetParent();

                if (settingsObject != null && settingsObject.GetAttributeSet(typeof(ISettingsData), false) != null &&
                    !string.IsNullOrEmpty(((settingsObject.GetAttributeSet(typeof(ISettingsData), false)) as ISettingsData).ConnectionInEdit))
                {
                    IPropertyContainer opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

                    if (opcItemPropertyContainer != null && opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"] != null &&
                        !Convert.ToBoolean(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                    {
                        // Values are compared as strings and copied only when they differ. For
                        // example, a local "Id" against a model "ItemId" assigns "ItemId", while
                        // equal values skip the assignment.
                        if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"] != null &&
                            ColumnNameAdap != null &&
                            Convert.ToString(ColumnNameAdap.PropertyValue, CommonConstants.FormatProviderCultureInfo) != Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                        {
                            ColumnNameAdap.PropertyValue = Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                        }

                        // The same string comparison, applied to the data type.
                        if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"] != null &&
                            DataTypeAdap != null &&
                            Convert.ToString(DataTypeAdap.PropertyValue, CommonConstants.FormatProviderCultureInfo) != Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                        {
                            DataTypeAdap.PropertyValue = Convert.ToString(opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                        }

                        // After the refresh, a hidden frame that can be activated is activated; a
                        // frame that is already visible is not touched.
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
            // VisibleChanged fires on show and hide, but only the transition to visible writes the
            // local values back into the model.
            if (ViewFrame != null && ViewFrame.Visible)
            {
                IPropertyContainer opcItemPropertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

                if (opcItemPropertyContainer != null)
                {
                    // Each model property is checked before it is written, so a missing property
                    // is skipped without affecting the others.
                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"] != null && ColumnNameAdap != null)
                    {
                        opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName"].PropertyValue = ColumnNameAdap.PropertyValue;
                    }

                    // The column name is also copied into the core Name, so the object's name
                    // follows the column name.
                    if (opcItemPropertyContainer["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"] != null && ColumnNameAdap != null)
                    {
                        opcItemPropertyContainer["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"].PropertyValue = ColumnNameAdap.PropertyValue;
                    }

                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"] != null && DataTypeAdap != null)
                    {
                        opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType"].PropertyValue = DataTypeAdap.PropertyValue;
                    }

                    // Whenever this view is shown, the object is marked as not being an OPC
                    // connection, which is the opposite of what OpcItemsViewStarter writes.
                    if (opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"] != null)
                    {
                        opcItemPropertyContainer["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IOPCConnection.IsOPCConnection"].PropertyValue = false;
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
            // visible. While it is hidden they are missed, and the next show writes the local
            // value back over them.
            if (ViewFrame.Visible && m_ObjFrameDataTypeAdap != null)
            {
                DataTypeAdap.PropertyValue = m_ObjFrameDataTypeAdap.PropertyValue;
            }
        }
    }
}
