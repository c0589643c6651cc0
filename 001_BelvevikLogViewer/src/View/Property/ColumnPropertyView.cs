/*
 * Wraps one ColumnData so ColumnsDialog can edit it in a property grid. Each property reads and
 * writes the wrapped column directly. Setters that change what the dialog's tree shows then look
 * up the column's node through the dialog and refresh its caption, its check box, or its source or
 * book list. The column at display index 0 ignores changes to its value type, sources and books.
 * Sources and Books map ColumnSourcesType onto the column's set: null means Any, and any set, even
 * an empty one, means Selected.
 */
using System.Collections.Generic;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;

namespace Belvevik.LogViewer.View.Property
{
    internal class ColumnPropertyView
    {
        /// <summary>
        /// The column every property reads and writes; edits land on it at once, with no staging
        /// copy.
        /// </summary>
        public readonly ColumnData Owner;

        /// <summary>
        /// Dialog used after an edit to find the column's tree node and refresh it.
        /// </summary>
        private readonly ColumnsDialog _parent;

        internal ColumnPropertyView(ColumnsDialog parent, ColumnData owner)
        {
            _parent = parent;
            Owner = owner;
        }

        [LocalizedDisplayName("LP_ValueType")]
        public LogEventValueType ValueType
        {
            get { return Owner.ValueType; }
            set
            {
                // The column at display index 0 keeps its value type; the assignment is dropped
                // without an error.
                if (Owner.DisplayIndex == 0) return;

                Owner.ValueType = value;

                // The node caption is copied from Owner.Text after the change, so the tree shows
                // whatever text the column now holds.
                var node = _parent.FindNodeByColumn(Owner);
                node.Text = Owner.Text;
            }
        }

        [LocalizedDisplayName("LP_Title")]
        public string Title 
        { 
            get { return Owner.Text; }
            set
            {
                Owner.Text = value;

                // Keeps the tree caption in step with the new title.
                var node = _parent.FindNodeByColumn(Owner);
                node.Text = Owner.Text;
            }
        }

        [LocalizedDisplayName("LP_Visible")]
        public bool Visible 
        { 
            get { return Owner.Visible; }
            set
            {
                Owner.Visible = value;

                // The node's check box mirrors the column's visibility.
                var node = _parent.FindNodeByColumn(Owner);
                node.Checked = value;
            }
        }

        [LocalizedDisplayName("LP_ForeColor")]
        public ColumnColorType ForeColor
        {
            get { return Owner.ForeColorType; }
            // Color choices are stored on the column only; no tree node is touched.
            set { Owner.ForeColorType = value; }
        }

        [LocalizedDisplayName("LP_BackColor")]
        public ColumnColorType BackColor 
        {
            get { return Owner.BackColorType; }
            set { Owner.BackColorType = value; }
        }

        [LocalizedDisplayName("LP_Sources")]
        public ColumnSourcesType Sources
        {
            get
            {
                // A non-null set reads as Selected even when it is empty; only null reads as Any.
                return Owner.Sources != null ? ColumnSourcesType.Selected : ColumnSourcesType.Any;
            }
            set
            {
                // Like ValueType, the display-index-0 column ignores this edit.
                if (Owner.DisplayIndex == 0) return;

                // Picking Selected always installs a new empty set, replacing any earlier set and
                // its members, so re-picking Selected clears the chosen PLCs; Any stores null.
                Owner.Sources = value == ColumnSourcesType.Selected 
                    ? new HashSet<LogPlc>() 
                    : null;

                // Asks the dialog to rebuild the node's source list to match the new set.
                _parent.UpdateSources(_parent.FindNodeByColumn(Owner));
            }
        }

        [LocalizedDisplayName("LP_Books")]
        public ColumnSourcesType Books
        {
            get
            {
                return Owner.Books != null ? ColumnSourcesType.Selected : ColumnSourcesType.Any;
            }
            set
            {
                if (Owner.DisplayIndex == 0) return;

                // Same rule as Sources: Selected installs a new empty set of books, dropping
                // earlier members, and Any stores null.
                Owner.Books = value == ColumnSourcesType.Selected 
                    ? new HashSet<LogBook>() 
                    : null;

                _parent.UpdateBooks(_parent.FindNodeByColumn(Owner));
            }
        }

        [LocalizedDisplayName("LP_Format")]
        public string Format
        {
            get { return Owner.Format; }
            // The format string is passed through unchanged.
            set { Owner.Format = value; }
        }
    }
}
