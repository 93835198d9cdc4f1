// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its reader of store command scripts: it reads the statements of a
// script in exactly the forms that the library's script builders write (bare keywords, quoted and
// escaped names, bracketed lists of quoted names or of permission names), one statement a line, and
// reports what it can't read or apply as error reports with their line and column.
using System;
using System.Collections.Generic;
using System.Text;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Security;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// One statement (line) of a command script, read token by token.
    /// </summary>
    internal sealed class ScriptStatement
    {
        private const char Quote = '\'';
        private const char Backslash = '\\';

        private readonly string text;
        private int index;

        private ScriptStatement(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Applies each statement of a script in turn. A statement that can't be read or applied
        /// gives an error report (line and column counted from 1); the others still run, so that
        /// every error is reported. The caller keeps the changes only when there is no error.
        /// </summary>
        private static SecurityCommandScriptResult Run(string script, Action<ScriptStatement> apply)
        {
            var errors = new List<IErrorReport>();
            // The security builder joins statements with "\n", the system authentication builder
            // with Environment.NewLine.
            var lines = script.Split('\n');
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                try
                {
                    apply(new ScriptStatement(line));
                }
                catch (ScriptError error)
                {
                    errors.Add(new ErrorReport(error.Message, i + 1, error.Column));
                }
            }
            return new SecurityCommandScriptResult(errors);
        }

        /// <summary>
        /// Applies a script to a copy of a store; the copy takes the store's place only when every
        /// statement applied.
        /// </summary>
        public static SecurityCommandScriptResult Update<TStore>(ref TStore store, string script)
            where TStore : IScriptedStore<TStore>
        {
            var changed = store.Copy();
            var result = Run(script, changed.Apply);
            if (result.Errors.Count == 0)
            {
                store = changed;
            }
            return result;
        }

        /// <summary>The column (from 1) of the next token.</summary>
        public int Column
        {
            get
            {
                SkipSpaces();
                return index + 1;
            }
        }

        /// <summary>
        /// Reads the keyword if it comes next.
        /// </summary>
        public bool TryKeyword(string keyword)
        {
            SkipSpaces();
            var end = WordEnd();
            if (end - index != keyword.Length || string.CompareOrdinal(text, index, keyword, 0, keyword.Length) != 0)
            {
                return false;
            }
            index = end;
            return true;
        }

        /// <summary>
        /// Reads the keyword, which must come next.
        /// </summary>
        public void Keyword(string keyword)
        {
            if (!TryKeyword(keyword))
            {
                throw Error("Expected '" + keyword + "'");
            }
        }

        /// <summary>
        /// Reads a quoted name, undoing the backslash escapes of quotes and backslashes.
        /// </summary>
        public string Quoted()
        {
            SkipSpaces();
            if (index >= text.Length || text[index] != Quote)
            {
                throw Error("Expected a quoted string");
            }
            var start = index++;
            var value = new StringBuilder();
            while (index < text.Length)
            {
                var ch = text[index++];
                if (ch == Quote)
                {
                    return value.ToString();
                }
                if (ch == Backslash && index < text.Length)
                {
                    ch = text[index++];
                }
                value.Append(ch);
            }
            index = start;
            throw Error("Unterminated quoted string");
        }

        /// <summary>
        /// Reads a bracketed list of quoted names, such as ['a' 'b'] or [].
        /// </summary>
        public IReadOnlyList<string> QuotedList()
        {
            var names = new List<string>();
            Open();
            while (!Close())
            {
                names.Add(Quoted());
            }
            return names;
        }

        /// <summary>
        /// Reads a bracketed list of names of <typeparamref name="TEnum"/>, such as [READ_TOPIC SELECT_TOPIC].
        /// </summary>
        public IReadOnlyList<TEnum> NameList<TEnum>() where TEnum : struct, Enum
        {
            var values = new List<TEnum>();
            Open();
            while (!Close())
            {
                var column = Column;
                var end = WordEnd();
                var name = text.Substring(index, end - index);
                if (name.Length == 0 || Array.IndexOf(Enum.GetNames(typeof(TEnum)), name) < 0)
                {
                    throw new ScriptError("Unknown permission '" + (name.Length == 0 ? text.Substring(index, 1) : name) + "'", column);
                }
                index = end;
                values.Add(Enum.Parse<TEnum>(name));
            }
            return values;
        }

        /// <summary>Whether nothing follows.</summary>
        public bool AtEnd
        {
            get
            {
                SkipSpaces();
                return index >= text.Length;
            }
        }

        /// <summary>
        /// Checks that nothing follows.
        /// </summary>
        public void End()
        {
            if (!AtEnd)
            {
                throw Error("Unexpected text");
            }
        }

        /// <summary>
        /// An error at the next token.
        /// </summary>
        public ScriptError Error(string message)
        {
            return new ScriptError(message, Column);
        }

        private void Open()
        {
            SkipSpaces();
            if (index >= text.Length || text[index] != '[')
            {
                throw Error("Expected '['");
            }
            index++;
        }

        private bool Close()
        {
            SkipSpaces();
            if (index >= text.Length)
            {
                throw Error("Expected ']'");
            }
            if (text[index] != ']')
            {
                return false;
            }
            index++;
            return true;
        }

        private void SkipSpaces()
        {
            while (index < text.Length && char.IsWhiteSpace(text[index]))
            {
                index++;
            }
        }

        private int WordEnd()
        {
            var end = index;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
            {
                end++;
            }
            return end;
        }
    }

    /// <summary>
    /// A store that command scripts update.
    /// </summary>
    internal interface IScriptedStore<TStore>
    {
        /// <summary>A copy to apply a script to.</summary>
        TStore Copy();

        /// <summary>Applies one statement.</summary>
        void Apply(ScriptStatement statement);
    }

    /// <summary>
    /// A statement of a script that can't be read or applied, with the column it was found at.
    /// </summary>
    internal sealed class ScriptError : Exception
    {
        public int Column { get; }

        public ScriptError(string message, int column) : base(message)
        {
            Column = column;
        }
    }
}
