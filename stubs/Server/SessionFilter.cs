// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its session filters: the expressions with which a client selects the
// sessions that a request, a close, a property change or a subscription is aimed at. The library only
// passes the filter text on, so the stand-in parses and evaluates it itself, against each session's
// properties. The forms it understands:
//   <key> is '<value>'   (also eq)   the session has the property <key> with exactly that value;
//   <key> ne '<value>'               the negation of is (so a session without the property matches);
//   <filter> and <filter>,  <filter> or <filter>,  not <filter>,  ( <filter> ).
// not binds tighter than and, and tighter than or. Keywords are not case-sensitive; a key is any run of
// characters other than white space, quotes and parentheses (e.g. $Principal, Department). A value is
// quoted with ' or ", and a backslash takes the next character as it is.
using System;
using System.Collections.Generic;
using System.Text;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// A parsed session filter. <see cref="TryParse"/> reads the text (or reports its errors, as the
    /// filter results of the services carry them); <see cref="Matches"/> tells whether a session is
    /// selected.
    /// </summary>
    internal sealed class SessionFilter
    {
        private readonly Func<ServerSession, bool> test;

        private SessionFilter(Func<ServerSession, bool> test)
        {
            this.test = test;
        }

        /// <summary>
        /// Parses a filter. Returns <c>false</c> with the errors (one report, at line 1 and the
        /// 1-based column of the fault) when the text is not a valid filter.
        /// </summary>
        public static bool TryParse(string text, out SessionFilter filter, out List<IErrorReport> errors)
        {
            try
            {
                filter = new SessionFilter(new Parser(text ?? string.Empty).ParseFilter());
                errors = new List<IErrorReport>();
                return true;
            }
            catch (FilterSyntaxException e)
            {
                filter = null;
                errors = new List<IErrorReport> { new ErrorReport(e.Message, 1, e.Column) };
                return false;
            }
        }

        /// <summary>
        /// Whether the session's current properties satisfy the filter.
        /// </summary>
        public bool Matches(ServerSession session) => test(session);

        private enum TokenKind
        {
            Word,
            Text,
            Open,
            Close,
            End,
        }

        private struct Token
        {
            public TokenKind Kind;
            public string Value;
            public int Column;

            public bool IsKeyword(string keyword) =>
                Kind == TokenKind.Word && string.Equals(Value, keyword, StringComparison.OrdinalIgnoreCase);
        }

        private sealed class FilterSyntaxException : Exception
        {
            public int Column { get; }

            public FilterSyntaxException(string message, int column) : base(message)
            {
                Column = column;
            }
        }

        /// <summary>
        /// A recursive-descent parser that builds the test as it reads.
        /// </summary>
        private sealed class Parser
        {
            private readonly List<Token> tokens;
            private int position;

            public Parser(string text)
            {
                tokens = Tokenize(text);
            }

            public Func<ServerSession, bool> ParseFilter()
            {
                var result = ParseOr();
                var rest = Peek();
                if (rest.Kind != TokenKind.End)
                {
                    throw new FilterSyntaxException($"Unexpected '{rest.Value}'", rest.Column);
                }
                return result;
            }

            private Func<ServerSession, bool> ParseOr()
            {
                var left = ParseAnd();
                while (Peek().IsKeyword("or"))
                {
                    position++;
                    var first = left;
                    var second = ParseAnd();
                    left = session => first(session) || second(session);
                }
                return left;
            }

            private Func<ServerSession, bool> ParseAnd()
            {
                var left = ParseUnary();
                while (Peek().IsKeyword("and"))
                {
                    position++;
                    var first = left;
                    var second = ParseUnary();
                    left = session => first(session) && second(session);
                }
                return left;
            }

            private Func<ServerSession, bool> ParseUnary()
            {
                var token = Next();
                if (token.IsKeyword("not"))
                {
                    var operand = ParseUnary();
                    return session => !operand(session);
                }
                if (token.Kind == TokenKind.Open)
                {
                    var inner = ParseOr();
                    var close = Next();
                    if (close.Kind != TokenKind.Close)
                    {
                        throw new FilterSyntaxException("Expected ')'", close.Column);
                    }
                    return inner;
                }
                if (token.Kind != TokenKind.Word || token.IsKeyword("and") || token.IsKeyword("or"))
                {
                    throw new FilterSyntaxException("Expected a property name", token.Column);
                }
                var key = token.Value;
                var comparison = Next();
                bool equal;
                if (comparison.IsKeyword("is") || comparison.IsKeyword("eq"))
                {
                    equal = true;
                }
                else if (comparison.IsKeyword("ne"))
                {
                    equal = false;
                }
                else
                {
                    throw new FilterSyntaxException($"Expected is, eq or ne after '{key}'", comparison.Column);
                }
                var value = Next();
                if (value.Kind != TokenKind.Text)
                {
                    throw new FilterSyntaxException("Expected a quoted value", value.Column);
                }
                var expected = value.Value;
                return session =>
                    (session.Properties.TryGetValue(key, out var actual) && actual == expected) == equal;
            }

            private Token Peek() => tokens[position];

            private Token Next()
            {
                var token = tokens[position];
                if (token.Kind != TokenKind.End)
                {
                    position++;
                }
                return token;
            }

            private static List<Token> Tokenize(string text)
            {
                var result = new List<Token>();
                var i = 0;
                while (true)
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i]))
                    {
                        i++;
                    }
                    if (i == text.Length)
                    {
                        result.Add(new Token { Kind = TokenKind.End, Value = string.Empty, Column = i + 1 });
                        return result;
                    }
                    var start = i;
                    var c = text[i];
                    if (c == '(' || c == ')')
                    {
                        result.Add(new Token { Kind = c == '(' ? TokenKind.Open : TokenKind.Close, Value = c.ToString(), Column = start + 1 });
                        i++;
                    }
                    else if (c == '\'' || c == '"')
                    {
                        var value = new StringBuilder();
                        i++;
                        while (i < text.Length && text[i] != c)
                        {
                            if (text[i] == '\\' && i + 1 < text.Length)
                            {
                                i++;
                            }
                            value.Append(text[i]);
                            i++;
                        }
                        if (i == text.Length)
                        {
                            throw new FilterSyntaxException("Unterminated quoted value", start + 1);
                        }
                        i++;
                        result.Add(new Token { Kind = TokenKind.Text, Value = value.ToString(), Column = start + 1 });
                    }
                    else
                    {
                        while (i < text.Length && !char.IsWhiteSpace(text[i])
                            && text[i] != '(' && text[i] != ')' && text[i] != '\'' && text[i] != '"')
                        {
                            i++;
                        }
                        result.Add(new Token { Kind = TokenKind.Word, Value = text.Substring(start, i - start), Column = start + 1 });
                    }
                }
            }
        }
    }
}
