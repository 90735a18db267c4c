/*
 * Provides the settings view: on first access to Control it creates a Settings control for the
 * current core object and working context, passing it a resource name string. Later accesses
 * return that same instance.
 */
using System.Resources;
using System.Windows.Forms;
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
    /// ISettings View Creator class.
    /// </summary>
    public class SettingsViewStarter : ViewStarterBase
    {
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
                if (ViewUserControl == null)
                {
                    // The control is cached in ViewUserControl, so it is built for the core object
                    // in place at first access.
                    ViewUserControl = new Settings(WorkingContext, BaseCoreObject, "DB_DynSettingsResX");
                }

                return ViewUserControl;
            }
        }
    }
}
