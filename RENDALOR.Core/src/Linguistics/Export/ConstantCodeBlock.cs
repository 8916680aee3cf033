using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Procedures;

namespace RENDALOR.Linguistics.Export {
    /// <summary>
    ///     Represents a constant code block.
    /// </summary>
    public class ConstantCodeBlock : CodeBlock {
        /// <summary>
        /// Holds merged text until Value is next read; null whenever no merge is pending.
        /// </summary>
        private StringBuilder _builder;

        /// <summary>
        /// True while _builder holds text that has not yet been copied back into base.Value.
        /// </summary>
        private bool _isComposed;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConstantCodeBlock" /> class.
        /// </summary>
        /// <param name="text">
        ///     The text.
        /// </param>
        /// <param name="newLine">
        ///     Whether to insert a new line after the text is rendered.
        /// </param>
        public ConstantCodeBlock(String text, Boolean newLine) : base(false) {
            base.Value = text;
            base.NewLine = newLine;
        }

        /// <summary>
        ///     Gets or sets the constant value.
        /// </summary>
        /// <value>
        ///     The constant value.
        /// </value>
        [DataMember]
        internal override String Value {
            get {
                // Pending merged text is flushed into base.Value on first read, so repeated merges
                // cost one string build.
                if (_isComposed) {
                    base.Value = _builder.ToString();
                    _builder = null;
                    _isComposed = false;
                }

                return base.Value;
            }
            set {
                base.Value = value;
                // Assigning drops any pending merge and its builder, so a later Merge appends to
                // the new value.
                _builder = null;
                _isComposed = false;
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        ///     Gets or sets whether to insert a new line after the code has been rendered.
        /// </summary>
        /// <value>
        ///     Whether to insert a new line after the code has been rendered.
        /// </value>
        [DataMember]
        internal override Boolean NewLine {
            get { return base.NewLine; }
            set {
                if (base.NewLine != value) {
                    // Turning the flag on merges an empty string, which creates the builder so
                    // later merges append to the current text.
                    if (value && !_isComposed) {
                        Merge(String.Empty);
                    }

                    base.NewLine = value;
                }

                OnPropertyChanged(nameof(NewLine));
            }
        }

        /// <inheritdoc />
        protected override Boolean IsConstant => true;

        /// <inheritdoc />
        internal override String RenderText(LanguageExportGraph exportGraph, Boolean skipSelf = false) {
            if (!NewLine) {
                return Value;
            }

            return Value + Environment.NewLine;
        }

        /// <summary>
        /// Appends value after this block's text, inserting a line break first when this block
        /// already ends with one. The incoming newLine then becomes this block's own trailing flag,
        /// e.g. "a" with NewLine true merged with "b" gives "a\r\nb".
        /// </summary>
        internal CodeBlock Merge(String value, Boolean newLine = false) {
            // An empty value with no trailing break changes nothing, so the block is returned as
            // is.
            if (String.IsNullOrEmpty(value) && !newLine) {
                return this;
            }

            if (_builder == null) {
                _builder = new StringBuilder();
                _builder.Append(Value);
                _isComposed = true;
            }

            if (NewLine) {
                _builder.AppendLine();
            }

            _builder.Append(value);
            // Written to base so the NewLine setter's merge logic does not run again.
            base.NewLine = newLine;
            return this;
        }

        internal CodeBlock Merge(ConstantCodeBlock value) {
            // Passes the other block's bare text and its flag separately, so its trailing break is
            // not doubled.
            return Merge(value.Value, value.NewLine);
        }
    }

}
