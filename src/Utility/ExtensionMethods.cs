/*
 * Adds an extension to a WPF TreeView that expands every node that has children, recursing through
 * the item containers.
 */
namespace MelvoDex.Utility
{
    /// <summary>
    /// 扩充方法
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// 展开tree树形菜单下的所有节点
        /// </summary>
        public static void ExpandAll(this System.Windows.Controls.TreeView treeView)
        {
            ExpandAllItems(treeView);
        }

        /// <summary>
        /// 展开控件下的所有TreeViewItem,由上面的方法被调用
        /// </summary>
        private static void ExpandAllItems(System.Windows.Controls.ItemsControl control)
        {
            if (control == null) return;
            foreach (object item in control.Items)
            {
                // ContainerFromItem returns null for items whose containers have not been
                // generated yet, so those items and their subtrees are skipped. Leaf items are not
                // expanded.
                System.Windows.Controls.TreeViewItem viewItem = control.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.TreeViewItem;
                if (viewItem != null && viewItem.HasItems)
                {
                    viewItem.IsExpanded = true;
                    ExpandAllItems(viewItem);
                }
            }
        }
    }
}
