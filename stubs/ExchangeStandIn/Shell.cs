// Part of the Exchange stand-in (not Microsoft's code): reads the pipeline lines the product sends
// ("Cmdlet -Name value -Switch -Flag:$false 'positional' | Where-Object { $_.Prop -eq $true } | ...")
// and runs them against the cmdlets of the added snap-ins. Only this much of the language is read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;
using System.Text.RegularExpressions;

namespace ExchangeStandIn
{
    public class Shell
    {
        public const string ExchangeSnapIn = "Microsoft.Exchange.Management.PowerShell.E2010";
        private readonly bool exchange;

        public Shell(IEnumerable<string> snapIns)
        {
            exchange = snapIns.Any(HasSnapIn);
        }

        /// <summary>The Exchange management snap-ins are there once the stand-in Exchange is installed.</summary>
        public static bool HasSnapIn(string name)
        {
            return (name.Equals(ExchangeSnapIn, StringComparison.OrdinalIgnoreCase)
                    || name.Equals("Microsoft.Exchange.Management.PowerShell.SnapIn", StringComparison.OrdinalIgnoreCase))
                && Organization.InstalledRoot() != null;
        }

        public List<PSObject> Run(string pipelineText, List<PSObject> input)
        {
            List<PSObject> output = input;
            foreach (string segment in Split(pipelineText, '|'))
            {
                List<string> tokens = Tokenize(segment);
                if (tokens.Count == 0) continue;
                var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                var positional = new List<object>();
                for (int i = 1; i < tokens.Count; i++)
                {
                    string token = tokens[i];
                    if (token.Length > 1 && token[0] == '-' && char.IsLetter(token[1]))
                    {
                        int colon = token.IndexOf(':');
                        if (colon > 0) named[token.Substring(1, colon - 1)] = Value(token.Substring(colon + 1));
                        else if (i + 1 < tokens.Count && !(tokens[i + 1].Length > 1 && tokens[i + 1][0] == '-' && char.IsLetter(tokens[i + 1][1])))
                            named[token.Substring(1)] = Value(tokens[++i]);
                        else named[token.Substring(1)] = true;
                    }
                    else positional.Add(Value(token));
                }
                output = Run(tokens[0], named, positional, output);
            }
            return output;
        }

        public List<PSObject> Run(string cmdlet, Dictionary<string, object> named, List<object> positional, List<PSObject> input)
        {
            if (cmdlet.Equals("Where-Object", StringComparison.OrdinalIgnoreCase) || cmdlet.Equals("where", StringComparison.OrdinalIgnoreCase))
                return input.Where(o => Test(o, (string)positional[0])).ToList();
            Func<Cmdlet, List<PSObject>> body;
            if (!exchange || !ExchangeCmdlets.Table.TryGetValue(cmdlet, out body))
                throw new CommandNotFoundException("The term '" + cmdlet + "' is not recognized as the name of a cmdlet, function, script file, or operable program.");
            return body(new Cmdlet(named, positional, input));
        }

        /// <summary>Where-Object { $_.Prop -eq value }: PowerShell's comparison with the right side turned into the left side's type.</summary>
        private static bool Test(PSObject o, string block)
        {
            Match m = Regex.Match(block.Trim().Trim('{', '}'), @"^\s*\$_\.(\w+)\s+-(eq|ne|like)\s+(.+?)\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) throw new NotSupportedException("filter not read by the stand-in: " + block);
            object left = o.Properties[m.Groups[1].Value]?.Value;
            object right = Value(Tokenize(m.Groups[3].Value).FirstOrDefault());
            bool equal;
            if (m.Groups[2].Value.ToLowerInvariant() == "like")
                return left != null && Regex.IsMatch(left.ToString(), "^" + Regex.Escape(right?.ToString() ?? "").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
            if (left == null || right == null) equal = left == null && right == null;
            else if (left is bool) equal = (bool)left == (right is bool ? (bool)right : right.ToString().Length > 0);
            else equal = string.Equals(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
            return m.Groups[2].Value.ToLowerInvariant() == "eq" ? equal : !equal;
        }

        private static object Value(string token)
        {
            if (token == null) return null;
            if (token.StartsWith("\u0001")) return token.Substring(1);
            switch (token.ToLowerInvariant())
            {
                case "$true": return true;
                case "$false": return false;
            }
            return token.StartsWith("$") ? null : token;
        }

        private static IEnumerable<string> Split(string text, char separator)
        {
            var part = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == separator && depth == 0) { yield return part.ToString(); part.Clear(); continue; }
                part.Append(c);
            }
            yield return part.ToString();
        }

        /// <summary>Words, { blocks } and quoted strings ('' inside '...' is one quote); a quoted string is marked with \u0001.</summary>
        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                var token = new StringBuilder();
                if (c == '{')
                {
                    int depth = 0;
                    do
                    {
                        if (text[i] == '{') depth++;
                        if (text[i] == '}') depth--;
                        token.Append(text[i++]);
                    } while (depth > 0 && i < text.Length);
                }
                else if (IsQuote(c))
                {
                    token.Append('\u0001');
                    for (i++; i < text.Length; i++)
                    {
                        if (IsQuote(text[i]) && c != '"')
                        {
                            if (i + 1 < text.Length && IsQuote(text[i + 1])) { token.Append(text[i]); i++; continue; }
                            break;
                        }
                        if (c == '"' && text[i] == '"') break;
                        token.Append(text[i]);
                    }
                    i++;
                }
                else
                {
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '{')
                        token.Append(text[i++]);
                }
                tokens.Add(token.ToString());
            }
            return tokens;
        }

        private static bool IsQuote(char c)
        {
            return c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201A' || c == '\u201B';
        }
    }

    /// <summary>One cmdlet call: its parameters by name (any case), its positional values and its pipeline input.</summary>
    public class Cmdlet
    {
        private readonly Dictionary<string, object> named;

        public Cmdlet(Dictionary<string, object> named, List<object> positional, List<PSObject> input)
        {
            this.named = named;
            Positional = positional;
            Input = input;
        }

        public List<object> Positional { get; }
        public List<PSObject> Input { get; }

        public string this[string name]
        {
            get
            {
                object value;
                return named.TryGetValue(name, out value) ? value?.ToString() : null;
            }
        }

        /// <summary>-Identity, or the first positional value.</summary>
        public string Identity => this["Identity"] ?? Positional.FirstOrDefault()?.ToString();
    }
}
