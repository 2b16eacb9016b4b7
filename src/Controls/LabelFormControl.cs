/*
 * Holds the text of a label control and writes it back to the control description on Serialize.
 * Edits go through the shared undo/redo manager. The field is changed only by the recorded
 * command, both when the edit is first applied and on each undo or redo.
 */
using PriceChecker.Designer.Refs.Infrastructure;
using PriceChecker.Designer.UndoRedo;
using Shell.Exchange.Online.InfoKey.DeviceProfile;

namespace PriceChecker.Designer.ViewModels.Controls
{
    public class LabelFormControl : BasicViewModel, IFormControl
    {
        private readonly UndoRedoManager _undoRedo;
        private readonly FormControlViewModel _owner;
        private string _text;

        public LabelFormControl(Control description, UndoRedoManager undoRedo, FormControlViewModel owner)
        {
            _undoRedo = undoRedo;
            _owner = owner;
            _text = description.Text;
        }

        /// <summary>
        /// Undoable: each apply or revert reselects the owner.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;

                // Old and new text are captured when the edit is made, so undo restores exactly
                // the text from before this edit. For example, changing 'A' to 'B' undoes back to
                // 'A'.
                _undoRedo.Add(new ValueChangeUndoRedoCommand<LabelFormControl, string>(this, (t, v) =>
                {
                    _owner.EnsureSelected();
                    t._text = v;
                    t.OnPropertyChanged(nameof(Text));
                }, _text, value), true);
            }
        }

        public void Serialize(Control control)
        {
            control.Text = Text;
        }
    }
}
