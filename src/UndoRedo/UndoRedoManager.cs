/*
 * Keeps two stacks of steps. An added step goes onto the undo stack and empties the redo stack.
 * Undo and Redo run the top step and move it to the other stack. CanUndo and CanRedo are refreshed
 * after each change. A running flag, set for the duration of any step, decides whether an Add is
 * recorded.
 */
using System;
using System.Collections.Generic;
using Shell.Shared;

namespace PriceChecker.Designer.UndoRedo
{
    public class UndoRedoManager
    {
        private readonly Stack<UndoRedoCommand> _undo = new Stack<UndoRedoCommand>();
        private readonly Stack<UndoRedoCommand> _redo = new Stack<UndoRedoCommand>();
        private bool _running;

        public Observable<bool> CanUndo { get; } = new Observable<bool>();

        public Observable<bool> CanRedo { get; } = new Observable<bool>();

        /// <summary>
        /// A command added while another one runs is part of that one: it is run if asked, but
        /// not recorded, so the outer command stays a single step.
        /// </summary>
        public void Add(UndoRedoCommand command, bool execute)
        {
            if (_running)
            {
                if (execute)
                    command.Redo();
                return;
            }

            // The step runs before it is pushed, so a step that throws is not recorded and the
            // redo stack keeps its steps.
            if (execute)
                Run(command.Redo);
            _undo.Push(command);
            // A new step branches off from the current state, so the steps that were undone can no
            // longer be redone.
            _redo.Clear();
            UpdateFlags();
        }

        public void Undo() => Move(_undo, _redo, x => x.Undo());

        public void Redo() => Move(_redo, _undo, x => x.Redo());

        public void Clear()
        {
            _undo.Clear();
            _redo.Clear();
            UpdateFlags();
        }

        private void Move(Stack<UndoRedoCommand> from, Stack<UndoRedoCommand> to, Action<UndoRedoCommand> action)
        {
            // With an empty stack nothing happens, and the flags stay as they are.
            if (from.Count == 0)
                return;

            var command = from.Pop();
            Run(() => action(command));
            // If the action throws, the step has already been popped and is not pushed onto the
            // other stack.
            to.Push(command);
            UpdateFlags();
        }

        private void Run(Action action)
        {
            _running = true;
            try
            {
                action();
            }
            finally
            {
                // The flag is reset even when the action throws, so later adds are recorded again.
                _running = false;
            }
        }

        private void UpdateFlags()
        {
            CanUndo.Value = _undo.Count > 0;
            CanRedo.Value = _redo.Count > 0;
        }
    }
}
