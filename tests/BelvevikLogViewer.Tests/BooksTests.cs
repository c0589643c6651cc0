/*
 * Drives the shared viewer's sources tree through its own key and add handlers, and after each
 * step checks both the tree and the model. Books are built under a root book that has a file mask,
 * then added, copied, pasted, moved with Ctrl+arrows, cut and pasted. Queries and their conditions
 * get the same moves and are then copied. Shape writes a node's book or condition children as
 * name(child,...) and asserts along the way that the tree's order equals the model's, so one
 * string compare covers both.
 */
using System.Linq;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View;
using Belvevik.LogViewer.View.Node;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    /// <summary>
    /// Runs in xUnit's "Viewer" collection, one test at a time with the other classes that use the
    /// same viewer.
    /// </summary>
    [Collection("Viewer")]
    public class BooksTests
    {
        private readonly ViewerFixture _viewer;

        public BooksTests(ViewerFixture viewer) => _viewer = viewer;

        /// <summary>
        /// The logs view's private tree, reached by its field name through the fixture.
        /// </summary>
        private TreeView Tree => ViewerFixture.Field<TreeView>(_viewer.Form.LogsView, "_tree");

        /// <summary>
        /// Searches every root node for the node that shows the given model object; First throws if
        /// no root holds it.
        /// </summary>
        private TreeNode NodeOf(object log) =>
            Tree.Nodes.Cast<TreeNode>().Select(node => ViewerFixture.Find(node, log)).First(node => node != null);

        /// <summary>
        /// Sends a key to the sources tree with the node selected, as the keyboard does.
        /// </summary>
        private void Key(object log, Keys keys)
        {
            // Selecting first makes the key act on the given node, as a keypress on that node
            // would.
            Tree.SelectedNode = NodeOf(log);
            ViewerFixture.Call(_viewer.Form.LogsView, "_treeViewKeyDown", Tree, new KeyEventArgs(keys));
        }

        /// <summary>
        /// Runs the view's add handler on a node: a book gets a sub-book, the query list a query, a
        /// query a condition.
        /// </summary>
        private void Add(object log) => ViewerFixture.Call(_viewer.Form.LogsView, "_addEntity", NodeOf(log));

        /// <summary>
        /// The books or conditions under a node as the tree shows them, checked against the model.
        /// </summary>
        private string Shape(TreeNode node)
        {
            // Only book and condition children count; any other child nodes are left out of the
            // shape.
            var children = node.Nodes.Cast<TreeNode>().Where(child => child.NodeLog() is NodeBook or NodeCondition).ToArray();
            // The model side is a book's sub-books or a container's conditions; any other log has
            // none, so its tree children must be empty too.
            var modelChildren = node.NodeLog().Log switch
            {
                LogBook book => book.Books.Cast<object>(),
                LogConditions conditions => conditions.Conditions,
                _ => Enumerable.Empty<object>(),
            };
            // Compared in order, so a move that changes the tree but not the model, or the model
            // but not the tree, fails here.
            Assert.Equal(modelChildren, children.Select(child => child.NodeLog().Log));
            // Conditions are named by their value, which this test sets to strings; everything
            // else by its node text.
            var name = node.NodeLog() is NodeCondition condition ? (string)condition.Condition.Value : node.NodeLog().Text;
            // For example, Shelf holding B with A inside, then A, gives "Shelf(B(A),A)".
            return children.Length == 0 ? name : $"{name}({string.Join(",", children.Select(Shape))})";
        }

        [Fact]
        public void BookWithAMaskTakesItsFilesAndMovesLandWhereTheTreeShowsThem()
        {
            var shelf = _viewer.Ui(() =>
            {
                Helper.LogModel.RootBook.AddBook();
                var book = Helper.LogModel.RootBook.Books.Last();
                book.Name = "Shelf";
                book.FileMask = "StdLogger";
                return book;
            });
            _viewer.AddPlcs(new (string, object)[]
            {
                ("StdLogger.log", "14.12.2026 16:00:00.000 [I] Cmp=Io, C=1, E=0 M=\"std\"\n"),
                ("Messages.log", "14.12.2026 16:00:01.000 [I] plain\n"),
            });
            // events[0] is taken as the StdLogger line at 16:00:00, and events[1] as the Messages
            // line one second later.
            var events = _viewer.Events(2);
            // Of these events' files, only the StdLogger one is among the shelf's files;
            // Messages.log is not.
            Assert.Equal(new[] { "StdLogger.log" }, _viewer.Ui(() => shelf.Files.Where(f => events.Any(e => e.File == f)).Select(f => f.FilePath.NameExt)));
            // The match shows from the file's side too: the matched file lists the shelf among its
            // books.
            Assert.Contains(shelf, events[0].File.Books);
            Assert.DoesNotContain(shelf, events[1].File.Books);

            // Books: add, copy, paste, Ctrl+arrow moves, cut and paste.
            var shape = _viewer.Ui(() =>
            {
                Add(shelf);
                Add(shelf);
                shelf.Books[0].Name = "A";
                shelf.Books[1].Name = "B";
                // Copying A and pasting on B puts a copy of A inside B: Shelf(A,B(A)).
                Key(shelf.Books[0], Keys.Control | Keys.C);
                Key(shelf.Books[1], Keys.Control | Keys.V);
                var steps = Shape(NodeOf(shelf));
                // Ctrl+Up moves B above A.
                Key(shelf.Books[1], Keys.Control | Keys.Up);
                steps += " " + Shape(NodeOf(shelf));
                // Ctrl+Right moves A, now Books[1], into its previous sibling B as B's last child.
                Key(shelf.Books[1], Keys.Control | Keys.Right);
                steps += " " + Shape(NodeOf(shelf));
                // Ctrl+Left moves the second A inside B back out, to just after B.
                Key(shelf.Books[0].Books[1], Keys.Control | Keys.Left);
                steps += " " + Shape(NodeOf(shelf));
                // Cutting the first A inside B and pasting on Shelf appends it to Shelf's books
                // and leaves B empty.
                Key(shelf.Books[0].Books[0], Keys.Control | Keys.X);
                Key(shelf, Keys.Control | Keys.V);
                return steps + " " + Shape(NodeOf(shelf));
            });
            Assert.Equal("Shelf(A,B(A)) Shelf(B(A),A) Shelf(B(A,A)) Shelf(B(A),A) Shelf(B,A,A)", shape);

            // Queries and conditions: Ctrl+arrow moves, then a copy of the query.
            shape = _viewer.Ui(() =>
            {
                var queries = Helper.LogModel.Queries;
                // After the add on the query list and the add on the new query, the query has at
                // least the two conditions used below.
                Add(queries);
                var query = queries.Queries.Last();
                Add(query);
                query.Conditions[0].Value = "one";
                query.Conditions[1].Value = "two";
                // Conditions move like books: Down puts one after two, Right nests one in two,
                // Left brings it back out.
                Key(query.Conditions[0], Keys.Control | Keys.Down);
                var steps = Shape(NodeOf(query));
                Key(query.Conditions[1], Keys.Control | Keys.Right);
                steps += " " + Shape(NodeOf(query));
                Key(query.Conditions[0].Conditions[0], Keys.Control | Keys.Left);
                steps += " " + Shape(NodeOf(query));
                Key(query, Keys.Control | Keys.C);
                Key(queries, Keys.Control | Keys.V);
                // The copy's own name is swapped for "copy", because only its conditions are
                // compared.
                return steps + " " + Shape(NodeOf(queries.Queries.Last())).Replace(queries.Queries.Last().Name, "copy");
            });
            // Query names carry a number, which is why the pattern uses \d+.
            Assert.Matches(@"^Query \d+\(two,one\) Query \d+\(two\(one\)\) Query \d+\(two,one\) copy\(two,one\)$", shape);
        }
    }
}
