/*
 * Binding holds a KeyBase source, a label and a tag, all set once at construction, and leaves
 * Describe to subclasses; UnsupportedBinding is one such subclass, whose Describe always throws
 * NotSupportedException.
 */
using System;

namespace TorbeRo.S3Client.Core
{
    public abstract class Binding
    {
        private KeyBase source;
        private string label;
        private string tag;

        public abstract string Describe { get; }

        /// <summary>
        /// Assigns through the private setters, so the three values cannot change afterwards; none
        /// are checked for null.
        /// </summary>
        protected Binding(KeyBase source, string label, string tag)
        {
            Source = source;
            Label = label;
            Tag = tag;
            
        }

        public KeyBase Source
        {
            get { return source; }
            private set { source = value; }
        }

        public string Label
        {
            get { return label; }
            private set { label = value; }
        }

        public string Tag
        {
            get { return tag; }
            private set { tag = value; }
        }
    }

    public class UnsupportedBinding : Binding
    {
        /// <summary>
        /// Internal, so only this assembly can create one; it adds no state of its own.
        /// </summary>
        internal UnsupportedBinding(KeyBase source, string label, string tag)
            : base(source, label, tag)
        {

        }


        public override string Describe
        {
            get { throw new NotSupportedException(); }
        }
    }

}
