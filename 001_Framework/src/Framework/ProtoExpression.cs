/*
 * Turns an expression string into a tree of nodes once, keeps that tree in parsedExpressions under
 * the exact string, and evaluates the tree on every call. Evaluation walks the tree: an AndNode
 * evaluates its terms in order, a CompareNode evaluates its call and then compares, and a CallNode
 * first evaluates each argument (nested calls included) and then hands the values to Call, which
 * looks the name up in functions and goes through cachedResults. Names are resolved at evaluation,
 * not at parse time, so a function must be registered before an expression using it runs, though
 * not before it is parsed. Syntax errors throw FormatException from Parser; an unknown name throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Framework
{
    /// <summary>
    /// Runs the script strings of the config and the server (a Module's conditions and operations, guide triggers,
    /// shop banner conditions ...) over the registered functions (ACustomExpression.Init registers them).
    /// Syntax:
    ///   expression := term { "&amp;&amp;" term }
    ///   term       := call [ ("==" | "!=") value ]   (a comparison of the call's value with an int, true/false or text)
    ///   call       := Name "(" [ argument { "," argument } ] ")"
    ///   argument   := call | 'text' | "text" | integer (int) | decimal (float) | bare text (string, up to "," or ")")
    /// One call gives the function's value; a "&amp;&amp;" chain gives a bool and stops at the first false.
    /// While IsUseCache is on, a call's result is reused for the same function and arguments, unless the function
    /// was registered as IsDiffResultInSameFrame. Setting IsUseCache drops the kept results (MainLoop sets it off every frame).
    /// </summary>
    public static class ProtoExpression
    {
        /// <summary>
        /// Registry entry: the delegate plus whether its results may be kept in cachedResults.
        /// </summary>
        class FunctionInfo
        {
            public ProtoExpressionFunction function;
            public bool isDiffResultInSameFrame;
        }

        /// <summary>
        /// Parsed form of an expression; built once by Parser and evaluated again on each
        /// ExecuteExpression of the same string.
        /// </summary>
        abstract class Node
        {
            public abstract object Evaluate();
        }

        class ValueNode : Node
        {
            /// <summary>
            /// An int, float, string or bool produced by the parser.
            /// </summary>
            public object value;

            public override object Evaluate()
            {
                return value;
            }
        }

        class CallNode : Node
        {
            public string name;
            public List<Node> args = new List<Node>();

            public override object Evaluate()
            {
                return Call(this);
            }
        }

        /// <summary>
        /// Compares by invariant string form, ignoring case. For example, a function returning bool
        /// true checked with "== true" compares "True" with "true", which match; a function
        /// returning int 3 checked with "== 3" compares "3" with "3".
        /// </summary>
        class CompareNode : Node
        {
            public Node call;
            public object value;
            public bool equal;

            public override object Evaluate()
            {
                object result = call.Evaluate();
                // A null result never counts as the same, so "F() != x" is true when F returns
                // null.
                bool same = result != null && Convert.ToString(result, CultureInfo.InvariantCulture).Equals(
                    Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
                return same == equal;
            }
        }

        /// <summary>
        /// Stops at the first false term, so functions in later terms are not called. Each term's
        /// value goes through Convert.ToBoolean: an int is true when non-zero, a string must read
        /// "true" or "false", and other strings throw FormatException.
        /// </summary>
        class AndNode : Node
        {
            public List<Node> terms = new List<Node>();

            public override object Evaluate()
            {
                for (int i = 0; i < terms.Count; i++)
                {
                    if (!Convert.ToBoolean(terms[i].Evaluate()))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Registering a name that is already present replaces its entry.
        /// </summary>
        static Dictionary<string, FunctionInfo> functions = new Dictionary<string, FunctionInfo>();
        /// <summary>
        /// Keyed by the exact text and never cleared, so strings that differ only in spacing are
        /// parsed and stored separately.
        /// </summary>
        static Dictionary<string, Node> parsedExpressions = new Dictionary<string, Node>();
        /// <summary>
        /// Keyed by MakeCacheKey; filled only while isUseCache is on.
        /// </summary>
        static Dictionary<string, object> cachedResults = new Dictionary<string, object>();

        static bool isUseCache = false;

        public static bool IsUseCache
        {
            get
            {
                return isUseCache;
            }
            set
            {
                isUseCache = value;
                // Cleared on every set, even when the value does not change.
                cachedResults.Clear();
            }
        }

        public static void RegisterFunction(string name, bool isDiffResultInSameFrame, ProtoExpressionFunction function)
        {
            FunctionInfo info = new FunctionInfo();
            info.function = function;
            info.isDiffResultInSameFrame = isDiffResultInSameFrame;
            functions[name] = info;
        }

        /// <summary>
        /// Also written on the expression: task.jumpto.ExecuteExpression()
        /// </summary>
        public static object ExecuteExpression(this string expression)
        {
            Node node;
            // A string that fails to parse throws before it is stored, so each later attempt
            // parses it again and throws again.
            if (!parsedExpressions.TryGetValue(expression, out node))
            {
                node = new Parser(expression).Parse();
                parsedExpressions.Add(expression, node);
            }
            return node.Evaluate();
        }

        public static T ExecuteExpression<T>(string expression)
        {
            // This is an unboxing cast, so T must be the exact type returned:
            // ExecuteExpression<long> on a function that returns int throws InvalidCastException.
            return (T)ExecuteExpression(expression);
        }

        /// <summary>
        /// A function's check of its arguments: there must be as many as it names
        /// </summary>
        public static void CheckArgCount(string functionName, object[] args, params string[] argNames)
        {
            // A null argument array counts as zero arguments.
            int count = args == null ? 0 : args.Length;
            if (count != argNames.Length)
            {
                throw new ArgumentException(string.Format("{0} takes {1} argument(s) ({2}) but got {3}",
                    functionName, argNames.Length, string.Join(",", argNames), count));
            }
        }

        static object Call(CallNode node)
        {
            FunctionInfo info;
            if (!functions.TryGetValue(node.name, out info))
            {
                throw new InvalidOperationException("ProtoExpression: no function named " + node.name);
            }

            // Arguments are evaluated left to right before the function runs, so nested calls go
            // through the cache on their own.
            object[] args = new object[node.args.Count];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = node.args[i].Evaluate();
            }

            // With the cache off, or for a function registered as changing within a frame, every
            // call runs the function.
            if (!isUseCache || info.isDiffResultInSameFrame)
            {
                return info.function(args);
            }

            // Example: Foo(1, 'a') gives "Foo|Int32:1|String:a". The type name keeps the int 1 and
            // the quoted '1' apart.
            string key = MakeCacheKey(node.name, args);
            object result;
            // A null result is stored as well, so a function that returned null is not called
            // again for the same key until the cache is cleared.
            if (!cachedResults.TryGetValue(key, out result))
            {
                result = info.function(args);
                cachedResults[key] = result;
            }
            return result;
        }

        static string MakeCacheKey(string name, object[] args)
        {
            StringBuilder builder = new StringBuilder(name);
            for (int i = 0; i < args.Length; i++)
            {
                builder.Append('|');
                if (args[i] == null)
                {
                    builder.Append("null");
                }
                else
                {
                    builder.Append(args[i].GetType().Name).Append(':').Append(args[i]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Single-use reader: pos is a cursor into text that the methods below move forward.
        /// </summary>
        class Parser
        {
            string text;
            int pos;

            public Parser(string text)
            {
                this.text = text;
                pos = 0;
            }

            public Node Parse()
            {
                // Only a whole text that trims to exactly "true" or "false" becomes a constant;
                // anything else must start with a call.
                string word = text.Trim();
                if (word == "true" || word == "false")
                {
                    // a condition left empty is read as "true" (RowBlock, Banner)
                    ValueNode constant = new ValueNode();
                    constant.value = word == "true";
                    return constant;
                }
                // A lone term is returned as it is, without an AndNode around it.
                Node first = ParseTerm();
                SkipSpaces();
                if (pos >= text.Length)
                {
                    return first;
                }

                AndNode and = new AndNode();
                and.terms.Add(first);
                while (pos < text.Length)
                {
                    // When fewer than two characters remain, the comparison fails and the error is
                    // thrown.
                    if (string.CompareOrdinal(text, pos, "&&", 0, 2) != 0)
                    {
                        throw Error("\"&&\" expected");
                    }
                    pos += 2;
                    and.terms.Add(ParseTerm());
                    SkipSpaces();
                }
                return and;
            }

            Node ParseTerm()
            {
                Node call = ParseCall();
                SkipSpaces();
                // Only "==" or "!=" starts a comparison; a lone "=" leaves the call as the term,
                // and the leftover "=" then fails the "&&" check in Parse.
                if (pos + 1 >= text.Length || text[pos + 1] != '=' || (text[pos] != '=' && text[pos] != '!'))
                {
                    return call;
                }
                CompareNode compare = new CompareNode();
                compare.call = call;
                compare.equal = text[pos] == '=';
                pos += 2;
                SkipSpaces();
                int start = pos;
                // The value runs until whitespace or '&', so "A()==1&&B()" splits into the value
                // "1" and the next term without needing spaces.
                while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '&')
                {
                    pos++;
                }
                compare.value = ToValue(text.Substring(start, pos - start));
                return compare;
            }

            CallNode ParseCall()
            {
                SkipSpaces();
                CallNode call = new CallNode();
                call.name = ReadName();
                if (call.name.Length == 0)
                {
                    throw Error("function name expected");
                }
                SkipSpaces();
                if (pos >= text.Length || text[pos] != '(')
                {
                    throw Error("\"(\" expected after " + call.name);
                }
                pos++;
                SkipSpaces();
                // An empty list "()" gives a call with no arguments.
                if (pos < text.Length && text[pos] == ')')
                {
                    pos++;
                    return call;
                }

                while (true)
                {
                    call.args.Add(ParseArgument());
                    SkipSpaces();
                    if (pos >= text.Length)
                    {
                        throw Error("\")\" expected");
                    }
                    // The character is consumed here, so after a ',' the loop reads the next
                    // argument.
                    char c = text[pos++];
                    if (c == ')')
                    {
                        return call;
                    }
                    if (c != ',')
                    {
                        throw Error("\",\" or \")\" expected");
                    }
                }
            }

            Node ParseArgument()
            {
                SkipSpaces();
                // No escape sequences: the text ends at the next quote of the same kind, so 'say
                // "hi"' gives say "hi".
                if (pos < text.Length && (text[pos] == '\'' || text[pos] == '"'))
                {
                    char quote = text[pos];
                    int end = text.IndexOf(quote, pos + 1);
                    if (end < 0)
                    {
                        throw Error("unclosed string");
                    }
                    ValueNode quoted = new ValueNode();
                    quoted.value = text.Substring(pos + 1, end - pos - 1);
                    pos = end + 1;
                    return quoted;
                }

                // Lookahead: a name followed by "(" is a nested call, so the cursor is rewound and
                // the call parsed in full; any other text is rewound and read as bare text.
                int start = pos;
                string name = ReadName();
                if (name.Length > 0)
                {
                    SkipSpaces();
                    if (pos < text.Length && text[pos] == '(')
                    {
                        pos = start;
                        return ParseCall();
                    }
                }

                pos = start;
                // Bare text stops at ',' or ')', so it cannot contain either, and a '(' inside it
                // throws.
                while (pos < text.Length && text[pos] != ',' && text[pos] != ')')
                {
                    if (text[pos] == '(')
                    {
                        throw Error("unexpected \"(\"");
                    }
                    pos++;
                }
                ValueNode bare = new ValueNode();
                // Examples: "12" gives int 12, "-3" gives int -3, "1.5" gives float 1.5, and "abc"
                // stays the string "abc".
                bare.value = ToValue(text.Substring(start, pos - start).Trim());
                return bare;
            }

            static object ToValue(string word)
            {
                int intValue;
                // Only a leading sign is allowed, so "1e3" stays a string, and a digit string too
                // big for int with no '.' (such as "99999999999") also stays a string.
                if (int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out intValue))
                {
                    return intValue;
                }
                float floatValue;
                if (word.IndexOf('.') >= 0 &&
                    float.TryParse(word, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out floatValue))
                {
                    return floatValue;
                }
                return word;
            }

            string ReadName()
            {
                int start = pos;
                // A name starts with a letter or '_' and goes on with letters, digits or '_'; text
                // starting with a digit gives an empty name.
                if (pos < text.Length && (char.IsLetter(text[pos]) || text[pos] == '_'))
                {
                    pos++;
                    while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                    {
                        pos++;
                    }
                }
                return text.Substring(start, pos - start);
            }

            void SkipSpaces()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
            }

            FormatException Error(string message)
            {
                // The reported position is the cursor at the moment of the error.
                return new FormatException(string.Format("ProtoExpression: {0} at {1} in \"{2}\"", message, pos, text));
            }
        }
    }
}
