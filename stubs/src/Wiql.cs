// Part of the Team Foundation stand-in (see TeamFoundationServer.cs): the subset of WIQL that
// the project's queries use, parsed from the text and run on the state's work items.
// SELECT fields FROM WorkItems [WHERE cond] [ORDER BY field [ASC|DESC], ...], where cond joins
// "field op value" with AND, OR and parentheses; op is =, <> or UNDER; a value is a 'string',
// a number or an @macro taken from the context; a field is [Name], [Ref.Name] or bare.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    /// <summary>
    /// Parses the query once when it is constructed, tokenizing the text and then reading the
    /// SELECT, FROM, WHERE and ORDER BY parts in that order. The WHERE condition becomes a nested
    /// predicate over a work item, which Matches applies, and Sort orders by the ORDER BY fields or
    /// else by id. The fields after SELECT are parsed and then dropped, so they do not shape the
    /// results the way the SELECT list does in real WIQL.
    /// </summary>
    internal class WiqlQuery
    {
        private readonly List<string> m_Tokens = new List<string>();
        private int m_Pos;
        private readonly Hashtable m_Context;
        private readonly Func<WorkItem, bool> m_Where = wi => true;
        private readonly List<KeyValuePair<string, bool>> m_Order = new List<KeyValuePair<string, bool>>();

        public WiqlQuery(string wiql, Hashtable context)
        {
            m_Context = context ?? new Hashtable();
            Tokenize(wiql);
            Expect("SELECT");
            Field();
            while (Accept(","))
                Field();
            Expect("FROM");
            // Real WIQL also takes FROM WorkItemLinks for link queries, which this stub rejects.
            if (!string.Equals(Next(), "WorkItems", StringComparison.OrdinalIgnoreCase))
                throw Error("FROM WorkItems expected");
            if (Accept("WHERE"))
                m_Where = Or();
            if (Accept("ORDER"))
            {
                Expect("BY");
                do
                {
                    string f = Field();
                    bool desc = Accept("DESC");
                    if (!desc) Accept("ASC");
                    m_Order.Add(new KeyValuePair<string, bool>(f, desc));
                } while (Accept(","));
            }
            if (m_Pos < m_Tokens.Count)
                throw Error("unexpected '" + m_Tokens[m_Pos] + "'");
        }

        public bool Matches(WorkItem wi) { return m_Where(wi); }

        public void Sort(List<WorkItem> items)
        {
            if (m_Order.Count == 0)
            {
                items.Sort((a, b) => a.Id.CompareTo(b.Id));
                return;
            }
            items.Sort((a, b) =>
            {
                foreach (KeyValuePair<string, bool> o in m_Order)
                {
                    int c = Compare(Value(a, o.Key), Value(b, o.Key));
                    if (c != 0) return o.Value ? -c : c;
                }
                return 0;
            });
        }

        private void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '[')
                {
                    i = s.IndexOf(']', i);
                    if (i < 0) throw Error("missing ]");
                    m_Tokens.Add(s.Substring(start, ++i - start));
                }
                else if (c == '\'')
                {
                    StringBuilder sb = new StringBuilder("'");
                    for (i++; ; i++)
                    {
                        if (i >= s.Length) throw Error("missing '");
                        if (s[i] == '\'')
                        {
                            if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i++; continue; }
                            break;
                        }
                        sb.Append(s[i]);
                    }
                    i++;
                    m_Tokens.Add(sb.ToString());
                }
                else if (c == '<' && i + 1 < s.Length && s[i + 1] == '>') { m_Tokens.Add("<>"); i += 2; }
                else if (c == '=' || c == '(' || c == ')' || c == ',') { m_Tokens.Add(c.ToString()); i++; }
                else if (char.IsLetterOrDigit(c) || c == '@' || c == '-' || c == '_')
                {
                    for (i++; i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || s[i] == '_'); i++) { }
                    m_Tokens.Add(s.Substring(start, i - start));
                }
                else
                    throw Error("unexpected '" + c + "'");
            }
        }

        private Exception Error(string what) { return new InvalidOperationException("TF51005: The query is not valid: " + what + "."); }

        private string Next()
        {
            if (m_Pos >= m_Tokens.Count) throw Error("unexpected end");
            return m_Tokens[m_Pos++];
        }

        private bool Accept(string word)
        {
            if (m_Pos < m_Tokens.Count && string.Equals(m_Tokens[m_Pos], word, StringComparison.OrdinalIgnoreCase))
            {
                m_Pos++;
                return true;
            }
            return false;
        }

        private void Expect(string word)
        {
            if (!Accept(word)) throw Error(word + " expected");
        }

        private string Field()
        {
            string t = Next();
            if (t.StartsWith("[")) return t.Substring(1, t.Length - 2);
            if (!char.IsLetter(t[0])) throw Error("field expected at '" + t + "'");
            return t;
        }

        private Func<WorkItem, bool> Or()
        {
            Func<WorkItem, bool> left = And();
            while (Accept("OR"))
            {
                Func<WorkItem, bool> l = left, r = And();
                left = wi => l(wi) || r(wi);
            }
            return left;
        }

        private Func<WorkItem, bool> And()
        {
            Func<WorkItem, bool> left = Atom();
            while (Accept("AND"))
            {
                Func<WorkItem, bool> l = left, r = Atom();
                left = wi => l(wi) && r(wi);
            }
            return left;
        }

        private Func<WorkItem, bool> Atom()
        {
            if (Accept("("))
            {
                Func<WorkItem, bool> inner = Or();
                Expect(")");
                return inner;
            }
            string field = Field();
            string op = Next().ToUpperInvariant();
            string value = Literal();
            // Only =, <> and UNDER are accepted; real WIQL also has operators such as <, >,
            // CONTAINS and IN, which are rejected here.
            switch (op)
            {
                case "=": return wi => Compare(Value(wi, field), value) == 0;
                case "<>": return wi => Compare(Value(wi, field), value) != 0;
                case "UNDER": return wi =>
                {
                    string v = Value(wi, field);
                    return string.Equals(v, value, StringComparison.OrdinalIgnoreCase) || v.StartsWith(value + "\\", StringComparison.OrdinalIgnoreCase);
                };
                default: throw Error("operator '" + op + "' not supported");
            }
        }

        private string Literal()
        {
            string t = Next();
            if (t.StartsWith("'")) return t.Substring(1);
            // Real WIQL supplies @Me and @Today itself; this stub takes every macro from the
            // context only, so an uncovered one throws.
            if (t.StartsWith("@"))
            {
                string name = t.Substring(1);
                foreach (DictionaryEntry e in m_Context)
                    if (string.Equals((string)e.Key, name, StringComparison.OrdinalIgnoreCase))
                        return Convert.ToString(e.Value, CultureInfo.InvariantCulture);
                throw Error("no value for the macro " + t);
            }
            double d;
            if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return t;
            throw Error("value expected at '" + t + "'");
        }

        /// <summary>A field's value as text; "" for a field the item's type doesn't have.</summary>
        private static string Value(WorkItem wi, string field)
        {
            Field f = wi.Fields.Find(field);
            return f == null ? "" : (FieldDefinition.Format(f.Value) ?? "");
        }

        /// <summary>Numbers compare as numbers, anything else as text without case.</summary>
        private static int Compare(string a, string b)
        {
            double da, db;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out da) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out db))
                return da.CompareTo(db);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
