// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
using System.Collections.Generic;

namespace Itenso.Rtf.Parser
{
    /// <summary>
    /// Builds the tree of groups, tags and text the parser reads.
    /// </summary>
    public class RtfParserListenerStructureBuilder
    {
        private readonly Stack<RtfGroup> openGroups = new Stack<RtfGroup>();

        /// <summary>
        /// The outermost group of the document; null until one was read.
        /// </summary>
        public IRtfGroup StructureRoot { get; private set; }

        internal int Level => this.openGroups.Count;

        internal void GroupBegin()
        {
            var group = new RtfGroup();
            if (this.openGroups.Count == 0)
            {
                if (this.StructureRoot == null)
                {
                    this.StructureRoot = group;
                }
            }
            else
            {
                this.openGroups.Peek().Contents.Add(group);
            }

            this.openGroups.Push(group);
        }

        internal void GroupEnd()
        {
            if (this.openGroups.Count == 0)
            {
                throw new RtfException("Unbalanced group end");
            }

            this.openGroups.Pop();
        }

        internal void TagFound(string name, string value)
        {
            this.Current().Contents.Add(new RtfTag(name, value));
        }

        internal void TextFound(string text)
        {
            var contents = this.Current().Contents;
            if (contents.Count > 0 && contents[contents.Count - 1] is RtfText last)
            {
                last.Text += text;
            }
            else
            {
                contents.Add(new RtfText(text));
            }
        }

        private RtfGroup Current()
        {
            if (this.openGroups.Count == 0)
            {
                throw new RtfException("Content outside of a group");
            }

            return this.openGroups.Peek();
        }
    }
}
