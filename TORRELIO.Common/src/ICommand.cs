/*
 * Declares a command contract: Execute runs the command with a parameter, CanExecute reports
 * whether it may run, and CanExecuteChanged is the event for signalling that this answer may have
 * changed.
 */
namespace TORRELIO.Common
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Most of all other mvvm frameworks are using this repetitious interface.")]
    public interface ICommand
    {
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Most of all other mvvm frameworks are using this repetitious interface.")]
        event EventHandler CanExecuteChanged;
        bool CanExecute(object parameter);
        void Execute(object parameter);
    }
}
