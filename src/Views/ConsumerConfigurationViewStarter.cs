using System.Windows.Forms;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views
{
    /// <summary> This class extends ViewStarterBase class.
    /// This class provides instance of Consumer Configuration UserControl.
    /// </summary>
    public class ConsumerConfigurationViewStarter : ViewStarterBase
    {
        #region Properties

        /// <summary> Gets the control.
        /// </summary>
        public override Control Control
        {
            get
            {
                // The control is built once on first access and reused; later reads return the
                // same instance, so BaseCoreObject must be set before the first read.
                if (ViewUserControl == null)
                {
                    // The first flag is true here and false in the provider starter; it is the
                    // only difference between the two views.
                    ViewUserControl = new ServerConfigHolder(true, true, BaseCoreObject);
                }

                return this.ViewUserControl;
            }
        }

        #endregion
    }
}
