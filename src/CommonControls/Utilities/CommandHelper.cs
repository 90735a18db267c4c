using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities
{
    /// <summary>Helpers for commands.</summary>
    public static class CommandHelper
    {
        /// <summary>The command's only object when it is a T; else the default of T.</summary>
        public static T GetSingleCommandObject<T>(ICommand command)
        {
            if (command != null && command.Selection != null && command.Selection.Count == 1 && command.Selection[0] is T)
            {
                return (T)command.Selection[0];
            }

            return default(T);
        }
    }
}
