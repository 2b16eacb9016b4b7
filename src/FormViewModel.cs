/*
 * Wraps one form of a profile for the designer. It builds a view model for each control the form
 * holds, tracks which control is selected, and turns back into a profile form with ToForm.
 * Selecting a control goes through the designer first.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.Refs.Infrastructure;
using PriceChecker.Designer.UndoRedo;
using Shell.Exchange.Online.InfoKey.DeviceProfile;

namespace PriceChecker.Designer.ViewModels
{
    public class FormViewModel : BasicViewModel
    {
        private readonly DesignerViewModel _designer;
        private FormControlViewModel _selectedControl;

        public FormViewModel(Form form, UndoRedoManager undoRedo, DesignerViewModel designer, MessageCreator messageCreator)
        {
            _designer = designer;
            Name = form.Name;
            // The view models keep the order of the form's control list, and ToForm writes them
            // back in that same order.
            foreach (var control in form.Controls)
            {
                Controls.Add(new FormControlViewModel(control, undoRedo, this, messageCreator));
            }
        }

        public string Name { get; }

        public ObservableCollection<FormControlViewModel> Controls { get; } = new ObservableCollection<FormControlViewModel>();

        public FormControlViewModel SelectedControl
        {
            get => _selectedControl;
            set => SetProperty(ref _selectedControl, value);
        }

        /// <summary>
        /// Shows this form in the designer and makes the control the only selected one.
        /// </summary>
        public void EnsureSelected(FormControlViewModel control)
        {
            // The designer is told before any control is marked.
            _designer.EnsureSelected(this);
            // Clearing the old mark keeps at most one control marked. Passing the same control
            // again unmarks it and then marks it again.
            if (SelectedControl != null)
                SelectedControl.IsSelected = false;
            SelectedControl = control;
            control.IsSelected = true;
        }

        /// <summary>
        /// A new Form is built on each call, and only its name and controls are set.
        /// </summary>
        public Form ToForm() => new Form { Name = Name, Controls = Controls.Select(x => x.ToControl()).ToList() };
    }
}
