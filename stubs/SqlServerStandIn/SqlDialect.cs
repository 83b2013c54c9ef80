// Part of the SQL Server stand-in for the tests and the example (see StandInServer.cs), not of the library.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns the SQL Server statements that Office.DAL and db/Office.sql send into ones SQLite runs.
    /// Only what SQLite lacks is rewritten; everything else is left as it is.
    /// </summary>
    static class SqlDialect
    {
        // A string literal, with '' standing for a quote inside it.
        static readonly Regex Literal = new Regex("'(?:[^']|'')*'");

        /// <summary>
        /// Rewrites a statement list and splits it at the semicolons that stand outside literals.
        /// </summary>
        public static List<string> Statements(string sql)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            foreach (string part in Parts(sql))
            {
                if (part.StartsWith("'"))
                {
                    current.Append(part);
                    continue;
                }
                string[] pieces = part.Split(';');
                for (int i = 0; i < pieces.Length; i++)
                {
                    if (i > 0)
                    {
                        AddStatement(statements, current.ToString());
                        current.Clear();
                    }
                    current.Append(pieces[i]);
                }
            }
            AddStatement(statements, current.ToString());
            return statements;
        }

        static void AddStatement(List<string> statements, string statement)
        {
            if (statement.Trim().Length > 0)
            {
                statements.Add(Rewrite(statement).Trim());
            }
        }

        static string Rewrite(string statement)
        {
            List<string> parts = Parts(statement);
            var result = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
            {
                string part = parts[i];
                if (!part.StartsWith("'"))
                {
                    part = Regex.Replace(part, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", RegexOptions.IgnoreCase);
                    part = Regex.Replace(part, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", RegexOptions.IgnoreCase);
                    part = Regex.Replace(part, @"@@IDENTITY\b", "last_insert_rowid()", RegexOptions.IgnoreCase);
                    part = Regex.Replace(part, @"\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)(\s+PRIMARY\s+KEY)?",
                        "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                    // '+' beside a string literal joins strings, which SQLite writes as '||'.
                    if (i > 0)
                    {
                        part = Regex.Replace(part, @"^(\s*)\+", "$1||");
                    }
                    if (i < parts.Count - 1)
                    {
                        part = Regex.Replace(part, @"\+(\s*)$", "||$1");
                    }
                }
                result.Append(part);
            }
            return result.ToString();
        }

        // The text cut into string literals and the pieces between them, in order.
        static List<string> Parts(string sql)
        {
            var parts = new List<string>();
            int at = 0;
            foreach (Match literal in Literal.Matches(sql))
            {
                if (literal.Index > at)
                {
                    parts.Add(sql.Substring(at, literal.Index - at));
                }
                parts.Add(literal.Value);
                at = literal.Index + literal.Length;
            }
            if (at < sql.Length)
            {
                parts.Add(sql.Substring(at));
            }
            return parts;
        }
    }
}
