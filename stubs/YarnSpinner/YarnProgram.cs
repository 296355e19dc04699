// Stand-in for Yarn Spinner 1.x's YarnProgram: an asset holding plain .yarn text (or the path of a .yarn file
// under the Resources folder), parsed here into nodes of statements for the DialogueRunner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>In Yarn Spinner 1.x, YarnProgram is in the global namespace.</summary>
public class YarnProgram : ScriptableObject
{
    /// <summary>
    /// This stub keeps plain .yarn text and parses it at run time. The 1.x YarnProgram asset stores
    /// the program already compiled to bytes on import, with its lines kept in a separate string
    /// table.
    /// </summary>
    [TextArea] public string source = "";
    /// <summary>Used when source is empty: a .yarn file, relative to the Resources folder (or absolute).</summary>
    public string sourceFile = "";

    private Dictionary<string, Yarn.Unity.YarnNode> _nodes;
    private string _parsed;

    internal Dictionary<string, Yarn.Unity.YarnNode> Nodes
    {
        get
        {
            string text = GetSource();
            if (_nodes == null || _parsed != text) { _nodes = Yarn.Unity.YarnParser.Parse(text); _parsed = text; }
            return _nodes;
        }
    }

    private string GetSource()
    {
        if (!string.IsNullOrEmpty(source) || string.IsNullOrEmpty(sourceFile)) return source ?? "";
        string path = Path.IsPathRooted(sourceFile) ? sourceFile : Path.Combine(AppContext.BaseDirectory, "Resources", sourceFile);
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }
}

namespace Yarn.Unity
{
    internal class YarnNode
    {
        public string Title;
        public List<string> Tags = new List<string>();
        public List<Stmt> Body = new List<Stmt>();
    }

    internal abstract class Stmt { }
    internal class LineStmt : Stmt { public string Text; }
    internal class CommandStmt : Stmt { public string Text; }
    internal class LinkStmt : Stmt { public string Text; public string Node; }   // [[Text|Node]] option, or [[Node]] jump (Text null)
    internal class OptionsStmt : Stmt { public List<OptionItem> Options = new List<OptionItem>(); }
    internal class OptionItem { public string Text; public string Condition; public List<Stmt> Body; }
    internal class IfStmt : Stmt { public List<KeyValuePair<string, List<Stmt>>> Branches = new List<KeyValuePair<string, List<Stmt>>>(); } // null condition = else

    internal static class YarnParser
    {
        private struct Item { public int Indent; public string Text; }

        public static Dictionary<string, YarnNode> Parse(string source)
        {
            var nodes = new Dictionary<string, YarnNode>();
            var lines = source.Replace("\r\n", "\n").Split('\n');
            int i = 0;
            while (i < lines.Length)
            {
                var node = new YarnNode();
                // Headers up to "---".
                for (; i < lines.Length && lines[i].Trim() != "---"; i++)
                {
                    int colon = lines[i].IndexOf(':');
                    if (colon < 0) continue;
                    string key = lines[i].Substring(0, colon).Trim(), value = lines[i].Substring(colon + 1).Trim();
                    if (key == "title") node.Title = value;
                    else if (key == "tags") node.Tags.AddRange(value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                i++;
                var items = new List<Item>();
                for (; i < lines.Length && lines[i].Trim() != "==="; i++)
                {
                    string raw = lines[i].Replace("\t", "    ");
                    string text = raw.Trim();
                    if (text.Length == 0 || text.StartsWith("//")) continue;
                    items.Add(new Item { Indent = raw.Length - raw.TrimStart().Length, Text = text });
                }
                i++;
                if (string.IsNullOrEmpty(node.Title)) continue;
                int j = 0;
                while (j < items.Count)
                {
                    node.Body.AddRange(Block(items, ref j, 0));
                    // Here a stray <<else>>, <<elseif>> or <<endif>> at node level is skipped
                    // without complaint, whereas Yarn Spinner's own compiler fails on such a
                    // script with a parse error.
                    if (j < items.Count) j++; // a stray <<else>>/<<endif>>
                }
                nodes[node.Title] = node;
            }
            return nodes;
        }

        /// <summary>The inner text of a whole-line &lt;&lt;command&gt;&gt;, or null.</summary>
        internal static string CommandText(string t) =>
            t.StartsWith("<<") && t.EndsWith(">>") ? t.Substring(2, t.Length - 4).Trim() : null;

        private static string FirstWord(string t)
        {
            var c = CommandText(t);
            if (c == null) return null;
            int sp = c.IndexOfAny(new[] { ' ', '(' });
            return sp < 0 ? c : c.Substring(0, sp);
        }

        private static List<Stmt> Block(List<Item> items, ref int i, int minIndent)
        {
            var list = new List<Stmt>();
            while (i < items.Count)
            {
                var it = items[i];
                string word = FirstWord(it.Text);
                if (it.Indent < minIndent || word == "elseif" || word == "else" || word == "endif") break;
                if (it.Text.StartsWith("->"))
                {
                    var opts = new OptionsStmt();
                    while (i < items.Count && items[i].Indent == it.Indent && items[i].Text.StartsWith("->"))
                    {
                        string text = items[i].Text.Substring(2).Trim(), cond = null;
                        var m = Regex.Match(text, @"<<\s*if\s+(.*?)>>\s*$");
                        if (m.Success) { cond = m.Groups[1].Value.Trim(); text = text.Substring(0, m.Index).Trim(); }
                        i++;
                        // Hashtags after option text, and after plain lines below, are removed
                        // here. In Yarn Spinner 1.x they are kept as line metadata, and a #line:
                        // tag sets the line's string ID.
                        opts.Options.Add(new OptionItem { Text = StripTags(text), Condition = cond, Body = Block(items, ref i, it.Indent + 1) });
                    }
                    list.Add(opts);
                }
                else if (word == "if")
                {
                    var s = new IfStmt();
                    string cond = CommandText(it.Text).Substring(2).Trim();
                    i++;
                    while (true)
                    {
                        s.Branches.Add(new KeyValuePair<string, List<Stmt>>(cond, Block(items, ref i, minIndent)));
                        string next = i < items.Count ? FirstWord(items[i].Text) : null;
                        if (next == "elseif") { cond = CommandText(items[i].Text).Substring(6).Trim(); i++; }
                        else if (next == "else") { cond = null; i++; }
                        else { if (next == "endif") i++; break; }
                    }
                    list.Add(s);
                }
                else
                {
                    var link = Regex.Match(it.Text, @"^\[\[(?:(.*?)\|)?(.*?)\]\]$");
                    if (link.Success)
                        list.Add(new LinkStmt { Text = link.Groups[1].Success ? link.Groups[1].Value.Trim() : null, Node = link.Groups[2].Value.Trim() });
                    else if (CommandText(it.Text) != null)
                        list.Add(new CommandStmt { Text = CommandText(it.Text) });
                    else
                        list.Add(new LineStmt { Text = StripTags(it.Text) });
                    i++;
                }
            }
            return list;
        }

        /// <summary>Removes trailing hashtags (#line:..., other metadata) from a line.</summary>
        private static string StripTags(string text) => Regex.Replace(text, @"(\s+#[^\s#]+)+\s*$", "");
    }
}
