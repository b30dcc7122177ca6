/*
 * Holds an INI document as a tree: sections keyed by name, properties keyed by name within each
 * section, and each property an ordered list of values with text and an optional comment. Load
 * reads text in one character-by-character pass, routing comment lines to the file, the next
 * property or the end of the preceding section. ToString and Save write the tree back with the
 * unnamed section first. Each level raises a cancellable changing event before a change and a
 * changed event after it. Containers veto the disposal of children they hold, and detach that veto
 * before disposing children they remove, replace or clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace ElveRo.PG5 {
    /// <summary>
    /// Root container keyed by section name. The empty-string key holds properties that appear
    /// before any header. Lookups use an invariant-culture comparer that ignores case unless
    /// NameCaseSensitive is set.
    /// </summary>
    public class IniFileEx : Dictionary<string, IniFileEx.Section>, ICloneable, IDisposable {
        #region Dispose

        /// <summary>
        /// Set once in a constructor. Add and the indexer reject a section whose flag differs, so
        /// the file and every section compare names the same way.
        /// </summary>
        public readonly bool NameCaseSensitive;

        /// <summary>
        /// Becomes true only at the end of a Dispose(true) that no OnDisposing handler cancelled.
        /// </summary>
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// With disposing false, both blocks of Dispose(bool) are skipped, so finalization touches
        /// no section and no event.
        /// </summary>
        ~IniFileEx() { Dispose(disposing: false); }

        public event PropertyChangingCancelEventHandler OnDisposing;
        public event PropertyChangedEventHandler OnDisposed;

        public void Dispose() {         // Because not override constructors is no need to sealing Dispose method
            Dispose(disposing: true);   // calls
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs in this order: ask OnDisposing, detach veto handlers, dispose each section, empty
        /// the dictionary, set IsDisposed, raise OnDisposed.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!IsDisposed) {
                if (disposing) {
                    if (OnDisposing != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(true);
                        OnDisposing(this, args);
                        // Returning here also skips the event clearing below, so after a vetoed
                        // dispose the file stays usable with all its subscribers still attached.
                        if (args.Cancel) {
                            return;
                        }
                    }

                    // The file's own DoSectionDisposing would cancel each section.Dispose call
                    // below. Every section is therefore unhooked first; without this step the
                    // sections would stay alive and populated.
                    foreach (Section value in Values) {
                        value.OnDisposing -= DoSectionDisposing;
                    }

                    foreach (Section section in Values) {
                        section.Dispose();
                    }

                    // base.Clear empties the dictionary without the collection events and
                    // per-section disposal that the new Clear adds.
                    base.Clear();

                    IsDisposed = true;

                    if (OnDisposed != null) {
                        OnDisposed(this, new PropertyChangedEventArgs(false));
                    }
                }
            }

            // Runs on every uncancelled Dispose(true), including repeated calls on an already
            // disposed file, and drops all subscribers so the file no longer references their
            // handlers.
            if (disposing) {
                OnCollectionChanged = null;
                OnCollectionChanging = null;
                OnCommentChanged = null;
                OnCommentChanging = null;
                OnDisposed = null;
                OnDisposing = null;
            }
        }

        #endregion

        #region Comment

        /// <summary>
        /// Raised before and after a Comment change; the changing handler may cancel it.
        /// </summary>
        public event PropertyChangingCancelEventHandler OnCommentChanging;
        public event PropertyChangedEventHandler OnCommentChanged;

        private string _comment;
        /// <summary>
        /// Multi-line header comment for the whole file; null means no header. ToString writes each
        /// of its lines prefixed by the comment separator.
        /// </summary>
        public string Comment {
            get {
                return _comment;
            }
            set {
                // Reading still works after disposal; only assignment is refused.
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }

                // String.Compare treats two nulls as equal, so assigning the current value, null
                // included, raises no event. Null and the empty string count as different.
                if (String.Compare(_comment, value, StringComparison.Ordinal) == 0) {
                    return;
                }

                if (OnCommentChanging != null) {
                    PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                    OnCommentChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }
                // Captured before the assignment so OnCommentChanged receives the previous text.
                PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_comment);
                _comment = value;
                if (OnCommentChanged != null) {
                    OnCommentChanged(this, oldValues);
                }
            }
        }

        #endregion

        /// <summary>
        /// Shared message for every ToString or Load overload given a separator other than ';' or
        /// '#'.
        /// </summary>
        private const string CommentSeparatorException = "Comment separator can be only ';' or  '#'";

        #region Constructors

        #region Inhibited

        /// <summary>
        /// These private constructors throw if reached. Every public path instead builds the base
        /// dictionary with the comparer derived from the case flag.
        /// </summary>
        private IniFileEx(IDictionary<string, Section> dictionary) { throw new ApplicationException(); }
        private IniFileEx(IEqualityComparer<string> comparer) { throw new ApplicationException(); }
        private IniFileEx(IDictionary<string, Section> dictionary, IEqualityComparer<string> comparer) { throw new ApplicationException(); }
        private IniFileEx(int capacity, IEqualityComparer<string> comparer) { throw new ApplicationException(); }
        private IniFileEx(SerializationInfo info, StreamingContext context) { throw new ApplicationException(); }
        private IniFileEx(int capacity) { throw new ApplicationException(); }

        #endregion

        /// <summary>
        /// Deep copy: each Section is rebuilt through its own copy constructor, which copies
        /// properties and values in turn. The copy starts with no subscribers. The only handlers
        /// attached are the veto handlers that Add hooks onto each copied section.
        /// </summary>
        public IniFileEx(IniFileEx iniFileEx) : base(iniFileEx.Count, StringComparer.Create(CultureInfo.InvariantCulture, !iniFileEx.NameCaseSensitive)) {
            NameCaseSensitive = iniFileEx.NameCaseSensitive;
            Comment = iniFileEx.Comment;
            foreach (KeyValuePair<string, Section> pair in iniFileEx) {
                Add(new Section(pair.Value));
            }
        }

        /// <summary>
        /// Same deep copy, but sections are added in the order OrderBy gives for sectionSelector's
        /// key. propertySelector is handed to each Section copy to order its properties the same
        /// way. A null selector keeps the source's enumeration order at that level.
        /// </summary>
        public IniFileEx(IniFileEx iniFileEx,
            Func<KeyValuePair<string, Section>, string> sectionSelector, Func<KeyValuePair<string, Property>, string> propertySelector) : base(iniFileEx.Count, StringComparer.Create(CultureInfo.InvariantCulture, !iniFileEx.NameCaseSensitive)) {
            NameCaseSensitive = iniFileEx.NameCaseSensitive;
            Comment = iniFileEx.Comment;

            if (sectionSelector != null) {
                foreach (KeyValuePair<string, Section> pair in iniFileEx.OrderBy(sectionSelector)) {
                    Add(new Section(pair.Value, propertySelector));
                }
            } else {
                foreach (KeyValuePair<string, Section> pair in iniFileEx) {
                    Add(new Section(pair.Value, propertySelector));
                }
            }
        }

        /// <summary>
        /// Case-insensitive file with an empty-string comment. ToString turns the empty comment
        /// into no text, so no header comment lines are written.
        /// </summary>
        public IniFileEx() : base(StringComparer.Create(CultureInfo.InvariantCulture, true)) {
            Comment = String.Empty;
            NameCaseSensitive = false;
        }

        /// <summary>
        /// Case-insensitive. The comment may be null, and ToString then skips the header comment.
        /// </summary>
        public IniFileEx(string comment) : base(StringComparer.Create(CultureInfo.InvariantCulture, true)) {
            Comment = comment;
            NameCaseSensitive = false;
        }

        /// <summary>
        /// The only public constructor that chooses case sensitivity. The ignoreCase argument given
        /// to StringComparer.Create is its inverse.
        /// </summary>
        public IniFileEx(string comment, bool nameCaseSensitive) : base(StringComparer.Create(CultureInfo.InvariantCulture, !nameCaseSensitive)) {
            Comment = comment;
            NameCaseSensitive = nameCaseSensitive;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a deep copy through the copy constructor; event subscribers are not carried
        /// over.
        /// </summary>
        public object Clone() {
            return new IniFileEx(this);
        }

        #endregion

        #region Dictionary<string, Section>

        /// <summary>
        /// Attached to every section the file holds, so a Dispose call made from outside on a held
        /// section is cancelled and the section keeps its contents. Removing a section from the
        /// file detaches this handler before disposing it.
        /// </summary>
        private void DoSectionDisposing(object sender, PropertyChangingCancelEventArgs args) {
            args.Cancel = true;
        }

        /// <summary>
        /// Unlike the base indexer, the getter returns null for a missing name instead of throwing.
        /// </summary>
        public new Section this[string key] {
            get {
                Section section;
                return TryGetValue(key, out section) ? section : null;
            }
            // The setter only replaces. The section stored under value.Name is disposed and
            // swapped for value, and key serves only in error messages. For example, this["x"] = a
            // section named "Main" replaces "Main" when it exists and throws KeyNotFoundException
            // otherwise; new sections go through Add.
            set {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (value == null) {
                    throw new ArgumentNullException("key");
                }
                if (value.IsDisposed) {
                    throw new ObjectDisposedException(value.GetType().Name);
                }
                if (value.NameCaseSensitive != NameCaseSensitive) {
                    throw new ArgumentException(String.Format("The section [{0}] have to be like the inifile {1}",
                        key, value.NameCaseSensitive ? "Case Sensitive" : "Case Unsensitive"));
                }
                Section oldValue;
                if (!TryGetValue(value.Name, out oldValue)) {
                    throw new KeyNotFoundException(String.Format("Section key [{0}] not found", key));
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Replace,
                        new Dictionary<string, Section>() {{ value.Name, value }},
                        new Dictionary<string, Section>() {{oldValue.Name, oldValue}});
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                // Detaching before Dispose lets the old section actually dispose. Attaching the
                // handler to value makes the new section vetoed like any other held section.
                oldValue.OnDisposing -= DoSectionDisposing;
                oldValue.Dispose();
                value.OnDisposing += DoSectionDisposing;
                // Writes through the base indexer, bypassing this setter.
                base[value.Name] = value;

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new Dictionary<string, Section>() {{ value.Name, value }},
                        new Dictionary<string, Section>() {{oldValue.Name, oldValue}}));
                }
            }
        }

        /// <summary>
        /// Changing handlers may cancel additions, replacements and removals. Changed handlers
        /// follow a completed one and receive the affected sections keyed by name.
        /// </summary>
        public event CollectionChangingCancelEventHandler OnCollectionChanging;
        public event CollectionChangedEventHandler OnCollectionChanged;

        /// <summary>
        /// Creates a section with the file's case flag and no comments. The Section constructor
        /// rejects names with line breaks or edge whitespace, and Add rejects a name already
        /// present.
        /// </summary>
        public Section Add(string name) {
            return Add(name, null, null);
        }

        public Section Add(string name, string comment, string commentAtEndSection) {
            Section section = new Section(name, comment, commentAtEndSection, NameCaseSensitive);
            Add(section);
            return section;
        }

        /// <summary>
        /// The key must equal the section name under the file's rule. In a case-insensitive file,
        /// key "main" with name "MAIN" is accepted, while "main" with "other" throws
        /// ArgumentException.
        /// </summary>
        public new void Add(string key, Section section) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            if (section == null) {
                throw new ArgumentNullException("section");
            }
            if (!section.Name.Equals(key, NameCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) {
                throw new ArgumentException(String.Format("Difference between key and the section name: [{0}] ; [{1}]", key, section.Name));
            }
            Add(section);
        }

        /// <summary>
        /// Hides Dictionary.Add. Every add path ends here, so this is where the case flag, the
        /// duplicate check and the veto subscription are handled.
        /// </summary>
        public new void Add(Section section) {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
            if (section == null) {
                throw new ArgumentNullException("section");
            }
            if (section.NameCaseSensitive != NameCaseSensitive) {
                throw new ArgumentException(String.Format("Difference between inifile and section [{0}] for field NameCaseSensitive", section.Name));
            }
            // ContainsKey uses the file's comparer, so in a case-insensitive file "Main" collides
            // with an existing "MAIN".
            if (ContainsKey(section.Name)) {
                throw new ArgumentException(String.Format("An section with the same name [{0}] already exists", section.Name));
            }

            if (OnCollectionChanging != null) {
                CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Add,
                    new Dictionary<string, Section>() {{ section.Name, section }});
                OnCollectionChanging(this, args);
                // A cancelled add returns silently. Callers such as Add(name) still return the
                // section they created, even though the file does not hold it.
                if (args.Cancel) {
                    return;
                }
            }

            // Hooked before insertion, so the section is protected from outside disposal as soon
            // as the file holds it.
            section.OnDisposing += DoSectionDisposing;
            base.Add(section.Name, section);

            if (OnCollectionChanged != null) {
                OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                    new Dictionary<string, Section>() {{ section.Name, section }}));
            }
        }

        /// <summary>
        /// Disposes every section rather than just detaching it, so references to sections obtained
        /// earlier become unusable after Clear.
        /// </summary>
        public new void Clear() {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (OnCollectionChanging != null) {
                // The changing event receives the live file as the items to remove, before
                // anything is altered.
                CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove, this);
                OnCollectionChanging(this, args);
                if (args.Cancel) {
                    return;
                }
            }

            // The deep copy is made only when someone listens to OnCollectionChanged, and it is
            // made before disposal because disposing a section empties it. Listeners therefore see
            // the sections' former contents.
            IniFileEx save = null;
            if (OnCollectionChanged != null) {
                save = new IniFileEx(this);
            }

            foreach (Section section in Values) {
                section.OnDisposing -= DoSectionDisposing;
                section.Dispose();
            }
            base.Clear();

            if (save != null) {
                OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, save));
            }
        }

        /// <summary>
        /// Returns false when no section matches or a handler cancels, and true once the section is
        /// removed and disposed. The section passed to OnCollectionChanged is already disposed and
        /// empty.
        /// </summary>
        public bool Remove(string name) {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().Name);
            }

            Section section;
            if (!TryGetValue(name, out section)) {
                return false;
            }

            if (OnCollectionChanging != null) {
                CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                    new Dictionary<string, Section>() {{ section.Name, section }});
                OnCollectionChanging(this, args);
                if (args.Cancel) {
                    return false;
                }
            }

            section.OnDisposing -= DoSectionDisposing;
            section.Dispose();
            // Removes by the given name; the comparer resolves its case against the stored key.
            base.Remove(name);

            if (OnCollectionChanged != null) {
                OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                    new Dictionary<string, Section>() {{ section.Name, section }}));
            }
            return true;
        }

        #endregion

        #region ToString Function

        /// <summary>
        /// Declared with new rather than override, so it runs only through an IniFileEx-typed
        /// reference; through object or an interface the inherited ToString runs instead. Uses the
        /// same defaults as Save(FileInfo, Encoding).
        /// </summary>
        public new string ToString() {
            return ToString(OptionDuplicateName.Abort, false, false, false, ';');
        }

        /// <summary>
        /// commentSeparator must be ';' or '#'. duplicateNameAction decides how multi-valued
        /// properties are written, escapeChar escapes values, spacePreserve keeps edge whitespace,
        /// and propertyAcceptComment appends value comments after the separator.
        /// </summary>
        public string ToString(
            OptionDuplicateName duplicateNameAction,
            bool escapeChar,
            bool spacePreserve,
            bool propertyAcceptComment,
            char commentSeparator) {
            if (commentSeparator != ';' && commentSeparator != '#') {
                throw new FormatException(CommentSeparatorException);
            }

            StringBuilder dst = new StringBuilder();

            if (Comment != null) {
                dst.Append(ToStringCommentMultiline(Comment, commentSeparator));
                // Non-empty output means the header comment had text. The extra line break leaves
                // an empty line between it and the first section.
                if (dst.Length != 0) {
                    dst.AppendLine();
                }
            }

            Section section;
            // The unnamed section goes first so its properties land before any header. Load puts
            // them back into the section named by the empty string.
            if (TryGetValue(String.Empty, out section)) {
                dst.Append(section.ToString(duplicateNameAction, escapeChar, spacePreserve, propertyAcceptComment, commentSeparator));
            }
            // Named sections follow in the dictionary's enumeration order.
            foreach (Section value in Values.Where(s => s.Name.Length != 0)) {		// For optimization of the processing -> File Owner
                section = value;
                dst.Append(section.ToString(duplicateNameAction, escapeChar, spacePreserve, propertyAcceptComment, commentSeparator));
            }
            return dst.ToString();
        }

        /// <summary>
        /// Turns multi-line text into comment lines. Leading and trailing CR/LF are dropped, each
        /// non-empty line is prefixed with the separator, and every line ends through AppendLine.
        /// For example "a\r\nb" gives ";a" and ";b" on two lines. An empty line inside the text
        /// stays empty, without a separator, and empty text gives an empty string.
        /// </summary>
        internal static string ToStringCommentMultiline(string text, char commentSeparator) {
            if (text == null) {
                throw new ArgumentNullException("text");
            }

            StringBuilder dst = new StringBuilder();

            // Skip line breaks at the start of the text.
            int start = 0;
            int last = text.Length;
            for (; start < last; start++) {
                char value = text[start];
                if (value != '\r' && value != '\n')
                    break;
            }
            // Move last back over line breaks at the end. The start < last condition leaves a text
            // made only of breaks at zero length.
            for (; start < last; last--) {
                char value = text[last - 1];
                if (value != '\r' && value != '\n')
                    break;
            }

            // first marks that the next printable character opens a new line and needs the
            // separator.
            bool first = true;
            for (int i = start; i < last; i++) {
                char value = text[i];
                if (value == '\r') {
                    // A CR/LF or LF/CR pair counts as one break. text[i + 1] is in range because
                    // trailing breaks were trimmed, so any break before last is followed by
                    // another character.
                    if (i < text.Length && text[i + 1] == '\n') {
                        i++;
                    }
                    first = true;
                    dst.AppendLine();
                    continue;
                } else if (value == '\n') {
                    if (i < text.Length && text[i + 1] == '\r') {
                        i++;
                    }
                    first = true;
                    dst.AppendLine();
                    continue;
                }

                if (first) {
                    dst.Append(commentSeparator);
                    first = false;
                }

                dst.Append(value);
            }

            // The final line gets its terminator only when something was written.
            if (dst.Length != 0) {
                dst.AppendLine();
            }

            return dst.ToString();
        }

        #endregion

        #region Save Function

        /// <summary>
        /// Writes with the same defaults as the parameterless ToString.
        /// </summary>
        public void Save(FileInfo ui, Encoding encoding) {
            Save(ui, encoding, OptionDuplicateName.Abort, false, false, false, ';');
        }

        /// <summary>
        /// Serialises the whole file with ToString, encodes it and writes the bytes.
        /// Encoding.GetBytes emits no byte-order mark, so none is written whatever the encoding.
        /// </summary>
        public void Save(FileInfo ui, Encoding encoding, OptionDuplicateName duplicateNameAction, bool escapeChar, bool spacePreserve, bool propertyAcceptComment, char commentSeparator)
        {
            string ini = ToString(duplicateNameAction, escapeChar, spacePreserve, propertyAcceptComment, commentSeparator);
            byte[] src = encoding.GetBytes(ini);

            // OpenWrite does not truncate an existing file, so the length is set after writing.
            // Without that step, a shorter new text would leave the tail of the old file behind.
            using (Stream output = ui.OpenWrite())
            {
                output.Write(src, 0, src.Length);
                output.SetLength(src.Length);
                output.Close();
            }
        }

        #endregion

        #region Load Function

        /// <summary>
        /// Parses with the defaults: duplicates abort, names are case-insensitive, nothing is
        /// unescaped, values are trimmed, there are no inline value comments, and ';' is the only
        /// comment character.
        /// </summary>
        public static IniFileEx Load(string text)
        {
            return Load(text, OptionDuplicateName.Abort, false, false, false, false, ';');
        }

        /// <summary>
        /// Parses INI text in one forward pass. A null commentSeparator accepts both ';' and '#' as
        /// comment starters. Line breaks may be CR, LF, CRLF or LFCR. A FormatException propagates
        /// out of the method, so the caller gets no partial result.
        /// </summary>
        public static IniFileEx Load(string text, OptionDuplicateName duplicateNameAction, bool nameCaseSensitive, bool unescapeChar,
            bool spacePreserve, bool propertyAcceptComment, char? commentSeparator) {
            if (commentSeparator != null && commentSeparator != ';' && commentSeparator != '#') {
                throw new FormatException(CommentSeparatorException);
            }
            // The result starts with a null comment and the requested case flag; sections and
            // properties created through Add inherit the flag.
            IniFileEx dst = new IniFileEx(null, nameCaseSensitive);
            // Null or empty text yields an empty file rather than an error.
            if (String.IsNullOrEmpty(text)) {
                return dst;
            }
            // One buffer is reused for names, values and comments and is cleared after each token
            // is taken out.
            StringBuilder buffer = new StringBuilder();

            // Parser state: section is where properties currently go, item is the last property
            // touched, and comment holds the comment lines waiting for their owner.
            Section section = null;
            Property item = null;
            string comment = null;

            // After the check above, this is true exactly when a separator was given. False means
            // either ';' or '#' starts a comment.
            bool commentStarted = commentSeparator == ';' || commentSeparator == '#';
            // Each pass of the outer loop handles one blank-line break, one comment line, one
            // header line, one skipped blank, or one whole property line.
            for (int pos = 0; pos < text.Length; ) {
                char value = text[pos++];

                // A break seen here ends a blank line, since the other branches consume their own
                // line endings. A pending comment gains a line break so blank lines between
                // comment lines survive: ";a", a blank line, then ";b" produce the comment
                // "a\r\n\r\nb".
                if (value == '\r') {
                    if (pos < text.Length && text[pos] == '\n') {
                        pos++;
                    }
                    if (comment != null) {
                        comment += "\r\n";
                    }
                    continue;
                } else if (value == '\n') {
                    if (pos < text.Length && text[pos] == '\r') {
                        pos++;
                    }
                    if (comment != null) {
                        comment += "\r\n";
                    }
                    continue;
                } else if ((value == '#' || value == ';') && (commentSeparator == null || value == commentSeparator)) {
                    while (pos < text.Length) {
                        value = text[pos++];
                        if (value == '\r') {
                            if (pos < text.Length && text[pos] == '\n') {
                                pos++;
                            }
                            break;
                        }
                        if (value == '\n') {
                            if (pos < text.Length && text[pos] == '\r') {
                                pos++;
                            }
                            break;
                        }

                        // Tabs are kept; any other control character in a comment aborts the load.
                        if (value != '\t' && Char.IsControl(value)) {
                            throw new FormatException(String.Format("Find control char into comment: [{0}] {1}",
                                section == null ? "null" : section.Name, item == null ? "null" : item.Name));
                        }
                        buffer.Append(value);
                    }
                    string commentLine = buffer.ToString();
                    buffer.Clear();
                    // Comment lines accumulate, joined by CRLF, until a property, a header or the
                    // end of text claims them.
                    if (comment == null) {
                        comment = commentLine;
                    } else {
                        comment = String.Format("{0}\r\n{1}", comment, commentLine);
                    }
                    continue;
                }

                // A header first settles the pending comment. Before any section it becomes the
                // file comment; otherwise it becomes the previous section's CommentAtEndSection.
                // Comments above a header therefore belong to what precedes it, not to the new
                // section.
                if (value == '[') {
                    if (comment != null) {
                        if (section == null) {
                            dst.Comment = comment;
                        } else {
                            section.CommentAtEndSection = comment;
                        }
                        comment = null;
                    }
                    // Reads the name up to ']'. A line break, another control character, or the
                    // end of text before ']' throws.
                    while (pos < text.Length) {
                        value = text[pos++];

                        if (value == ']') {
                            break;
                        }
                        if (value == '\r' || value == '\n') {
                            throw new FormatException(String.Format("Section name breaked by the end of line EOL: [{0}", buffer));
                        }
                        if (Char.IsControl(value)) {
                            throw new FormatException(String.Format("Find control char into section name: [{0}", buffer));
                        }

                        buffer.Append(value);
                        if (pos >= text.Length) {
                            throw new FormatException(String.Format("Section name breaked by the end of file EOF: [{0}", buffer));
                        }
                    }
                    // Trimmed, so "[ Main ]" opens section "Main". The Section name rule forbids
                    // edge whitespace anyway.
                    string sectionName = buffer.ToString().Trim();
                    buffer.Clear();

                    string commentAtEndSection = null;
                    // After ']' only spaces, tabs, a line break or a comment may follow; anything
                    // else throws. A comment here, read to the end of the line, becomes the
                    // section's single-line Comment.
                    while (pos < text.Length) {
                        value = text[pos++];

                        if (value == ' ' || value == '\t') {
                            continue;
                        }
                        if (value == '\r') {
                            if (pos < text.Length && text[pos] == '\n') {
                                pos++;
                            }
                            break;
                        }
                        if (value == '\n') {
                            if (pos < text.Length && text[pos] == '\r') {
                                pos++;
                            }
                            break;
                        }
                        if ((commentStarted && value == commentSeparator) ||
                            (!commentStarted && (value == ';' || value == '#'))) {
                            while (pos < text.Length) {
                                value = text[pos++];
                                if (value == '\r') {
                                    if (pos < text.Length && text[pos] == '\n') {
                                        pos++;
                                    }
                                    break;
                                }
                                if (value == '\n') {
                                    if (pos < text.Length && text[pos] == '\r') {
                                        pos++;
                                    }
                                    break;
                                }

                                if (value != '\t' && Char.IsControl(value)) {
                                    throw new FormatException(String.Format("Find control char into section comment: [{0}]", sectionName));
                                }
                                buffer.Append(value);
                            }
                            commentAtEndSection = buffer.ToString();
                            buffer.Clear();
                            break;
                        }
                        throw new FormatException(String.Format("Find unsuspected char after section [{0}]", sectionName));
                    }
                    // A repeated header reopens the existing section, so its later properties join
                    // the first block. The repeated header's own comment is discarded.
                    if (!dst.TryGetValue(sectionName, out section)) {
                        section = dst.Add(sectionName, commentAtEndSection, null);
                    }
                    continue;
                } else if (value == '\t' || value == ' ') {
                    continue;
                }

                // Comment lines that come before the first property, while no header has been seen
                // yet, go to the file comment rather than to that property.
                if (comment != null && section == null) {
                    dst.Comment = comment;
                    comment = null;
                }

                // Step back so the first name character, already read above, is included in the
                // name.
                pos--;
                // The name runs to the first '=' or ':'. A line break or other control character
                // before either throws. When the buffered text starts with ';' or '#', it is a
                // comment line written with the other separator and the error says so; with ';' as
                // separator, the line "#x" fails that way.
                while (pos < text.Length) {
                    value = text[pos++];

                    if (value == '=' || value == ':') {
                        break;
                    }
                    if (value != '\t' && Char.IsControl(value)) {
                        if (buffer.Length > 0) {
                            if (buffer[0] == ';' || buffer[0] == '#') {
                                throw new FormatException(String.Format("Find a line starting with the comment char separator '{0}' but the separator on parameter is '{1}' in section [{2}]",
                                    buffer[0], commentSeparator, section == null ? "null" : section.Name));
                            }
                        }
                        throw new FormatException(String.Format("Find control char into section name: [{0}]", section == null ? "null" : section.Name));
                    }

                    buffer.Append(value);
                }
                // Trimmed, so "key = v" gives the name "key".
                string name = buffer.ToString().Trim();
                buffer.Clear();

                // When the text ends during or right after the name, only a final '=' is accepted,
                // and it gives an empty value.
                if (pos >= text.Length && value != '=') {
                    throw new FormatException(String.Format("Find end of line EOL into property name: [{0}] {1}",
                        section == null ? "null" : section.Name, name));
                }

                // The value runs to the line break, which is left for the step at the end of the
                // pass. When propertyAcceptComment is set, it runs only to the first comment
                // character.
                while (pos < text.Length) {
                    value = text[pos++];

                    if (value == '\r' || value == '\n') {
                        break;
                    }
                    if (propertyAcceptComment) {
                        if (commentStarted && value == commentSeparator) {
                            break;
                        }
                        if (!commentStarted && (value == ';' || value == '#')) {
                            break;
                        }
                    }

                    // Escapes understood: \r, \n, \t, \;, \#, \\ and \x with one to four hex
                    // digits. Any other character after a backslash throws, as does a backslash at
                    // the end of text.
                    if (value == '\\' && unescapeChar) {
                        if (pos >= text.Length) {
                            throw new FormatException(String.Format("Find escape at end of file EOF: [{0}] {1}",
                                section == null ? "null" : section.Name, name));
                        }
                        value = text[pos++];
                        if (value == 'r') {
                            value = '\r';
                        } else if (value == 'n') {
                            value = '\n';
                        } else if (value == 't') {
                            value = '\t';
                        } else if (value == ';') {
                            value = ';';
                        } else if (value == '#') {
                            value = '#';
                        } else if (value == 'x') {
                            if (pos >= text.Length) {
                                throw new FormatException(String.Format("Find escape sequence at end of file EOF: [{0}] {1}",
                                    section == null ? "null" : section.Name, name));
                            }

                            // The first hex digit is mandatory; "\x" followed by a non-hex
                            // character throws.
                            int unicode = text[pos++];
                            if (unicode >= '0' && unicode <= '9') {
                                unicode -= '0';
                            } else if (unicode >= 'a' && unicode <= 'f') {
                                unicode -= 'a' - 10;
                            } else if (unicode >= 'A' && unicode <= 'F') {
                                unicode -= 'A' - 10;
                            } else {
                                throw new FormatException(String.Format("Find escape unicode following with other char than digital: [{0}] {1}",
                                    section == null ? "null" : section.Name, name));
                            }

                            // Up to three more digits are taken, stopping without consuming at the
                            // first non-hex character. For "\x41Z": 4, then 4×16+1 = 65, then 'Z'
                            // ends the sequence and stays in the value.
                            for (int unicodeRemaining = 1; unicodeRemaining < 4; unicodeRemaining++) {
                                if (pos >= text.Length) {
                                    break;
                                }
                                int unicodeDigit = text[pos];
                                if (unicodeDigit >= '0' && unicodeDigit <= '9') {
                                    unicodeDigit -= '0';
                                } else if (unicodeDigit >= 'a' && unicodeDigit <= 'f') {
                                    unicodeDigit -= 'a' - 10;
                                } else if (unicodeDigit >= 'A' && unicodeDigit <= 'F') {
                                    unicodeDigit -= 'A' - 10;
                                } else {
                                    break;
                                }
                                pos++;
                                unicode = (unicode << 4) + unicodeDigit;
                            }
                            value = (char)unicode;
                        } else if (value != '\\') {
                            throw new FormatException(String.Format("Find unknown escape sequence: [{0}] {1}",
                                section == null ? "null" : section.Name, name));
                        }
                    } else {
                        // Unescaped control characters other than tab are rejected. Line breaks
                        // never reach this point because they end the loop above.
                        if (value != '\t' && Char.IsControl(value)) {
                            throw new FormatException(String.Format("Find control char into property text: [{0}] {1}",
                                section == null ? "null" : section.Name, name));
                        }
                    }

                    buffer.Append(value);
                }
                // Trimming happens after unescaping, so an escaped \t or \n at either end is also
                // removed unless spacePreserve is set.
                string valueText = buffer.ToString();
                buffer.Clear();
                if (!spacePreserve) {
                    valueText = valueText.Trim();
                }

                // value is the last character the value loop read. When the loop stopped on a
                // comment character, the rest of the line becomes the value's comment.
                string valueComment = null;
                if ((commentStarted && value == commentSeparator) ||
                    (!commentStarted && (value == ';' || value == '#'))) {
                    while (pos < text.Length) {
                        value = text[pos++];
                        // This loop consumes the first break character. When it is '\r' followed
                        // by '\n', the check at the end of the pass consumes the '\n'.
                        if (value == '\r' || value == '\n') {
                            break;
                        }

                        if (value != '\t' && Char.IsControl(value)) {
                            throw new FormatException(String.Format("Find control char into comment: [{0}] {1}", section == null ? "null" : section.Name, name));
                        }
                        buffer.Append(value);
                    }
                    valueComment = buffer.ToString();
                    buffer.Clear();
                }

                // Properties before any header go into the section named by the empty string,
                // created the first time it is needed.
                if (section == null) {
                    section = dst.Add(String.Empty);
                }
                // A new name receives the pending comment as its property comment. For a repeated
                // name the duplicate policy decides. Abort throws, and IgnoreSecond keeps the
                // first value and drops the comment. OverrideFirst replaces the first value and
                // its comment, and MultiValue appends the value and joins the comments.
                if (!section.TryGetValue(name, out item)) {
                    item = section.Add(name, null, new Value(valueText, valueComment));
                    if (comment != null) {
                        item.Comment = comment;
                        comment = null;
                    }
                } else {
                    switch (duplicateNameAction) {
                        case OptionDuplicateName.Abort: {
                            throw new FormatException(String.Format("Find many same property name into the same section: [{0}] {1}",
                                section == null ? "null" : section.Name, name));
                        }
                        case OptionDuplicateName.IgnoreSecond: {
                            comment = null;
                            break;
                        }
                        case OptionDuplicateName.OverrideFirst: {
                            // The Property indexer disposes the replaced Value and hooks the new
                            // one.
                            item[0] = new Value(valueText, valueComment);
                            // Assigned unconditionally, so a repeated line with no comment above
                            // it clears the earlier comment.
                            item.Comment = comment;
                            comment = null;
                            break;
                        }
                        case OptionDuplicateName.MultiValue: {
                            item.Add(new Value(valueText, valueComment));
                            if (comment != null) {
                                if (item.Comment == null) {
                                    item.Comment = comment;
                                } else {
                                    // Comments of successive lines are joined with CRLF in the
                                    // order they were read.
                                    item.Comment = String.Format("{0}\r\n{1}", item.Comment, comment);
                                }
                                comment = null;
                            }
                            break;
                        }
                    }
                }

                // Consume the break that ended the property line, including the second half of a
                // CRLF or LFCR pair, so the next pass starts on the next line.
                if (value == '\r') {
                    if (pos < text.Length && text[pos] == '\n') {
                        pos++;
                    }
                } else if (value == '\n') {
                    if (pos < text.Length && text[pos] == '\r') {
                        pos++;
                    }
                }
            }

            // Comment lines left at the end of the text go to the file comment when no section
            // exists yet, and otherwise to the last section's end comment.
            if (comment != null) {
                if (section == null) {
                    dst.Comment = comment;
                } else {
                    section.CommentAtEndSection = comment;
                }
            }

            return dst;
        }

        /// <summary>
        /// Reads with the same defaults as Load(string).
        /// </summary>
        public static IniFileEx Load(FileInfo ui, Encoding encoding) {
            return Load(ui, encoding, OptionDuplicateName.Abort, false, false, false, false, ';');
        }

        /// <summary>
        /// Reads the whole file into memory as bytes, decodes them with the given encoding, and
        /// parses the result with the text overload, passing every option through.
        /// </summary>
        public static IniFileEx Load(FileInfo ui, Encoding encoding, OptionDuplicateName duplicateNameAction, bool nameCaseSensitive, bool unescapeChar,
            bool spacePreserve, bool propertyAcceptComment, char? commentSeparator) {
            byte[] src = new byte[ui.Length];
            using (Stream input = ui.OpenRead()) {
                input.Read(src, 0, (int)ui.Length);
                input.Close();
            }
            return Load(encoding.GetString(src), duplicateNameAction, nameCaseSensitive, unescapeChar, spacePreserve, propertyAcceptComment, commentSeparator);
        }

        #endregion

        #region Section : Dictionary<string, Property>
        /// <summary>
        /// One [name] block: properties keyed by name under the same case rule as the file. Comment
        /// is the single line written after the header, and CommentAtEndSection holds the comment
        /// lines written after the last property.
        /// </summary>
        public class Section : Dictionary<string, Property>, ICloneable, IDisposable {
            #region Dispose

            /// <summary>
            /// Must equal the owning file's flag; Add compares it with each property's flag.
            /// </summary>
            public readonly bool NameCaseSensitive;

            public bool IsDisposed { get; private set; }
            ~Section() {
                Dispose(disposing: false);
            }

            public event PropertyChangingCancelEventHandler OnDisposing;
            public event PropertyChangedEventHandler OnDisposed;

            public void Dispose() {         // Because not override constructors is no need to sealing Dispose method
                Dispose(disposing: true);   // calls
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// While a file holds this section, the file's handler cancels here. A held section is
            /// therefore disposed through the file's Remove, Clear, indexer setter or Dispose, each
            /// of which detaches that handler first.
            /// </summary>
            protected virtual void Dispose(bool disposing) {
                if (!IsDisposed) {
                    if (disposing) {
                        if (OnDisposing != null) {
                            PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(true);
                            OnDisposing(this, args);
                            if (args.Cancel) {
                                return;
                            }
                        }

                        // This section's own veto handlers are detached first; otherwise each
                        // property.Dispose below would be cancelled.
                        foreach (Property value in Values) {
                            value.OnDisposing -= DoPropertyDisposing;
                        }

                        foreach (Property section in Values) {
                            section.Dispose();
                        }

                        base.Clear();

                        IsDisposed = true;

                        if (OnDisposed != null) {
                            OnDisposed(this, new PropertyChangedEventArgs(false));
                        }
                    }
                }

                // Clears all subscribers, including the name and end-comment ones, on every
                // uncancelled Dispose(true).
                if (disposing) {
                    OnCollectionChanged = null;
                    OnCollectionChanging = null;
                    OnCommentAtEndSectionChanged = null;
                    OnCommentAtEndSectionChanging = null;
                    OnCommentChanged = null;
                    OnCommentChanging = null;
                    OnDisposed = null;
                    OnDisposing = null;
                    OnNameChanged = null;
                    OnNameChanging = null;
                }
            }
            #endregion

            #region Name

            public event PropertyChangingCancelEventHandler OnNameChanging;
            public event PropertyChangedEventHandler OnNameChanged;

            private string _name;
            /// <summary>
            /// Private setter called only from the constructors, before any handler can be
            /// attached, so a section keeps its name for life.
            /// </summary>
            public string Name {
                get {
                    return _name;
                }
                private set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value == null) {
                        throw new ArgumentNullException("value");
                    }
                    // Names may be empty, as for the unnamed section, but may not contain CR or LF
                    // or begin or end with whitespace. " Main" and "a\nb" both throw
                    // FormatException.
                    if (value.Any(c => c == '\r' || c == '\n') || (value.Length > 0 && (Char.IsWhiteSpace(value[0]) || Char.IsWhiteSpace(value[value.Length - 1])))) {
                        throw new FormatException("Section name can't contain \\r \\n or start or end with white space");
                    }

                    if (String.Compare(_name, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnNameChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnNameChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }
                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_name);
                    _name = value;
                    if (OnNameChanged != null) {
                        OnNameChanged(this, oldValues);
                    }
                }
            }

            #endregion

            #region Comment

            public event PropertyChangingCancelEventHandler OnCommentChanging;
            public event PropertyChangedEventHandler OnCommentChanged;

            private string _comment;
            /// <summary>
            /// Must stay on one line because ToString writes it right after the header; null means
            /// no header comment.
            /// </summary>
            public string Comment {
                get {
                    return _comment;
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value != null) {
                        if (value.Any(c => c == '\r' || c == '\n')) {
                            throw new FormatException(String.Format("Section comment [{0}] can't contain \\r \\n", Name));
                        }
                    }
                    if (String.Compare(_comment, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnCommentChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnCommentChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }
                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_comment);
                    _comment = value;
                    if (OnCommentChanged != null) {
                        OnCommentChanged(this, oldValues);
                    }
                }
            }

            #endregion

            #region CommentAtEndSection

            public event PropertyChangingCancelEventHandler OnCommentAtEndSectionChanging;
            public event PropertyChangedEventHandler OnCommentAtEndSectionChanged;

            private string _commentAtEndSection;
            /// <summary>
            /// May span several lines. ToString writes each line with the separator after the
            /// properties, and no format check is made here.
            /// </summary>
            public string CommentAtEndSection {
                get {
                    return _commentAtEndSection;
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }

                    if (String.Compare(_commentAtEndSection, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnCommentAtEndSectionChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnCommentAtEndSectionChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }
                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_commentAtEndSection);
                    _commentAtEndSection = value;
                    if (OnCommentAtEndSectionChanged != null) {
                        OnCommentAtEndSectionChanged(this, oldValues);
                    }
                }
            }

            #endregion

            #region Constructors

            #region Inhibited

            private Section(IDictionary<string, Property> dictionary) { throw new ApplicationException(); }
            private Section(IEqualityComparer<string> comparer) { throw new ApplicationException(); }
            private Section(IDictionary<string, Property> dictionary, IEqualityComparer<string> comparer) { throw new ApplicationException(); }
            private Section(int capacity, IEqualityComparer<string> comparer) { throw new ApplicationException(); }
            private Section(SerializationInfo info, StreamingContext context) { throw new ApplicationException(); }
            private Section() { throw new ApplicationException(); }
            private Section(int capacity) { throw new ApplicationException(); }

            #endregion

            /// <summary>
            /// Deep copy. NameCaseSensitive is set before the loop because Add compares it with
            /// each copied property's flag.
            /// </summary>
            public Section(Section section) : base(section.Count, StringComparer.Create(CultureInfo.InvariantCulture, !section.NameCaseSensitive)) {
                Name = section.Name;
                Comment = section.Comment;
                CommentAtEndSection = section.CommentAtEndSection;

                NameCaseSensitive = section.NameCaseSensitive;

                foreach (KeyValuePair<string, Property> pair in section) {
                    Add(new Property(pair.Value));
                }
            }

            /// <summary>
            /// Like the copy constructor, but properties are added in the order OrderBy gives for
            /// propertySelector's key; null keeps the source order.
            /// </summary>
            public Section(Section section, Func<KeyValuePair<string, Property>, string> propertySelector) : base(section.Count, StringComparer.Create(CultureInfo.InvariantCulture, !section.NameCaseSensitive)) {
                Name = section.Name;
                Comment = section.Comment;
                CommentAtEndSection = section.CommentAtEndSection;

                NameCaseSensitive = section.NameCaseSensitive;
                if (propertySelector != null) {
                    foreach (KeyValuePair<string, Property> pair in section.OrderBy(propertySelector)) {
                        Add(new Property(pair.Value));
                    }
                } else {
                    foreach (KeyValuePair<string, Property> pair in section) {
                        Add(new Property(pair.Value));
                    }
                }
            }

            /// <summary>
            /// Validates through the property setters: a null or badly formed name throws, and a
            /// comment with a line break throws.
            /// </summary>
            public Section(string name, string comment, string commentAtEndSection, bool nameCaseSensitive) : base(StringComparer.Create(CultureInfo.InvariantCulture, !nameCaseSensitive)) {
                Name = name;
                Comment = comment;
                CommentAtEndSection = commentAtEndSection;
                NameCaseSensitive = nameCaseSensitive;
            }

            #endregion

            #region Methods

            public object Clone() {
                return new Section(this);
            }

            #endregion

            #region Dictionary<string, Property>

            /// <summary>
            /// Attached to every property the section holds, so disposing a held property from
            /// outside is cancelled. Removal detaches it first.
            /// </summary>
            private void DoPropertyDisposing(object sender, PropertyChangingCancelEventArgs args) {
                args.Cancel = true;
            }

            /// <summary>
            /// The getter returns null for a missing name. The setter replaces the property stored
            /// under value.Name and disposes the old one. key appears only in error messages, and a
            /// name not already present throws KeyNotFoundException.
            /// </summary>
            new public Property this[string key] {
                get {
                    Property property;
                    return TryGetValue(key, out property) ? property : null;
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value == null) {
                        throw new ArgumentNullException("value");
                    }
                    if (value.IsDisposed) {
                        throw new ObjectDisposedException(value.GetType().Name);
                    }
                    if (value.NameCaseSensitive != NameCaseSensitive) {
                        throw new ArgumentException(String.Format("The property '{0}' have to be like the section: {1}",
                            Name, value.NameCaseSensitive ? "Case Sensitive" : "Case Unsensitive"));
                    }
                    Property oldValue;
                    if (!TryGetValue(value.Name, out oldValue)) {
                        throw new KeyNotFoundException(String.Format("Property key '{0}' not found", key));
                    }

                    if (OnCollectionChanging != null) {
                        CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Replace,
                            new Dictionary<string, Property>() {{value.Name, value}},
                            new Dictionary<string, Property>() {{oldValue.Name, oldValue}});
                        OnCollectionChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }

                    // Detach before Dispose so the old property really disposes, then attach the
                    // veto to the newcomer.
                    oldValue.OnDisposing -= DoPropertyDisposing;
                    oldValue.Dispose();
                    value.OnDisposing += DoPropertyDisposing;
                    base[value.Name] = value;

                    if (OnCollectionChanged != null) {
                        OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                            new Dictionary<string, Property>() {{value.Name, value}},
                            new Dictionary<string, Property>() {{oldValue.Name, oldValue}}));
                    }
                }
            }

            public event CollectionChangingCancelEventHandler OnCollectionChanging;
            public event CollectionChangedEventHandler OnCollectionChanged;

            /// <summary>
            /// Creates a property with a single Value holding value and no comment.
            /// </summary>
            public Property Add(string name, string value) {
                return Add(name, null, value);
            }

            public Property Add(string name, string comment, string value) {
                Property property = new Property(name, comment, NameCaseSensitive, value);
                Add(property);
                return property;
            }

            /// <summary>
            /// The given Value instance itself becomes the property's first value rather than a
            /// copy, and it is hooked to that property's veto handler.
            /// </summary>
            public Property Add(string name, string comment, Value value) {
                Property property = new Property(name, comment, NameCaseSensitive, value);
                Add(property);
                return property;
            }

            /// <summary>
            /// key must match the property name under the section's case rule; the call then
            /// follows the same path as Add(Property).
            /// </summary>
            public new void Add(string key, Property property) {
                if (key == null) {
                    throw new ArgumentNullException("key");
                }
                if (property == null) {
                    throw new ArgumentNullException("property");
                }
                if (!property.Name.Equals(key, NameCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) {
                    throw new ArgumentException(String.Format("Different key and the property name: '{0}' ; '{1}'", key, property.Name));
                }
                Add(property);
            }

            /// <summary>
            /// Every add path ends here. It rejects a disposed property, a mismatched case flag or
            /// an existing name, and lets OnCollectionChanging cancel silently. Only then does it
            /// hook the veto and store the property.
            /// </summary>
            public new void Add(Property property) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (property == null) {
                    throw new ArgumentNullException("property");
                }
                if (property.IsDisposed) {
                    throw new ObjectDisposedException(property.GetType().Name);
                }
                if (property.NameCaseSensitive != NameCaseSensitive) {
                    throw new ArgumentException(String.Format("Difference between section [{0}] and property '{1}' for field NameCaseSensitive", Name, property.Name));
                }
                if (ContainsKey(property.Name)) {
                    throw new ArgumentException(String.Format("An property with the same name '{0}' already exists", property.Name));
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Add,
                        new Dictionary<string, Property>() {{property.Name, property}});
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                property.OnDisposing += DoPropertyDisposing;
                base.Add(property.Name, property);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        new Dictionary<string, Property>() {{property.Name, property}}));
                }
            }

            /// <summary>
            /// Disposes every property. The copy for OnCollectionChanged is taken first, and only
            /// when someone listens, because disposal empties each property.
            /// </summary>
            public new void Clear() {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove, this);
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                Section save = null;
                if (OnCollectionChanged != null) {
                    save = new Section(this);
                }

                foreach (Property property in Values) {
                    property.OnDisposing -= DoPropertyDisposing;
                    property.Dispose();
                }
                base.Clear();

                if (save != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, save));
                }
            }

            /// <summary>
            /// Returns true when the property was removed and also when no property had that name;
            /// it returns false only when OnCollectionChanging cancels.
            /// </summary>
            public bool Remove(string name) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }

                Property property;
                if (!TryGetValue(name, out property)) {
                    return true;
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        new Dictionary<string, Property>() {{property.Name, property}});
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return false;
                    }
                }

                property.OnDisposing -= DoPropertyDisposing;
                property.Dispose();
                base.Remove(name);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        new Dictionary<string, Property>() {{property.Name, property}}));
                }
                return true;
            }

            #endregion

            #region ToString Function

            /// <summary>
            /// Hides rather than overrides object.ToString, so it runs only through a Section-typed
            /// reference.
            /// </summary>
            public new string ToString() {
                return ToString(OptionDuplicateName.Abort, false, false, false, ';');
            }

            /// <summary>
            /// valueCommentExist is passed on to each Property and Value and plays the role of the
            /// file's propertyAcceptComment.
            /// </summary>
            public string ToString(OptionDuplicateName duplicateNameAction, bool valueEscape, bool valueSpacePreserve, bool valueCommentExist, char commentSeparator) {
                if (commentSeparator != ';' && commentSeparator != '#') {
                    throw new FormatException(CommentSeparatorException);
                }

                StringBuilder section = new StringBuilder();

                // Converted first because whether the end comment has text helps decide whether a
                // header is written.
                string commentAtEndSection = String.Empty;
                if (CommentAtEndSection != null) {
                    commentAtEndSection = ToStringCommentMultiline(CommentAtEndSection, commentSeparator);
                }

                // The header is left out only for an unnamed section with no comment, no
                // properties and no end comment. An unnamed section with properties is written as
                // "[]", which Load reads back as the section named by the empty string.
                if (Name.Length != 0 || Comment != null || Count != 0 || commentAtEndSection.Length != 0) {    // For optimization of the processing -> File Owner
                    section.AppendFormat("[{0}]", Name);
                }
                if (Comment != null) {
                    // The header comment follows the header directly: name "Main" with comment "x"
                    // and separator ';' gives "[Main];x".
                    section.AppendFormat("{1}{0}", Comment, commentSeparator);
                }
                if (section.Length != 0) {        // For optimization of the processing -> File Owner
                    section.AppendLine();
                }

                // Each property writes its own comment lines and one or more name=value lines,
                // each ending in CRLF.
                foreach (KeyValuePair<string, Property> pair in this) {
                    section.Append(pair.Value.ToString(duplicateNameAction, valueEscape, valueSpacePreserve, valueCommentExist, commentSeparator));
                }

                if (commentAtEndSection.Length != 0) {
                    section.Append(commentAtEndSection);
                }

                // An extra line break after the block leaves an empty line before the next
                // section.
                if (section.Length != 0) {        // For optimization of the processing -> File Owner
                    section.AppendLine();
                }

                return section.ToString();
            }

            #endregion
        }
		#endregion

        #region Property : List<Value>
        /// <summary>
        /// One name with an ordered list of values; it holds more than one only when duplicates are
        /// kept or values are added explicitly. Remove, RemoveAll, RemoveAt and RemoveRange refuse
        /// to leave it empty, while Clear does not. The comment may span lines and is written as
        /// comment lines above the name=value lines.
        /// </summary>
        public class Property : List<Value>, ICloneable, IDisposable {
            #region Dispose

            public readonly bool NameCaseSensitive;

            public bool IsDisposed { get; private set; }
            ~Property() {
                Dispose(disposing: false);
            }

            public event PropertyChangingCancelEventHandler OnDisposing;
            public event PropertyChangedEventHandler OnDisposed;

            public void Dispose() {         // Because not override constructors is no need to sealing Dispose method
                Dispose(disposing: true);   // calls
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// A section holding this property cancels here. The section's Remove, Clear, indexer
            /// setter and Dispose detach that handler first.
            /// </summary>
            protected virtual void Dispose(bool disposing) {
                if (!IsDisposed) {
                    if (disposing) {
                        if (OnDisposing != null) {
                            PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(true);
                            OnDisposing(this, args);
                            if (args.Cancel) {
                                return;
                            }
                        }

                        // Detach this property's own veto handlers so that each value's Dispose
                        // below takes effect.
                        foreach (Value value in this) {
                            value.OnDisposing -= DoValueDisposing;
                        }

                        foreach (Value value in this) {
                            value.Dispose();
                        }

                        base.Clear();

                        IsDisposed = true;

                        if (OnDisposed != null) {
                            OnDisposed(this, new PropertyChangedEventArgs(false));
                        }
                    }
                }

                if (disposing) {
                    OnCollectionChanged = null;
                    OnCollectionChanging = null;
                    OnCommentChanged = null;
                    OnCommentChanging = null;
                    OnDisposed = null;
                    OnDisposing = null;
                    OnNameChanged = null;
                    OnNameChanging = null;
                }
            }
            #endregion

            #region Name

            public event PropertyChangingCancelEventHandler OnNameChanging;
            public event PropertyChangedEventHandler OnNameChanged;

            private string _name;
            /// <summary>
            /// Same rules as the section name, and likewise set only in the constructors, so a
            /// property cannot be renamed.
            /// </summary>
            public string Name {
                get {
                    return _name;
                }
                private set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value == null) {
                        throw new ArgumentNullException("value");
                    }
                    if (value.Any(c => c == '\r' || c == '\n') || (value.Length > 0 && (Char.IsWhiteSpace(value[0]) || Char.IsWhiteSpace(value[value.Length - 1])))) {
                        throw new FormatException("Property name can't contain \\r \\n or start or end with white space");
                    }

                    if (String.Compare(_name, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnNameChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnNameChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }
                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_name);
                    _name = value;
                    if (OnNameChanged != null) {
                        OnNameChanged(this, oldValues);
                    }
                }
            }

            #endregion

            #region Comment

            public event PropertyChangingCancelEventHandler OnCommentChanging;
            public event PropertyChangedEventHandler OnCommentChanged;

            private string _comment;
            /// <summary>
            /// No line-break check here. ToString passes the comment through
            /// ToStringCommentMultiline, which writes one comment line per line.
            /// </summary>
            public string Comment {
                get {
                    return _comment;
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }

                    if (String.Compare(_comment, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnCommentChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnCommentChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }
                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_comment);
                    _comment = value;
                    if (OnCommentChanged != null) {
                        OnCommentChanged(this, oldValues);
                    }
                }
            }

            #endregion

            #region Constructors

            #region Inhibited

            /// <summary>
            /// Private constructors that throw. Public construction always assigns a name, which
            /// the Name setter validates.
            /// </summary>
            private Property() { throw new ApplicationException(); }
            private Property(IEnumerable<Value> collection) { throw new ApplicationException(); }
            private Property(int capacity) { throw new ApplicationException(); }

            #endregion

            /// <summary>
            /// Deep copy: each Value is duplicated with its text and comment but without
            /// subscribers, and the new values are hooked to this property through Add.
            /// </summary>
            public Property(Property property) {
                Name = property.Name;
                Comment = property.Comment;

                NameCaseSensitive = property.NameCaseSensitive;
                
                foreach (Value value in property) {
                    Add(new Value(value));
                }
            }

            /// <summary>
            /// The text is checked before any other assignment, so a null text throws before the
            /// name is validated.
            /// </summary>
            public Property(string name, bool nameCaseSensitive, string value) {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                Name = name;
                Comment = null;

                NameCaseSensitive = nameCaseSensitive;

                Add(new Value(value, null));
            }

            public Property(string name, string comment, bool nameCaseSensitive, string value) {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                Name = name;
                Comment = comment;
                
                NameCaseSensitive = nameCaseSensitive;
                
                Add(new Value(value, null));
            }

            /// <summary>
            /// Stores the given Value instance itself, hooked to this property's veto.
            /// </summary>
            public Property(string name, string comment, bool nameCaseSensitive, Value value) {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                Name = name;
                Comment = comment;

                NameCaseSensitive = nameCaseSensitive;

                Add(value);
            }

            #endregion

            #region Methods

            public object Clone() {
                return new Property(this);
            }

            #endregion

            #region List<Value>

            /// <summary>
            /// Attached to every value held, so disposing a held Value from outside is cancelled.
            /// </summary>
            private void DoValueDisposing(object sender, PropertyChangingCancelEventArgs args) {
                args.Cancel = true;
            }

            /// <summary>
            /// The setter replaces the value at index. base[index] throws for an out-of-range index
            /// before any event; otherwise the old value is detached and disposed and the new one
            /// hooked.
            /// </summary>
            new public Value this[int index] {
                get {
                    return base[index];
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value == null) {
                        throw new ArgumentNullException("value");
                    }
                    if (value.IsDisposed) {
                        throw new ObjectDisposedException(value.GetType().Name);
                    }

                    Value oldValue = base[index];

                    if (OnCollectionChanging != null) {
                        CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Replace,
                            new Dictionary<int, Value>() { { index, value } },
                            new Dictionary<int, Value>() { { index, oldValue } });
                        OnCollectionChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }

                    oldValue.OnDisposing -= DoValueDisposing;
                    oldValue.Dispose();
                    value.OnDisposing += DoValueDisposing;
                    base[index] = value;

                    if (OnCollectionChanged != null) {
                        OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                            new Dictionary<int, Value>() { { index, value } },
                            new Dictionary<int, Value>() { { index, oldValue } }));
                    }
                }
            }
                    
            public event CollectionChangingCancelEventHandler OnCollectionChanging;
            public event CollectionChangedEventHandler OnCollectionChanged;

            public Value Add(string text) {
                return Add(text, null);
            }

            public Value Add(string text, string comment) {
                Value value = new Value(text, comment);
                Add(value);
                return value;
            }

            /// <summary>
            /// Hides List.Add. The changing event keys the value by Count, the index it is about to
            /// take.
            /// </summary>
            public new void Add(Value value) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                if (value.IsDisposed) {
                    throw new ObjectDisposedException(value.GetType().Name);
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Add,
                        new Dictionary<int, Value>() {{Count, value}});
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                value.OnDisposing += DoValueDisposing;
                base.Add(value);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        new Dictionary<int, Value>() {{Count, value}}));
                }				
            }


            /// <summary>
            /// Checks the whole collection before changing anything, so a null or disposed element
            /// leaves the list untouched. The collection is enumerated several times, so a lazy
            /// sequence must yield the same Value instances on each pass.
            /// </summary>
            public new void AddRange(IEnumerable<Value> collection) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (collection == null) {
                    throw new ArgumentNullException("collection");
                }
                if (collection.Any(v => v == null)) {
                    throw new ArgumentException("A value into the collection is null");
                }
                if (collection.Any(v => v.IsDisposed)) {
                    throw new ObjectDisposedException("A value into the collection is disposed");
                }

                Dictionary<int, Value> oldValues = null;
                if (OnCollectionChanging != null || OnCollectionChanged != null) {
                    // Keys start at the current Count, so they are the indices the values will
                    // take: with 2 values held, adding three gives keys 2, 3 and 4.
                    int index = Count;
                    oldValues = collection.ToDictionary((value) => index++);
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Add,
                        oldValues);
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                foreach (Value value in collection) {
                    value.OnDisposing += DoValueDisposing;
                }
                base.AddRange(collection);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        oldValues));
                }		
            }

            /// <summary>
            /// Unlike the removal methods below, Clear may leave the property empty. ToString then
            /// writes nothing for it, and GetValue throws.
            /// </summary>
            public new void Clear() {
                Dictionary<int, Value> oldValues = null;
                if (OnCollectionChanging != null || OnCollectionChanged != null) {
                    int index = 0;
                    oldValues = this.ToDictionary((value) => index++);
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues);
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                foreach (Value value in this) {
                    value.OnDisposing -= DoValueDisposing;
                    value.Dispose();
                }
                base.Clear();

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues));
                }
            }

            /// <summary>
            /// Values are found by reference, since Value does not override Equals. Returns true
            /// when the value was removed or was not present, and false when a handler cancels. It
            /// throws when the value is the only one.
            /// </summary>
            public new bool Remove(Value value) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                int index = IndexOf(value);
                if (index < 0) {
                    return true;
                }
                if (Count == 1) {
                    throw new Exception(String.Format("Can't remove the last value from property '{0}'", Name));
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        new Dictionary<int, Value>() { { index, value } });
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return false;
                    }
                }

                value.OnDisposing -= DoValueDisposing;
                value.Dispose();
                base.RemoveAt(index);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        new Dictionary<int, Value>() { { index, value } }));
                }
                return true;
            }

            /// <summary>
            /// Refuses when every value matches, so at least one value stays. Event keys number the
            /// matched values from 0 in match order, not by their positions in the list.
            /// </summary>
            public new int RemoveAll(Predicate<Value> match) {
                if (match == null) {
                    throw new ArgumentNullException("match");
                }

                List<Value> valuesToRemove = FindAll(match);
                if (valuesToRemove.Count == 0) {
                    return 0;
                }
                if (Count == valuesToRemove.Count) {
                    throw new Exception(String.Format("Can't remove all value from property '{0}'", Name));
                }

                Dictionary<int, Value> oldValues = null;
                if (OnCollectionChanging != null || OnCollectionChanged != null) {
                    int index = 0;
                    oldValues = valuesToRemove.ToDictionary((value) => index++);
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues);
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return 0;
                    }
                }

                foreach (Value value in valuesToRemove) {
                    value.OnDisposing -= DoValueDisposing;
                    value.Dispose();
                    // base.Remove drops the first occurrence of that instance, so each matched
                    // value is removed once.
                    base.Remove(value);
                }

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues));
                }
                return valuesToRemove.Count;
            }

            /// <summary>
            /// The range is checked before the last-value rule, and neither failure raises events.
            /// </summary>
            public new void RemoveAt(int index) {
                if (index < 0 || index >= Count) {
                    throw new ArgumentOutOfRangeException("index");
                }
                if (Count == 1) {
                    throw new Exception(String.Format("Can't remove the last value from property '{0}'", Name));
                }

                Value value = base[index];

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        new Dictionary<int, Value>() { { index, value } });
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                Value val = base[index];
                val.OnDisposing -= DoValueDisposing;
                val.Dispose();
                base.RemoveAt(index);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        new Dictionary<int, Value>() { { index, value } }));
                }
            }

            /// <summary>
            /// Validates like List.RemoveRange, then refuses a range covering the whole list. With
            /// 3 values, RemoveRange(1, 2) keeps the first value and RemoveRange(0, 3) throws. A
            /// zero count on a non-empty list returns after validation without events.
            /// </summary>
            public new void RemoveRange(int index, int count) {
                if (index < 0) {
                    throw new ArgumentOutOfRangeException("index");
                }
                if (count < 0) {
                    throw new ArgumentOutOfRangeException("count");
                }
                if (index + count > Count) {
                    throw new ArgumentException("index and count do not denote a valid range of elements in the List");
                }
                if (index == 0 && count == Count) {
                    throw new Exception(String.Format("Can't remove all value from property '{0}'", Name));
                }
                if (count == 0) {
                    return;
                }

                Dictionary<int, Value> oldValues = null;
                if (OnCollectionChanging != null || OnCollectionChanged != null) {
                    int idx = index;
                    oldValues = GetRange(index, count).ToDictionary((value) => idx++);
                }

                if (OnCollectionChanging != null) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues);
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return;
                    }
                }

                // GetRange returns a separate list, so disposing values while enumerating it does
                // not disturb this list.
                foreach (Value value in GetRange(index, count)) {
                    value.OnDisposing -= DoValueDisposing;
                    value.Dispose();
                }

                base.RemoveRange(index, count);

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues));
                }
            }

            #endregion

            #region Value

            /// <summary>
            /// Collapses the property to its first value: any further values are removed from the
            /// list and the first one is returned. A cancel returns null and keeps all values. On
            /// an empty property, this[0] throws ArgumentOutOfRangeException.
            /// </summary>
            public Value GetValue() {
                if (Count > 1) {
                    Dictionary<int, Value> oldValues = null;
                    if (OnCollectionChanging != null || OnCollectionChanged != null) {
                        int index = 1;
                        // Keys start at 1, the positions of the values being removed.
                        oldValues = this.Skip(1).ToDictionary((value) => index++);
                    }

                    if (OnCollectionChanging != null) {
                        CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                            oldValues);
                        OnCollectionChanging(this, args);
                        if (args.Cancel) {
                            return null;
                        }
                    }

                    if (Count > 1) {		// DONE because of "args.Cancel" => TOO complex to check, need to management by warning user
                        base.RemoveRange(1, Count - 1);
                    }

                    if (OnCollectionChanged != null) {
                        OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                            oldValues));
                    }			
                }

                return this[0];
            }

            /// <summary>
            /// Keeps the first value's current comment; on an empty property, the new value gets no
            /// comment.
            /// </summary>
            public Value SetValue(string text) {
                if (Count == 0) {
                    return SetValue(text, null);
                }
                return SetValue(text, this[0].Comment);
            }

            /// <summary>
            /// Leaves the property with a single value. An empty property gets a new value;
            /// otherwise the first value is updated when its text or comment differs, and the rest
            /// are dropped. An already equal single value is returned without events, and a cancel
            /// returns null.
            /// </summary>
            public Value SetValue(string text, string comment) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (text == null) {
                    throw new ArgumentNullException("text");
                }

                if (Count == 0) {
                    return Add(text, comment);
                }
                // String.Equals handles null comments, so null matches null but does not match "".
                bool TextIsEqual = this[0].Text.Equals(text, StringComparison.Ordinal) && String.Equals(this[0].Comment, comment, StringComparison.Ordinal);
                if (TextIsEqual && Count == 1) {
                    return this[0];
                }

                Dictionary<int, Value> oldValues = null;
                if (OnCollectionChanging != null || OnCollectionChanged != null) {
                    int index = 1;
                    oldValues = this.Skip(1).ToDictionary((value) => index++);
                }

                // The changing event is raised only when there are extra values to drop.
                if (OnCollectionChanging != null && Count > 1) {
                    CollectionChangingCancelEventArgs args = new CollectionChangingCancelEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues);
                    OnCollectionChanging(this, args);
                    if (args.Cancel) {
                        return null;
                    }
                }

                if (!TextIsEqual) {
                    this[0].SetValue(text, comment);
                }
                if (Count > 1) {		// DONE because of "args.Cancel" => TOO complex to check, need to management by warning user
                    base.RemoveRange(1, Count - 1);
                }

                if (OnCollectionChanged != null) {
                    OnCollectionChanged(this, new CollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        oldValues));
                }

                return this[0];
            }
            #endregion

            #region ToString Function

            /// <summary>
            /// Hides object.ToString, so it runs only through a Property-typed reference.
            /// </summary>
            public new string ToString() {
                return ToString(OptionDuplicateName.Abort, false, false, false, ';');
            }

            /// <summary>
            /// An empty property yields nothing. Otherwise comment lines come first, then
            /// name=value lines ending in CRLF according to the policy. For values "1" and "2"
            /// under "n", Abort throws, IgnoreSecond writes "n=1", OverrideFirst writes "n=2", and
            /// MultiValue writes both lines.
            /// </summary>
            public string ToString(OptionDuplicateName duplicateNameAction, bool valueEscape, bool valueSpacePreserve, bool valueCommentExist, char commentSeparator) {
                if (commentSeparator != ';' && commentSeparator != '#' ) {
                    throw new FormatException(CommentSeparatorException);
                }
                if (Count == 0) {   // For optimization of the processing -> File Owner
                    return String.Empty;
                }

                StringBuilder dst = new StringBuilder();
                // Management of the comment is a little bit different of the Section
                if (Comment != null) {
                    dst.Append(ToStringCommentMultiline(Comment, commentSeparator));
                }

                switch (duplicateNameAction) {
                    case OptionDuplicateName.Abort: {
                        if (Count > 1) {
                            throw new FormatException(String.Format("Find many value with same property name '{0}'", Name));
                        }
                        dst.AppendFormat("{0}={1}\r\n", Name, this[0].ToString(valueEscape, valueSpacePreserve, valueCommentExist, commentSeparator));
                        break;
                    }
                    case OptionDuplicateName.IgnoreSecond: {
                        dst.AppendFormat("{0}={1}\r\n", Name, this[0].ToString(valueEscape, valueSpacePreserve, valueCommentExist, commentSeparator));
                        break;
                    }
                    case OptionDuplicateName.OverrideFirst: {
                        dst.AppendFormat("{0}={1}\r\n", Name, this[Count - 1].ToString(valueEscape, valueSpacePreserve, valueCommentExist, commentSeparator));
                        break;
                    }
                    case OptionDuplicateName.MultiValue: {
                        foreach (Value value in this) {
                            dst.AppendFormat("{0}={1}\r\n", Name, value.ToString(valueEscape, valueSpacePreserve, valueCommentExist, commentSeparator));
                        }
                        break;
                    }
                }
                return dst.ToString();
            }
            #endregion
		}
		#endregion

        #region Value
        /// <summary>
        /// Leaf node holding a text and an optional single-line comment. It has no children, so
        /// disposing it only marks it disposed and drops its subscribers.
        /// </summary>
        public class Value : ICloneable, IDisposable {
            #region Dispose

            public bool IsDisposed { get; private set; }
            ~Value() {
                Dispose(disposing: false);
            }

            public event PropertyChangingCancelEventHandler OnDisposing;
            public event PropertyChangedEventHandler OnDisposed;

            public void Dispose() {         // Because not override constructors is no need to sealing Dispose method
                Dispose(disposing: true);   // calls
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// A property holding this value cancels here through its veto handler.
            /// </summary>
            protected virtual void Dispose(bool disposing) {
                if (!IsDisposed) {
                    if (disposing) {
                        if (OnDisposing != null) {
                            PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(true);
                            OnDisposing(this, args);
                            if (args.Cancel) {
                                return;
                            }
                        }

                        IsDisposed = true;

                        if (OnDisposed != null) {
                            OnDisposed(this, new PropertyChangedEventArgs(false));
                        }
                    }
                }

                if (disposing) {
                    OnCommentChanged = null;
                    OnCommentChanging = null;
                    OnDisposed = null;
                    OnDisposing = null;
                    OnValueChanged = null;
                    OnValueChanging = null;
                }
            }

            #endregion

            #region Value

            public event PropertyChangingCancelEventHandler OnValueChanging;
            public event PropertyChangedEventHandler OnValueChanged;

            private string _text;
            /// <summary>
            /// Any non-null text is accepted, control characters included; ToString decides whether
            /// they must be escaped.
            /// </summary>
            public string Text {
                get {
                    return _text;
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value == null) {
                        throw new ArgumentNullException("value");
                    }

                    // Ordinal comparison: an equal text returns without events.
                    if (String.Compare(_text, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnValueChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnValueChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }

                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_text);
                    _text = value;

                    if (OnValueChanged != null) {
                        OnValueChanged(this, oldValues);
                    }
                }
            }
            #endregion

            #region Comment

            public event PropertyChangingCancelEventHandler OnCommentChanging;
            public event PropertyChangedEventHandler OnCommentChanged;

            private string _comment;
            /// <summary>
            /// Single line only, because ToString writes the comment on the same line as the value,
            /// after the separator.
            /// </summary>
            public string Comment {
                get {
                    return _comment;
                }
                set {
                    if (IsDisposed) {
                        throw new ObjectDisposedException(GetType().Name);
                    }
                    if (value != null) {
                        if (value.Any(c => c == '\r' || c == '\n')) {
                            throw new ArgumentException("Value comment can't contain \\r \\n");
                        }
                    }

                    if (String.Compare(_comment, value, StringComparison.Ordinal) == 0) {
                        return;
                    }

                    if (OnCommentChanging != null) {
                        PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(value);
                        OnCommentChanging(this, args);
                        if (args.Cancel) {
                            return;
                        }
                    }
                    PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_comment);
                    _comment = value;
                    if (OnCommentChanged != null) {
                        OnCommentChanged(this, oldValues);
                    }
                }
            }
            #endregion

            #region Constructors

            /// <summary>
            /// Copies text and comment through the setters; subscribers and disposal state are not
            /// copied.
            /// </summary>
            public Value(Value value) {
                Text = value.Text;
                Comment = value.Comment;
            }

            public Value(string text) {
                if (text == null) {
                    throw new ArgumentNullException("text");
                }
                Text = text;
                Comment = null;
            }

            public Value(string text, string comment) {
                if (text == null) {
                    throw new ArgumentNullException("text");
                }
                Text = text;
                Comment = comment;
            }

            #endregion

            #region Methods

            public object Clone() {
                return new Value(this);
            }

            #endregion

            /// <summary>
            /// Sets text and comment together. When both are equal it returns true without events.
            /// Each part that differs raises its changing event, and a cancel by either returns
            /// false before anything is assigned; otherwise both are stored and a changed event
            /// fires for each part that changed.
            /// </summary>
            public bool SetValue(string text, string comment) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                if (text == null) {
                    throw new ArgumentNullException("text");
                }
                if (comment != null) {
                    if (comment.Any(c => c == '\r' || c == '\n')) {
                        throw new FormatException("Value comment can't contain \\r \\n");
                    }
                }

                bool textAreEqual = String.Compare(_text, text, StringComparison.Ordinal) == 0;
                // An ordinal, null-safe equality: two nulls match, while a null and a string do
                // not.
                bool commentAreEqual = (comment == null && _comment == null) ||
                    (comment != null && _comment != null && _comment.Equals(comment, StringComparison.Ordinal));
                if (textAreEqual && commentAreEqual) {
                    return true;
                }

                if (!textAreEqual && OnValueChanging != null) {
                    PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(text);
                    OnValueChanging(this, args);
                    if (args.Cancel) {
                        return false;
                    }
                }
                if (!commentAreEqual && OnCommentChanging != null) {
                    PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(comment);
                    OnCommentChanging(this, args);
                    if (args.Cancel) {
                        return false;
                    }
                }

                // Old values are captured before assignment so changed handlers receive the
                // previous text and comment.
                PropertyChangedEventArgs oldValues = new PropertyChangedEventArgs(_text);
                PropertyChangedEventArgs oldComment = new PropertyChangedEventArgs(_comment);

                _text = text;
                _comment = comment;

                if (!textAreEqual && OnValueChanged != null) {
                    OnValueChanged(this, oldValues);
                }
                if (!commentAreEqual && OnCommentChanged != null) {
                    OnCommentChanged(this, oldComment);
                }
                return true;
            }

            #region ToString Function

            public new string ToString() {
                return ToString(false, false, false, ';');
            }

            /// <summary>
            /// Builds the text after "name=". It is escaped with TextEscape when valueEscape is set
            /// and written raw otherwise, trimmed unless valueSpacePreserve is set. When
            /// valueCommentExist is set and a comment exists, the separator and comment are
            /// appended.
            /// </summary>
            public string ToString(bool valueEscape, bool valueSpacePreserve, bool valueCommentExist, char commentSeparator) {
                if (IsDisposed) {
                    throw new ObjectDisposedException(GetType().Name);
                }

                if (commentSeparator != ';' && commentSeparator != '#' ) {
                    throw new FormatException(CommentSeparatorException);
                }

                string dst;
                if (valueEscape) {      // use escape
                    if (valueSpacePreserve) {
                        dst = TextEscape(Text);
                    } else {
                        dst = TextEscape(Text.Trim());
                    }
                } else {
                    if (valueSpacePreserve) {
                        dst = Text;
                    } else {
                        dst = Text.Trim();
                    }
                    // With inline comments on and no escaping, a raw separator would cut the value
                    // on load. Control characters would be rejected, and a loader that unescapes
                    // would read backslashes as escapes, so such text throws here instead.
                    if (valueCommentExist && dst.Any(c => Char.IsControl(c) || c == '\\' || c == commentSeparator)) {
                        throw new ArgumentException("Somme text contain control char. You need to use Escape");
                    }
                }

                // Example: text "v", comment "c" and separator '#' give "v#c".
                if (valueCommentExist && Comment != null) {
                    dst = String.Format("{0}{2}{1}", dst, Comment, commentSeparator);
                }

                return dst;
            }

            /// <summary>
            /// Inverse of Load's unescaping. Backslash, CR, LF, tab, ';' and '#' become
            /// two-character escapes. Other control characters become \x with four uppercase hex
            /// digits, which Load reads back because it takes up to four digits; character 0x01
            /// becomes "\x0001". Spaces are not escaped, so edge spaces survive a load only with
            /// spacePreserve.
            /// </summary>
            private static string TextEscape(IEnumerable<char> text) {
                StringBuilder escape = new StringBuilder();

                foreach (char value in text) {
                    switch (value) {
                        case '\\': {
                            escape.Append("\\\\");
                            break;
                        }
                        case '\r': {
                            escape.Append("\\r");
                            break;
                        }
                        case '\n': {
                            escape.Append("\\n");
                            break;
                        }
                        case '\t': {
                            escape.Append("\\t");
                            break;
                        }
                        case ';': {
                            escape.Append("\\;");
                            break;
                        }
                        case '#': {
                            escape.Append("\\#");
                            break;
                        }
                        default: {
                            if (Char.IsControl(value)) {
                                escape.AppendFormat("\\x{0}", ((int)value).ToString("X4"));
                            } else {
                                escape.Append(value);
                            }
                            break;
                        }
                    }
                }
                return escape.ToString();
            }

            #endregion
        }
		#endregion

        /// <summary>
        /// Policy for a property name that repeats within a section. Load applies it to repeated
        /// lines, and Property.ToString applies it to properties holding several values.
        /// </summary>
        public enum OptionDuplicateName {
            Abort,
            IgnoreSecond,
            OverrideFirst,
            MultiValue,
        }
    }
}
