/*
 * Wraps one control description for a form designer. It copies the description's name, position,
 * size, visibility and background into fields, picks a label or image inner control, and builds a
 * new Control from the current state in ToControl. Property setters never assign their field
 * directly: SetProperty records a value-change command with the undo/redo manager, and the field
 * changes only inside that command's action. Arrow-key nudges go through paired undo/redo
 * commands. Drags and resizes change fields live through MoveBy/ResizeBy and record one command at
 * the end through MoveDone/ResizeDone. Each recorded action first asks the owning form to select
 * this control.
 */
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.UndoRedo;
using PriceChecker.Designer.ViewModels.Controls;
using Shell.Exchange.Online.InfoKey.DeviceProfile;
using Shell.Presentation.Registration.Configurable;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Control = Shell.Exchange.Online.InfoKey.DeviceProfile.Control;

namespace PriceChecker.Designer.ViewModels
{
    public class FormControlViewModel : INotifyPropertyChanged
    {
        private readonly Control _description;
        private readonly UndoRedoManager _undoRedo;
        private readonly FormViewModel _form;
        private readonly MessageCreator _messageCreator;

        /// <summary>
        /// Fallback size of 800 wide by 600 high, used when the description's size is empty.
        /// </summary>
        private static readonly int _screenHeight = 600;
        private static readonly int _screenWidth = 800;

        /// <summary>
        /// CreateControl and the undo/redo actions write backing fields like this one directly,
        /// bypassing the setter, so loading and replaying record no new history.
        /// </summary>
        private string _name;

        public string Name 
        { 
            get { return _name; }
            set 
            {
                // The lambda receives the instance to write, so the recorded command can apply
                // either the old or the new value later.
                SetProperty(
                    (x, v) => x._name = v,
                    _name,
                    value);
            }
        }

        /// <summary>
        /// Label or image control chosen in CreateControl; ToControl passes it the result so it can
        /// add its type-specific fields.
        /// </summary>
        public IFormControl Inner { get; private set; }

        private int _height;

        public int Height
        {
            get { return _height; }
            set
            {
                SetProperty(
                    (x, v) => x._height = v,
                    _height,
                    value
                    );
            }
        }

        private int _width;

        public int Width
        {
            get { return _width; }
            set
            {
                SetProperty(
                    (x, v) => x._width = v,
                    _width,
                    value);
            }
        }


        private int _x;
        public int X
        {
            get { return _x; }
            set
            {
                SetProperty(
                    (fc, v) => fc._x = v,
                    _x,
                    value);
            }
        }

        private int _y;

        public int Y
        {
            get { return _y; }
            set
            {
                SetProperty(
                    (fc, v) => fc._y = v,
                    _y,
                    value);
            }
        }

        private bool _visible;

        public bool Visible
        {
            get { return _visible; }
            set
            {
                SetProperty(
                    (x, v) => x._visible = v,
                    _visible,
                    value);
            }
        }

        private Color _background;

        public Color Background
        {
            get { return _background; }
            set
            {
                SetProperty(
                    (x, v) => x._background = v,
                    _background,
                    value);
            }
        }

        private bool _isSelected;

        /// <summary>
        /// Not routed through SetProperty, so selection is kept out of undo history; the setter
        /// raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value;  OnPropertyChanged(); }
        }

        public FormControlViewModel(Control description, UndoRedoManager undoRedo, FormViewModel form, MessageCreator messageCreator)
        {
            _description = description;
            _undoRedo = undoRedo;
            _form = form;
            _messageCreator = messageCreator;
            // Runs after the dependencies are stored, because the inner controls receive _undoRedo
            // and _messageCreator.
            CreateControl(description);
        }

        private void CreateControl(Control description)
        {
            // Falls back to the binding and then the type when earlier values are null, e.g. Name
            // null and Binding "Price" gives "Price".
            _name = description.Name ?? description.Binding ?? description.Type;

            var size = description.GetSize();
            if (size.IsEmpty)
                size = new Gdk.Size(_screenWidth, _screenHeight);

            var location = description.GetLocation();

            // Every type other than Label gets an image control.
            if (description.Type == ControlTypes.Label)
            {
                Inner = new LabelFormControl(description, _undoRedo, this);
            }
            else
            {
                Inner = new ImageFormControl(description, _undoRedo, this, _messageCreator);
            }

            _x = location.X;
            _y = location.Y;
            _height = size.Height;
            _width = size.Width;
            _visible = description.GetVisible();

            // A BackColor of zero is read as transparent; any other value goes through the
            // description's colour conversion.
            if (description.BackColor != 0)
                _background = description.GetBackgroundColor().ToColor();
            else
                _background = Colors.Transparent;
        }

        /// <summary>
        /// Each read builds a new command that gives keyboard focus to the element passed as its
        /// parameter.
        /// </summary>
        public ICommand ItemClicked
        {
            get
            {
                return new DelegatingCommand<IInputElement>(ItemClickedImpl);
            }
        }

        private void ItemClickedImpl(IInputElement x)
        {
            Keyboard.Focus(x);
        }

        public ICommand GotFocus
        {
            get
            {
                return new DelegatingCommand(GotFocusImpl);
            }
        }

        /// <summary>
        /// Focus on this control makes it the form's selection.
        /// </summary>
        private void GotFocusImpl()
        {
            _form.EnsureSelected(this);
        }

        /// <summary>
        /// The undo half is the opposite nudge, so undoing a step up moves the control one unit
        /// down again.
        /// </summary>
        public void OnKeyUp()
        {
            _undoRedo.Add(
                new UndoRedoCommand(
                    OnKeyUpImpl,
                    OnKeyDownImpl),
                true);
        }

