// Stand-in for PowerShell's script language, the small part the product writes: statements of
// pipelines of commands with -Name value and -Name:value parameters, quoted strings, $true, $false
// and $null, {$_.Prop -eq 'x'} filter blocks and $( ... ) subexpressions; and the utility cmdlets
// those pipelines use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Text;
using System.Text.RegularExpressions;

namespace PowerShellStandIn
{
    internal static class ScriptParser
    {
        internal sealed class SubExpression
        {
            internal List<CommandCall> Pipeline;
        }

        internal sealed class Block
        {
            internal string Text;

            public override string ToString() => Text;
        }

        internal static List<List<CommandCall>> Parse(string script)
        {
            return Split(script, new[] { '\n', ';' }).Select(ParsePipeline).Where(p => p.Count > 0).ToList();
        }

        private static List<CommandCall> ParsePipeline(string statement)
        {
            var pipeline = new List<CommandCall>();
            foreach (string text in Split(statement, new[] { '|' }))
            {
                List<object> tokens = Tokens(text);
                if (tokens.Count == 0)
                {
                    continue;
                }
                var call = new CommandCall(tokens[0].ToString());
                for (int i = 1; i < tokens.Count; i++)
                {
                    if (tokens[i] is string word && word.StartsWith("-") && word.Length > 1 && !char.IsDigit(word[1]))
                    {
                        int colon = word.IndexOf(':');
                        if (colon > 0)
                        {
                            call.Parameters[word.Substring(1, colon - 1)] = Constant(word.Substring(colon + 1));
                            continue;
                        }
                        bool hasValue = i + 1 < tokens.Count && !(tokens[i + 1] is string next && next.StartsWith("-") && next.Length > 1 && !char.IsDigit(next[1]));
                        call.Parameters[word.Substring(1)] = hasValue ? tokens[++i] : true;
                    }
                    else
                    {
                        call.Arguments.Add(tokens[i]);
                    }
                }
                pipeline.Add(call);
            }
            return pipeline;
        }

        /// <summary>Splits at the separators that stand outside quotes, braces and parentheses.</summary>
        private static IEnumerable<string> Split(string text, char[] separators)
        {
            int depth = 0;
            char quote = '\0';
            var current = new StringBuilder();
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    quote = Quote(c) == quote ? '\0' : quote;
                }
                else if (Quote(c) != '\0')
                {
                    quote = Quote(c);
                }
                else if (c == '{' || c == '(')
                {
                    depth++;
                }
                else if (c == '}' || c == ')')
                {
                    depth--;
                }
                else if (depth == 0 && separators.Contains(c))
                {
                    yield return current.ToString();
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            yield return current.ToString();
        }

