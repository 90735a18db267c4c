/*
 * Opens the settings view when an edit command arrives. Execute handles only the
 * "Application.EditObject" command ID and delegates to the inherited LoadSettingsView with the
 * view identifier, the view name constant and a further string key. A null or any other command ID
 * returns the initial Error result.
 */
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
    /// CommandTarget for SettingsView.
    /// </summary>
    public class SettingsCommandTarget : CommandTargetBase
    {
        /// <summary>
        /// The name of the settings view.
        /// </summary>
        private const string m_SettingsView = "Dynamic Database Settings View";

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The CommandResult.</returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            CommandResult retVal = new CommandResult(CommandReturnCodes.Error);

            // Get current command.
            string commandID = command.CommandID;
            if (commandID == null) { return retVal; }

            switch (commandID)
            {
                case "Application.EditObject":
                    // retVal is passed by reference, so this helper can replace the Error code set
                    // above; if it does not, the command reports Error.
                    LoadSettingsView(command, ref retVal, "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.SettingsView", m_SettingsView, "DB_DySettingsShortResX");
                    break;
                default:
                    break;
            }

            return retVal;
        }
    }
}
