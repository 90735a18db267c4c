namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.CommandTargets
{
    using System;

    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;

    /// <summary>
    /// Opens the consumer configuration editor when an object is edited.
    /// </summary>
    public class ConsumerConfigCommandTarget : CommandTargetBase
    {
        /// <summary>
        /// The constant string containing the name of the view in the role for the consumer configuration.
        /// </summary>
        private const string m_ConsumerConfigView = "Dynamic Database Consumer Configuration View";

        #region ICommandTarget-Members

        /// <summary>
        /// Executes the command.
        /// The Command is identified by the it's id.
        /// </summary>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Commands other than Application.EditObject fall through and are reported as Aborted.
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Aborted);

            switch (command.CommandID)
            {
                case "Application.EditObject":
                    // The view identifier and the role view name must match the registered view,
                    // or nothing opens.
                    LoadConfigurationView(command, ref commandResult, "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ConsumerConfigurationView", m_ConsumerConfigView, true);
                    break;
            }

            return commandResult;
        }
        #endregion
    }
}
