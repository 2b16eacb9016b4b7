/*
 * A pair of actions that apply and revert one step. A subclass builds the pair from a setter plus
 * the old and new values.
 */
using System;

namespace PriceChecker.Designer.UndoRedo
{
    public class UndoRedoCommand
    {
        private readonly Action _redo;
        private readonly Action _undo;

        public UndoRedoCommand(Action redo, Action undo)
        {
            _redo = redo;
            _undo = undo;
        }

        public void Redo() => _redo();

        public void Undo() => _undo();
    }

    public class ValueChangeUndoRedoCommand<TTarget, T> : UndoRedoCommand
    {
        /// <summary>
        /// Redo passes newValue and Undo passes oldValue to the same setter. For example, with old
        /// 'A' and new 'B', redo gives 'B' and undo gives 'A'.
        /// </summary>
        public ValueChangeUndoRedoCommand(TTarget target, Action<TTarget, T> setter, T oldValue, T newValue)
            : base(() => setter(target, newValue), () => setter(target, oldValue))
        {
        }
    }
}
