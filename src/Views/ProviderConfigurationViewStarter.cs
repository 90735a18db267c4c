using System.Windows.Forms;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views
{
    /// <summary> This class extends ViewStarterBase class.
    /// This class provides instance of Provider Configuration UserControl.
    /// </summary>
    public class ProviderConfigurationViewStarter : ViewStarterBase
    {
        #region Properties

        /// <summary>
        /// Gets the control.
        /// </summary>
        public override Control Control
        {
            get
            {
                // The control is built once on first access and reused, so BaseCoreObject must be
                // set before the first read.
                if (ViewUserControl == null)
                {
                    // Same holder as the consumer starter but with the first flag false, which is
                    // what makes this the provider view.
                    ViewUserControl = new ServerConfigHolder(false, true, BaseCoreObject);
                }

                return this.ViewUserControl;
            }
        }

        #endregion
    }
}
