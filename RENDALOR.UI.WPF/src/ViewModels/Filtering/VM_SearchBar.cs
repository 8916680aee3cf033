using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Data;
using System.Windows.Input;
using RENDALOR.UI.ViewModels;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ViewModels.Filtering
{
    /// <summary>
    /// Parses words from an input using a separator character, each unique word is "Tokenized" and stored in a list for display elsewhere.
    /// It supports simple addition, but you must override <see cref="VM_SearchBar.GetVisibleInputString(string)"/> for editing (see <see cref="VM_SearchBar{T}"/>)
    /// </summary>
    [DataContract]
    public class VM_SearchBar : VM_Base
    {
        public event EventHandler InputChanged;

        private char _separator = ' ';

        /// <summary>
        /// The "link" used to create a list from a single string <br/>
        /// For example:<br/>
        /// <see cref="Separator"/> = " ", and the resulting list contains: {"hello", "world"}
        /// </summary>
        [DataMember(Order = 0)]
        public char Separator
        {
            get { return _separator; }
            set
            {
                // A new Separator changes how Input is read and split, so Input is re-parsed and
                // every dependent property is refreshed.
                if (_separator == value) return;
                _separator = value;
                // Parsing runs before the change notifications, so bindings read Tokens that
                // already match the new Separator.
                OnInputChanged();
                OnPropertyChanged("Input");
                OnPropertyChanged("SerializableInput");
                OnPropertyChanged("Separator");
            }
        }

        private const string ClearPlaceholderString = "search...";
        private string _clearPlaceholder = ClearPlaceholderString;

        /// <summary>
        /// Defines the watermark text of the SearchBar text box
        /// </summary>
        [DataMember(Order = 1)]
        public string Watermark
        {
            get { return _clearPlaceholder; }
            set
            {
                if (string.Equals(_clearPlaceholder, value)) return;
                _clearPlaceholder = value;
                OnPropertyChanged("Watermark");
            }
        }

        /// <summary>
        /// The raw input string that defines the filtration, you should handle parsing this "Input" string yourself, as it's only used for visual feedback to the user.<br/>
        /// Afterwards you can bind to <see cref="Tokens"/>, a list of words from this input string that <b>something else</b> in your application can use for <br/>
        /// querying or filtering your data as it wants to. This is so you can have multiple visual indicators of exactly what input this class is parsing.<br/>
        /// <br/>
        /// For example:<br/>
        /// <see cref="Separator"/> = " "<br/>
        /// <see cref="Input"/> = "hello world"<br/>
        /// <see cref="Tokens"/> = {"hello", "world"}<br/>
        /// Thus, "isPrefixOrSufix" MIGHT use Tokens to return every file that ends in "hello" or starts with "world", and a "FileView" bound to Tokens<br/>
        /// would show that a user is filtering by "hello" and "world".
        /// </summary>
        public string Input
        {
            // Leading whitespace is dropped and each doubled Separator collapses to one; with
            // Separator ' ', "  a  b" reads back as "a b". Longer runs only halve per read, so "a
            // b" reads as "a  b".
            get { return GetVisibleInputString(_rawInput)?.TrimStart().Replace(Separator + "" + Separator, Separator + ""); }
            set
            {
                // Equality is checked against the raw text, not the trimmed visible Input, so
                // whitespace-only edits still re-parse.
                if (string.Equals(_rawInput, value)) return;
                _rawInput = value;
                OnPropertyChanged("SerializableInput");
                OnPropertyChanged("Input");
                OnInputChanged();
            }
        }

        /// <summary>
        /// The RAW input string behind <see cref="Input"/>
        /// </summary>
        protected string _rawInput;
        [DataMember(Order = 2)]
        protected string SerializableInput
        {
            get { return GetSerializableInputString(); }
            set
            {
                // Comparing against the freshly built string avoids feeding the same text back
                // into Input.
                if (string.Equals(SerializableInput, value)) return;
                Input = value;
                OnPropertyChanged("SerializableInput");
            }
        }

        /// <summary>
        /// A list of unique words, from VM_SearchBar.Input, split by the <see cref="Separator"/>
        /// </summary>
        public ObservableCollection<string> Tokens => _tokens ?? (_tokens = new ObservableCollection<string>());
        private ObservableCollection<string> _tokens;

        /// <summary>
        /// The view of the Bindable <see cref="Tokens"/> <see cref="ObservableCollection{T}"/>
        /// </summary>
        public ICollectionView TokensView { get; }

        public ICommand ParseCommand { get; }

        public ICommand ClearCommand { get; }

        public VM_SearchBar()
        {
            _tokens = new ObservableCollection<string>();
            // TokensView is the default view over the same collection, so sorting or filtering it
            // is shared with every other binding to Tokens.
            TokensView = CollectionViewSource.GetDefaultView(Tokens);

            ParseCommand = new DelegateCommand<string>(Parse);
            ClearCommand = new DelegateCommand(Clear);
        }

        //prevents duplicates
        protected virtual void AddToken(string token)
        {
            // Skips duplicates so a word typed twice appears once in Tokens.
            if (!Tokens.Contains(token))
                Tokens.Add(token);
        }

        protected virtual void RemoveToken(string token)
        {
            Tokens.Remove(token);
        }

        /// <summary>
        /// Clears <see cref="Tokens"/> and <see cref="Input"/>.
        /// </summary>
        public virtual void Clear()
        {
            // A copy is iterated because RemoveToken edits Tokens; going through RemoveToken keeps
            // any override's bookkeeping in step.
            foreach (string token in Tokens.ToList())
                RemoveToken(token);
            // Setting Input to empty re-enters OnInputChanged, which parses an empty string and
            // raises InputChanged.
            Input = "";
        }

        protected virtual string GetSerializableInputString()
        {
            var serializableInput = Input;
            var inputWords = (serializableInput ?? string.Empty).Split(Separator);
            var missingTokens = Tokens?.Where(t => !inputWords.Contains(t)).ToList();
            if (missingTokens?.Count > 0)
            {
                // Tokens not already present in Input are placed before it, each followed by the
                // Separator, so a restored value goes back through Input and is parsed again from that text.
                serializableInput = string.Join(Separator + "", missingTokens) + Separator + serializableInput;
            }
            return serializableInput;
        }

        /// <summary>
        /// The most simplistic behavior, returns the rawInput unchanged
        /// </summary>
        /// <param name="rawInput">this <see cref="VM_SearchBar"/>'s <see cref="_rawInput"/></param>
        /// <returns></returns>
        protected virtual string GetVisibleInputString(string rawInput)
        {
            return rawInput;
        }

        /// <summary>
        /// Parses <see cref="Input"/> when it has been emptied by the user (which removes every token)<br/>
        /// or when its last character is the <see cref="Separator"/><br/>
        /// ⚠️ any logic inside this function may also be needed inside your "Parse(string toParse)"
        /// </summary>
        protected virtual void OnInputChanged()
        {
            // An empty or whitespace-only Input parses an empty string, which yields no words, so
            // CleanOldTokens removes every token.
            if (string.IsNullOrEmpty(Input?.Trim()))
            {
                Parse(Input?.Trim() ?? string.Empty);
                return;
            }
            // Only a trailing Separator triggers parsing, so a word still being typed is not
            // tokenized yet. The emptiness check above guarantees Input has at least one character
            // here.
            if (Equals(Separator, Input[Input.Length - 1]))
            {
                Parse(Input.Trim()); //this calls RemoveToken
            }
        }

        /// <summary>
        /// This function parses input into <see cref="Tokens"/>, removes the tokens that are no longer present and raises <see cref="InputChanged"/><br/>
        /// For custom/many inheriting classes, <see cref="AddToken"/> and <see cref="RemoveToken"/> should be used to build the specific type of filtering that VM_SearchBar provides to other view models, as well as virtual some of the built-in functions<br/>
        /// ⚠️ When/if you add any behavior to this method, be sure that <see cref="OnInputChanged()"/>, is updated accordingly.
        /// </summary>
        /// <param name="input">the parsed out current word</param>
        protected virtual void Parse(string input)
        {
            // Newlines become separators so pasted multi-line text splits like typed text. The
            // HashSet makes each word count once, and empty entries from repeated separators are
            // dropped.
            var words = new HashSet<string>(input.Trim().Replace(Environment.NewLine, Separator + "").Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries));
            foreach (var word in words)
                AddToken(word);
            // Runs after adding, so words that are still present are never removed and re-added;
            // only tokens missing from this parse are dropped.
            CleanOldTokens(words);
            // InputChanged is raised only from Parse, so typing a partial word without a trailing
            // Separator does not notify listeners.
            InputChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Takes in every "unique" word from <see cref="Input"/> from the last time it was parsed, then looks through <see cref="Tokens"/><br/>
        /// and removes any "old"/no-longer-in-this-list of words.<br/>
        /// Example: The user previously had the term "yessir" in VM_SearchBar.Input, but removed it, then this function would remove the old token from Tokens.<br/>
        /// passing-in an empty newTokens, would remove <b>every</b> "old" token from <see cref="Tokens"/> (Use with caution)
        /// </summary>
        /// <param name="newTokens"></param>
        protected virtual void CleanOldTokens(IEnumerable<string> newTokens)
        {
            // Iterates over a copy, since RemoveToken changes Tokens during the loop.
            foreach(var oldToken in Tokens.ToList().Where(t => !newTokens.Contains(t)))
                RemoveToken(oldToken);
        }

    }
}