        /// <summary>
        /// Decreasing Y moves the control up, since Y grows downward in WPF coordinates.
        /// </summary>
        private void OnKeyUpImpl()
        {
            _form.EnsureSelected(this);
            --Y;
        }

        public void OnKeyDown()
        {
            _undoRedo.Add(
                new UndoRedoCommand(
                    OnKeyDownImpl,
                    OnKeyUpImpl),
                true);
        }

        private void OnKeyDownImpl()
        {
            _form.EnsureSelected(this);
            ++Y;
        }

        public void OnKeyLeft()
        {
            _undoRedo.Add(
                new UndoRedoCommand(
                    OnKeyLeftImpl,
                    OnKeyRightImpl),
                true);
        }

        private void OnKeyLeftImpl()
        {
            _form.EnsureSelected(this);
            --X;
        }

        public void OnKeyRight()
        {
            _undoRedo.Add(
                new UndoRedoCommand(
                    OnKeyRightImpl,
                    OnKeyLeftImpl),
                true);
        }

        private void OnKeyRightImpl()
        {
            _form.EnsureSelected(this);
            ++X;
        }

        /// <summary>
        /// Records a finished drag as a single step: redo restores the position at the moment of
        /// this call, undo restores the supplied start. E.g. a drag from (10,20) to (40,25) gives
        /// redo (40,25) and undo (10,20).
        /// </summary>
        public void MoveDone(int originalX, int originalY)
        {

            // Captured now so the closures keep the end-of-drag position even if X and Y change
            // again later.
            var currentX = X; var currentY = Y;
            _undoRedo.Add(
                new UndoRedoCommand(
                    () =>
                    {
                        // Fields are written directly so replaying the move records no further
                        // history.
                        _form.EnsureSelected(this);

                        _x = currentX;
                        _y = currentY;
                        OnPropertyChanged(nameof(X));
                        OnPropertyChanged(nameof(Y));
                    },
                    () =>
                    {
                        _form.EnsureSelected(this);

                        _x = originalX;
                        _y = originalY;
                        OnPropertyChanged(nameof(X));
                        OnPropertyChanged(nameof(Y));
                    }),
                false);
        }

        /// <summary>
        /// Live drag update with no history entry; the gesture becomes undoable only through
        /// MoveDone with the start position.
        /// </summary>
        public void MoveBy(int horizontalChange, int verticalChange)
        {
            _x += horizontalChange;
            _y += verticalChange;
            OnPropertyChanged(nameof(X));
            OnPropertyChanged(nameof(Y));
        }

        /// <summary>
        /// Stores deltas rather than absolute values: redo adds them and undo subtracts them. They
        /// must be the totals of the whole gesture for undo to reach the start state. E.g. widening
        /// by 10 from the left edge passes deltaWidth 10 and deltaX -10.
        /// </summary>
        public void ResizeDone(int deltaWidth, int deltaHeight, int deltaX, int deltaY)
        {
            _undoRedo.Add(
                new UndoRedoCommand(
                    () =>
                    {
                        _form.EnsureSelected(this);

                        _width += deltaWidth;
                        _height += deltaHeight;
                        _x += deltaX;
                        _y += deltaY;
                        OnPropertyChanged(nameof(Width));
                        OnPropertyChanged(nameof(Height));
                        OnPropertyChanged(nameof(X));
                        OnPropertyChanged(nameof(Y));
                    },
                    () =>
                    {
                        _form.EnsureSelected(this);

                        _width -= deltaWidth;
                        _height -= deltaHeight;
                        _x -= deltaX;
                        _y -= deltaY;
                        OnPropertyChanged(nameof(Width));
                        OnPropertyChanged(nameof(Height));
                        OnPropertyChanged(nameof(X));
                        OnPropertyChanged(nameof(Y));
                    }),
                false);
        }

        /// <summary>
        /// Live resize update with no history entry; X and Y change alongside size so a resize from
        /// the left or top edge can move the origin.
        /// </summary>
        public void ResizeBy(int deltaWidth, int deltaHeight, int deltaX, int deltaY)
        {
            _width += deltaWidth;
            _height += deltaHeight;
            _x += deltaX;
            _y += deltaY;
            OnPropertyChanged(nameof(Width));
            OnPropertyChanged(nameof(Height));
            OnPropertyChanged(nameof(X));
            OnPropertyChanged(nameof(Y));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The member name is taken from the calling property, e.g. "Height", so the replayed
        /// action raises the right change notification.
        /// </summary>
        private void SetProperty<T>(Action<FormControlViewModel, T> setter, T oldValue, T newValue, [CallerMemberName]string member = null)
        {
            // Equal values return early, so reassigning a value adds no empty history step.
            if (Equals(oldValue, newValue))
                return;

            _undoRedo.Add(
                new ValueChangeUndoRedoCommand<FormControlViewModel, T>(
                    this,
                    (t, v) =>
                    {
                        // t is this instance, so replaying a change selects the affected control
                        // first.
                        t.EnsureSelected();
                        setter(t, v);
                        OnPropertyChanged(member);
                    },
                    oldValue,
                    newValue),
                true);
        }

        public void EnsureSelected()
        {
            _form.EnsureSelected(this);
        }


        /// <summary>
        /// Binding and Type come from the original description; the other fields come from current
        /// state.
        /// </summary>
        public Control ToControl()
        {
            var result = new Control()
            {
                Name = Name,
                Binding = _description.Binding,
                BackColor = BitConverter.ToInt32(new[]
                {
                    Background.A,
                    Background.R,
                    Background.G,
                    Background.B
                }.Reverse().ToArray(), 0),
                Location = $"{X};{Y}",
                Size = $"{Width};{Height}",
                Type = _description.Type,
                Visible = Visible ? "True" : "False"
            };

            // The inner control adds its own fields to the control that was just built.
            Inner.Serialize(result);

            return result;
        }
    }
}