        private static List<object> Tokens(string text)
        {
            var tokens = new List<object>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c) || c == ',')
                {
                    i++;
                }
                else if (Quote(c) != '\0')
                {
                    var value = new StringBuilder();
                    for (i++; i < text.Length; i++)
                    {
                        if (Quote(text[i]) == Quote(c) && i + 1 < text.Length && Quote(text[i + 1]) == Quote(c))
                        {
                            value.Append(text[i]);
                            i++;
                        }
                        else if (Quote(text[i]) == Quote(c))
                        {
                            break;
                        }
                        else
                        {
                            value.Append(text[i]);
                        }
                    }
                    i++;
                    tokens.Add(value.ToString());
                }
                else if (c == '{' || (c == '$' && i + 1 < text.Length && text[i + 1] == '('))
                {
                    int start = c == '{' ? i + 1 : i + 2;
                    int end = Closing(text, start, c == '{' ? '{' : '(', c == '{' ? '}' : ')');
                    string inner = text.Substring(start, end - start);
                    tokens.Add(c == '{' ? new Block { Text = inner } : new SubExpression { Pipeline = ParsePipeline(inner) });
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != ',' && text[i] != '{' && Quote(text[i]) == '\0')
                    {
                        i++;
                    }
                    tokens.Add(Constant(text.Substring(start, i - start)));
                }
            }
            return tokens;
        }

        /// <summary>' for PowerShell's single quotes (the typographic ones too), " for double quotes, else \0.</summary>
        private static char Quote(char c) => c == '"' ? '"' : "'\u2018\u2019\u201A\u201B".IndexOf(c) >= 0 ? '\'' : '\0';

        /// <summary>$true, $false and $null as their values; a variable that no statement set is $null; other words stay.</summary>
        internal static object Constant(string word)
        {
            switch (word.ToLowerInvariant())
            {
                case "$true":
                    return true;
                case "$false":
                    return false;
            }
            return word.StartsWith("$") && word.Length > 1 ? null : word;
        }

        private static int Closing(string text, int start, char open, char close)
        {
            int depth = 1;
            for (int i = start; i < text.Length; i++)
            {
                depth += text[i] == open ? 1 : text[i] == close ? -1 : 0;
                if (depth == 0)
                {
                    return i;
                }
            }
            throw new FormatException("Missing closing " + close + " in: " + text);
        }
    }

    internal static class BuiltinCmdlets
    {
        private static readonly Regex Filter = new Regex(@"^\s*\$_\.(\w+)\s*-(eq|ne|like)\s*(?:'((?:[^']|'')*)'|(\$\w+))\s*$", RegexOptions.IgnoreCase);

        internal static void Register(CmdletTable table)
        {
            table.Add("Set-ExecutionPolicy", call => Enumerable.Empty<object>());
            table.Add("Write-Output", call => call.Arguments);
            table.Add("Where-Object", WhereObject);
            table.Add("where", WhereObject);
            table.Add("Select-Object", SelectObject);
            table.Add("select", SelectObject);
            table.Add("Sort-Object", SortObject);
        }

        private static string Text(object value) => Convert.ToString(value is PSObject ps ? ps.BaseObject : value, CultureInfo.InvariantCulture);

        private static IEnumerable<object> WhereObject(CommandCall call)
        {
            string block = call.Get("FilterScript", 0)?.ToString() ?? "";
            Match m = Filter.Match(block);
            if (!m.Success)
            {
                throw new NotSupportedException("Where-Object filter not supported by the stand-in: " + block);
            }
            object expected = m.Groups[3].Success ? m.Groups[3].Value.Replace("''", "'") : ScriptParser.Constant(m.Groups[4].Value);
            string op = m.Groups[2].Value.ToLowerInvariant();
            foreach (PSObject item in call.Input)
            {
                object actual = item.Properties[m.Groups[1].Value]?.Value;
                bool match = op == "like"
                    ? Regex.IsMatch(Text(actual), "^" + Regex.Escape(Text(expected)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)
                    : Equal(actual, expected) == (op == "eq");
                if (match)
                {
                    yield return item;
                }
            }
        }

        /// <summary>PowerShell's -eq: the right side taken as the left side's type; $null equals only $null.</summary>
        private static bool Equal(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null && right == null;
            }
            if (left is bool flag)
            {
                return flag == (right is bool other ? other : Text(right).Length > 0);
            }
            return string.Equals(Text(left), Text(right), StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<object> SelectObject(CommandCall call)
        {
            IEnumerable<PSObject> items = call.Input;
            if (call.Has("First"))
            {
                items = items.Take(Convert.ToInt32(call.Get("First"), CultureInfo.InvariantCulture));
            }
            List<string> names = call.Arguments.Select(a => a.ToString()).ToList();
            if (call.Get("Property") is object property)
            {
                names.AddRange(property is IEnumerable<object> list ? list.Select(p => p.ToString()) : new[] { property.ToString() });
            }
            foreach (PSObject item in items)
            {
                if (names.Count == 0)
                {
                    yield return item;
                    continue;
                }
                var selected = new PSObject();
                foreach (string name in names)
                {
                    selected.Properties.Add(new PSNoteProperty(item.Properties[name]?.Name ?? name, item.Properties[name]?.Value));
                }
                yield return selected;
            }
        }

        private static IEnumerable<object> SortObject(CommandCall call)
        {
            string property = call.GetString("Property", 0);
            Func<PSObject, object> key = item => item.Properties[property]?.Value;
            var comparer = Comparer<object>.Create((a, b) => a is IComparable c && b != null && a.GetType() == b.GetType() ? c.CompareTo(b) : string.CompareOrdinal(Text(a), Text(b)));
            return call.Has("Descending") ? call.Input.OrderByDescending(key, comparer) : call.Input.OrderBy(key, comparer);
        }
    }
}
