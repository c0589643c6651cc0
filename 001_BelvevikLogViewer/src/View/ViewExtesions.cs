using Belvevik.LogViewer.View.Node;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using System.Reflection;

namespace Belvevik.LogViewer.View {
  /// <summary>
  /// Расширение для элементов отображения
  /// </summary>
  public static class ViewExtesions {
    /// <summary>
    /// Задает ширину первой колонки в PropertyGrid
    /// </summary>
    /// <param name="grid">PropertyGrid</param>
    /// <param name="width">Ширина колонки</param>
    public static void SetLabelColumnWidth(this PropertyGrid grid, int width) {
      // Reaches PropertyGrid's non-public gridView field and its MoveSplitterTo method through
      // reflection. A null grid or a member that is not found ends the call quietly, and the width
      // stays unchanged.
      var field = grid?.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic);
      if(!(field?.GetValue(grid) is Control gridView)) return;
      var moveSplitterTo = gridView.GetType().GetMethod("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic);
      if(moveSplitterTo == null) return;
      moveSplitterTo.Invoke(gridView, new object[] { width });
    }

    /// <summary>
    /// Получает узел журнала, связанный с TreeNode
    /// </summary>
    /// <param name="node">Объект</param>
    /// <returns>Узел журнала</returns>
    internal static NodeLog NodeLog(this TreeNode node) => (NodeLog)node.Tag;

    /// <summary>
    /// Adds treeview state indicator images to an imagelist from visual bitmap styles.
    ///
    /// Usage: Set the TreeView's StateImageList property to the returned ImageList.
    /// </summary>
    /// <returns>ImageList of state bitmaps</returns>
    internal static ImageList AddTreeStateImages(this ImageList stateImageList, params System.Windows.Forms.VisualStyles.CheckBoxState[] states) {
      foreach(System.Windows.Forms.VisualStyles.CheckBoxState state in states) {
        // Each bitmap has the list's ImageSize and is drawn one pixel down. Images are appended in
        // the order of states, so a state's index is its position in states plus the count of
        // images already in the list.
        Bitmap stateBitmap = new Bitmap(stateImageList.ImageSize.Width, stateImageList.ImageSize.Height);
        using(Graphics graphics = Graphics.FromImage(stateBitmap))
          CheckBoxRenderer.DrawCheckBox(graphics, new Point(0, 1), state);
        stateImageList.Images.Add(stateBitmap);
      }
      return stateImageList;
    }
  }
}
