/*
 * Walks the XAML visual tree: GetChildren lazily yields a node's direct children, and
 * GetDescendants recurses depth-first in pre-order, yielding each child before its subtree.
 */
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static IEnumerable<DependencyObject> GetChildren(this DependencyObject root)
        {
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; ++i)
                yield return VisualTreeHelper.GetChild(root, i);
        }

        public static IEnumerable<DependencyObject> GetDescendants(this DependencyObject root)
        {
            foreach (var item in root.GetChildren())
            {
                yield return item;

                // The root itself is never yielded, and the recursion goes as deep as the tree.
                foreach (var subitem in item.GetDescendants())
                    yield return subitem;
            }
        }
    }
}
