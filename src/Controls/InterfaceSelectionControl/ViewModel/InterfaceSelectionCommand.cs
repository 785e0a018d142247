using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel
{
    /// <summary>
    /// Represents an interface selection command.
    /// </summary>
    [ComVisible(false)]
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "XAML adds a middle mouse button which should not be handled.")]
    public class InterfaceSelectionCommand : ICommand
    {
        private readonly Predicate<object> canExecute;
        private readonly Action<object> execute;

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSelectionCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute handler.</param>
        public InterfaceSelectionCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSelectionCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute handler.</param>
        /// <param name="canExecute">The can execute handler.</param>
        /// <exception cref="System.ArgumentNullException">execute</exception>
        public InterfaceSelectionCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // Execute is required; canExecute may be null, and then the command can always
            // execute.
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Requery relies on CommandManager.RequerySuggested, which WPF raises on input and
            // focus changes. Handlers are hooked to that static event rather than kept in this
            // instance.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        /// <returns><see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.</returns>
        public bool CanExecute(object parameter)
        {
            // Returns true when no predicate was given.
            return this.canExecute?.Invoke(parameter) ?? true;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
