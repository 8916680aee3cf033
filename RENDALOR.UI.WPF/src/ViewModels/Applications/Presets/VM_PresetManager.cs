/*
 * Backs a preset browser: it loads a folder tree of presets from a chosen directory and flattens
 * every preset beneath the root into one collection. It exposes a sorted view of that collection
 * that refreshes whenever the search bar changes. Construction and SelectRootCommand both go
 * through SetRoot, which assigns Root, and the Root setter rebuilds Folders and Presets. The view
 * sorts favorites first and then by SearchWeight, which FilterPreset computes from the search
 * tokens. SaveAsPreset writes this object as JSON and reports progress through IsProcessingPreset,
 * PresetProcessingMessage and PresetProcessingAlert.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Prism.Commands;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Helpers;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Filtering;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Applications.Presets
{
    public class VM_PresetManager : VM_Base
    {
        #region Constructors

        public VM_PresetManager()
        {
            SelectRootCommand = new DelegateCommand(BrowseToRoot);

            Presets           = new ObservableCollection<VM_Preset>();

            // Registers _lock so that the binding system takes the same lock as the Root setter
            // when it reads Presets, letting the collection change off the UI thread.
            BindingOperations.EnableCollectionSynchronization(Presets, _lock);

            _presetsViewSource        = new CollectionViewSource {Source = Presets};
            // Kept in a field so the same delegate instance can later be removed from
            // Search.InputChanged.
            _inputChangedHandler      = (s, a) => Refresh();

            // Deferring makes the view re-sort once, after both descriptions are added, instead of
            // after each change.
            using (PresetsView.DeferRefresh())
            {
                PresetsView.SortDescriptions.Clear();
                // Favorites come first, and within each group a higher SearchWeight comes first.
                PresetsView.SortDescriptions.Add
                    (new SortDescription(nameof(VM_Preset.IsFavorite), ListSortDirection.Descending));
                PresetsView.SortDescriptions.Add
                    (new SortDescription(nameof(VM_Preset.SearchWeight), ListSortDirection.Descending));
            }

            // Removing before adding keeps a single subscription even if this code runs again.
            Search.InputChanged -= _inputChangedHandler;
            Search.InputChanged += _inputChangedHandler;

            // Loads DefaultPath when it exists; otherwise Root stays null and the view stays
            // empty.
            SetRoot();
        }

        #endregion

        #region Properties

        public ObservableCollection<VM_PresetFolder> Folders { get; } = new ObservableCollection<VM_PresetFolder>();
        public VM_SearchBar Search { get; } = new VM_SearchBar();

        #endregion

        #region Fields

        private readonly EventHandler          _inputChangedHandler;
        private          VM_PresetFolder       _root;
        private          CollectionViewSource  _presetsViewSource;
        private          bool                  _isProcessingPreset;
        private          string                _presetProcessingMessage;
        private          Alert                 _presetProcessingAlert;
        private          VM_Preset             _selected;
        private readonly object                _lock = new object();

        #endregion

        #region Accessors

        protected VM_PresetFolder Root
        {
            get                  => _root;
            set
            {
                // Assigning the folder that is already set does nothing, so the lists are not
                // rebuilt.
                if (Equals(_root, value)) return;

                _root = value;
                OnPropertyChanged(nameof(Root));

                Folders.Clear();
                if (_root is null == false) Folders.Add(_root);

                // The presets view lists the presets of every folder under the root.
                lock (_lock)
                {
                    Presets.Clear();
                    // Walks the folder tree depth-first with a stack instead of recursion, adding
                    // each folder's presets and then pushing its subfolders.
                    var folders = new Stack<VM_PresetFolder>(Folders);
                    while (folders.Count > 0)
                    {
                        var folder = folders.Pop();
                        foreach (var preset in folder.Presets) Presets.Add(preset);
                        foreach (var subFolder in folder.SubFolders) folders.Push(subFolder);
                    }
                }
                // The rebuild changed the view's count, so bindings to HasItems must read it
                // again.
                OnPropertyChanged(nameof(HasItems));
            }
        }

        public ICommand SelectRootCommand { get; }

        protected ObservableCollection<VM_Preset> Presets { get; }
        public    ICollectionView                 PresetsView =>                                              _presetsViewSource?.View;
        /// <summary>
        /// Counts the items the view currently shows and is false when there is no view.
        /// </summary>
        public    bool                            HasItems    => ((CollectionView) PresetsView)?.Count > 0;

        public bool IsProcessingPreset
        {
            get => _isProcessingPreset;
            protected set
            {
                if (_isProcessingPreset == value) return;

                _isProcessingPreset = value;
                OnPropertyChanged(nameof(IsProcessingPreset));
            }
        }

        public string PresetProcessingMessage
        {
            get => _presetProcessingMessage;
            protected set
            {
                if (string.Equals(_presetProcessingMessage, value, StringComparison.Ordinal)) return;

                _presetProcessingMessage = value;
                OnPropertyChanged(nameof(PresetProcessingMessage));
            }
        }

        public Alert PresetProcessingAlert
        {
            get => _presetProcessingAlert;
            protected set
            {
                if (Equals(_presetProcessingAlert, value)) return;

                _presetProcessingAlert = value;
                OnPropertyChanged(nameof(PresetProcessingAlert));
            }
        }

        public VM_Preset Selected
        {
            get => _selected;
            set
            {
                if (Equals(_selected, value)) return;

                _selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        /// <summary>
        /// Serves as the picker's starting folder and as the root loaded at construction.
        /// </summary>
        protected string DefaultPath { get; } = @"C:\Users\alex\Downloads\TestPresets";

        #endregion

        #region Methods

        private void BrowseToRoot()
        {
            var dialog = new CommonOpenFileDialog {IsFolderPicker = true, DefaultDirectory = DefaultPath};

            // ReSharper disable once ExceptionNotDocumented
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok) return;

            // Reached only after OK; cancelling returns earlier and keeps the current root.
            SetRoot(dialog.FileName);
        }

        private void SetRoot(string path = null)
        {
            // Null falls back to DefaultPath; if the result is not an existing directory, Root
            // keeps its previous value and no error is raised.
            if (path is null) path = DefaultPath;

            // ReSharper disable once ExceptionNotDocumented
            if (Directory.Exists(path)) Root = new VM_PresetFolder(path);
        }

        /// <summary>
        /// Scores a preset against the search tokens, stores the score in SearchWeight (the second
        /// sort key) and reports a match only when the score is positive.
        /// </summary>
        protected internal bool FilterPreset(VM_Preset preset)
        {
            var                length     = 0d;
            var                resultLower = string.IsNullOrEmpty(preset.Description) ? null : preset.Description.ToLowerInvariant();
            var                aliasLower  = string.IsNullOrEmpty(preset.Alias) ? null : preset.Alias.ToLowerInvariant();

            // With no tokens and non-empty input, the method returns false before SearchWeight is
            // written, so the weight keeps its last value; with empty input the weight becomes 0
            // and the result is also false.
            if (Search.Tokens.Count == 0)
            {
                if (!string.IsNullOrEmpty(Search.Input)) return false;
            }
            else
            {
                // Each lower-cased token adds 10 when found in the alias and 1 when found in the
                // description; token "red" with alias "Red Glow" and description "red tone" scores
                // 11, and a second token that matches only the description makes it 12.
                foreach (var input in Search.Tokens.Select(t => t.ToLowerInvariant()))
                {
                    if (aliasLower is null == false && aliasLower.Contains(input)) length += 10;

                    if (resultLower is null == false && resultLower.Contains(input)) length++;
                }
            }

            preset.SearchWeight = length;

            return preset.SearchWeight > 0;
        }

        protected virtual void Refresh()
        {
            // ReSharper disable once ExceptionNotDocumented
            try
            {
                // Re-applies the current filter and sort, then republishes HasItems; any exception
                // goes to UIClient.Notify instead of escaping into the search bar's event.
                PresetsView.Refresh();
                OnPropertyChanged(nameof(HasItems));
            }
            catch (Exception e)
            {
                UIClient.Notify(e);
            }
        }

        protected virtual void ResetPresetProcessing()
        {
            PresetProcessingMessage = null;
            PresetProcessingAlert   = null;
            IsProcessingPreset      = false;
        }

        public virtual void SaveAsPreset(string path)
        {
            // Clears the previous message and alert so a new save does not show the last outcome.
            ResetPresetProcessing();

            try
            {
                IsProcessingPreset = true;

                PresetProcessingMessage = "Saving preset...";

                // Creates the target folder first because File.WriteAllText does not create
                // missing directories.
                var parent = Path.GetDirectoryName(path);
                if (Directory.Exists(parent) == false) Directory.CreateDirectory(parent);

                // The JSON comes from serializing this view model object itself.
                var json = SerializationHelpers.SerializeJson(this);
                File.WriteAllText(path, json);

                PresetProcessingMessage = "Preset saved at " + path;
            }
            catch (Alert e)
            {
                // Only Alert exceptions are captured for display; any other exception propagates
                // to the caller after the finally block clears the busy flag.
                PresetProcessingAlert = e;
            }
            finally
            {
                // Clearing the busy flag here leaves the last message, such as the saved path, on
                // display.
                IsProcessingPreset = false;
            }
        }

        #endregion
    }
}
