/*
 * Holds a draft of one tag's name and type for editing and saves it through an edit service. The
 * constructor copies the tag's current values into the draft fields. Edits touch only those fields
 * until a save completes, and then they are written back onto the same TagDto instance that was
 * passed in. IsEditing gates the commands: edit is available only while not editing, and save only
 * while editing. Cancel reloads the draft from the tag, and a failed save raises the error flag
 * and logs the exception.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using FileReader.Other.Tags;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.TrialSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.TrialSelection
{
    public class EditTagViewModel : PropertyChangedBase
    {
       

        public EditTagViewModel(ILogger<EditTagViewModel> logger, IEditItemService<TagDto> service, TagDto tag)
        {
            _logger = logger;
            _service = service;
            _tag = tag;

            // Fills the draft from the tag and clears the error flag; the tag itself is left as it
            // is.
            ResetPropertyValues();

            _editCommand = new DelegateCommand(OnEdit, CanEdit);
            // Failures of the save task go to HandleSaveException. The command keeps its concrete
            // AsyncCommand type so that ButtonContent and the IsEditing setter can use it
            // directly.
            SaveCommand = new AsyncCommand(OnSaveAsync, CanSave, HandleSaveException);
            _cancelCommand = new DelegateCommand(OnCancel);
            SaveButtonContent = new ButtonContent(SaveCommand, Resources.Save);
        }

        /// <summary>
        /// Display strings for every TagType value, in enum declaration order. They are produced by
        /// the same converter that the Type property uses to read and write.
        /// </summary>
        public IEnumerable<string> TagTypes { get; } = Enum.GetValues(typeof(TagType)).Cast<TagType>().Select(type => TagDto.Converter.ToString(type)).ToArray();

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        /// <summary>
        /// A string view over _type: reading converts the enum to text, and writing parses the text
        /// with TagDto.Converter and stores the result through the private TypeEnum.
        /// </summary>
        public string Type
        {
            get => TagDto.Converter.ToString(_type);
            set => TypeEnum = TagDto.Converter.ToEnum(value);
        }
        private TagType TypeEnum
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public bool ErrorMessageVisbile
        {
            get => _isErrorMessageVisible;
            set
            {
                SetProperty(ref _isErrorMessageVisible, value);
            }
        }

        /// <summary>
        /// Each real change re-queries all three commands, so the enabled states of the edit and
        /// save buttons swap together.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                if (SetProperty(ref _isEditing, value))
                {
                    _editCommand.InvokeCanExecuteChanged();
                    SaveCommand.InvokeCanExecuteChanged();
                    _cancelCommand.InvokeCanExecuteChanged();
                }
            }
        }

        #region Commmands

        public ButtonContent SaveButtonContent { get; }

        public ICommand EditCommand => _editCommand;
        public AsyncCommand SaveCommand { get; }
        public ICommand CancelCommand => _cancelCommand;

        private bool CanEdit(object arg)
        {
            return !IsEditing;
        }

        private void OnEdit(object obj)
        {
            IsEditing = true;
        }

        private bool CanSave()
        {
            return IsEditing;
        }

        /// <summary>
        /// Sends a new TagDto built from the tag's id and the draft values. The original tag is
        /// updated only after the awaited UpdateAsync completes, so if the call throws, the tag
        /// keeps its old values and HandleSaveException runs instead.
        /// </summary>
        private async Task OnSaveAsync()
        {
            // Hides any error left from an earlier failed save before the new attempt.
            ErrorMessageVisbile = false;

            TagDto updatedTag = new TagDto(_tag.TagId, Name, TypeEnum);

            await _service.UpdateAsync(updatedTag).SetMinExecutionTime(500);

            _tag.Name = updatedTag.Name;
            _tag.Type = updatedTag.Type;
        }
        /// <summary>
        /// The log uses _tag.Name, which still holds the name from before the edit, because the
        /// write-back in OnSaveAsync did not run.
        /// </summary>
        private void HandleSaveException(Exception obj)
        {
            ErrorMessageVisbile = true;
            _logger.LogError(obj, "Error while saving tag " + _tag.Name);
        }

        /// <summary>
        /// Throws away the draft by reloading it from the tag, then leaves edit mode, which
        /// re-enables EditCommand and disables SaveCommand.
        /// </summary>
        private void OnCancel(object obj)
        {
            ResetPropertyValues();
            IsEditing = false;
        }

        private void ResetPropertyValues()
        {
            Name = _tag.Name;
            TypeEnum = _tag.Type;
            ErrorMessageVisbile = false;
        }

        #endregion
        private readonly ILogger<EditTagViewModel> _logger;
        private readonly IEditItemService<TagDto> _service;
        private readonly TagDto _tag;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _cancelCommand;

        private string _name;
        private TagType _type;
        private bool _isEditing;
        private bool _isErrorMessageVisible;

    }
}
