/*
 * Wraps delegates as WPF commands: one without a parameter that can be gated by a Fact, and one
 * that passes its parameter on as T.
 */
using System;
using System.Windows.Input;

namespace PriceChecker.Designer.Infrastructure
{
    public class DelegatingCommand : ICommand
    {
        private readonly Action _action;
        private readonly Fact _fact;

        public DelegatingCommand(Action action, Fact fact = null)
        {
            _action = action;
            _fact = fact;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the fact itself, so WPF rechecks CanExecute whenever the
            // fact reports a change. Without a fact, the handlers are dropped.
            add { if (_fact != null) _fact.Changed += value; }
            remove { if (_fact != null) _fact.Changed -= value; }
        }

        /// <summary>
        /// A command built without a fact is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => _fact?.Value ?? true;

        public void Execute(object parameter) => _action();
    }

    public class DelegatingCommand<T> : ICommand
    {
        private readonly Action<T> _action;

        public DelegatingCommand(Action<T> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        /// <summary>
        /// The parameter is cast to T, so a parameter of another type throws.
        /// </summary>
        public void Execute(object parameter) => _action((T)parameter);
    }
}
