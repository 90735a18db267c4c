using System;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.CommandTargets
{
    /// <summary>
    /// CommandTarget for ProviderConfigView.
    /// </summary>
    public class ProviderConfigCommandTarget : CommandTargetBase
    {
        /// <summary>
        /// The name of the provider configuration view.
        /// </summary>
        private const string m_ProviderConfigView = "Dynamic Database Provider Configuration View";

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to the CommandTarget.</param>
        /// <returns>The command result.</returns>
        public override CommandResult Execute(ICommand command)
        {
            // A null command throws; a command whose ID is null returns the Error result without
            // loading anything.
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Stays Error unless the load call sets it, so unhandled command IDs report Error.
            CommandResult retVal = new CommandResult(CommandReturnCodes.Error);

            // Get current command.
            string commandID = command.CommandID;
            if (commandID == null) { return retVal; }

            switch (commandID)
            {
                case "Application.EditObject":
                    // Loads the provider configuration view for the edited object, passing the
                    // display name declared above and a true flag to the shared loader.
                    LoadConfigurationView(command, ref retVal, "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ProviderConfigurationView", m_ProviderConfigView, true);
                    break;
                default:
                    break;
            }

            return retVal;
        }
    }
}
