using System.Windows;
using System.Windows.Media;

namespace ALRADOR.UI.Controls
{
    public static class Helpers
    {
        /// <summary>
        /// Recursively search for the first child of type T
        /// starting at node <paramref name="prop"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static T GetFirstChildOfType<T>(DependencyObject prop) where T : DependencyObject
        {
            // Depth-first: each child is checked, then its whole subtree, before the next sibling,
            // so the first match in that order wins.
            for (var i = 0; i <= (VisualTreeHelper.GetChildrenCount(prop) - 1); i++)
            {
                var child = VisualTreeHelper.GetChild(prop, i);

                if (child == null)
                {
                    continue;
                }
                else
                {
                    var correctlyTyped = child as T;
                    if (correctlyTyped != null)
                    {
                        return correctlyTyped;
                    }
                    correctlyTyped = GetFirstChildOfType<T>(child);
                    if (correctlyTyped != null)
                    {
                        return correctlyTyped;
                    }
                }
            }

            // Null when no descendant is of type T, including a node with no children.
            return null;
        }

        /// <summary>
        /// Recursively search upwards in the visual tree, until we find the first parent
        /// of the specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="control"></param>
        /// <returns></returns>
        public static T GetParentOfType<T>(DependencyObject control) where T : DependencyObject
        {
            // Starts from the node's parent, so the node itself is never returned even if it is of
            // type T.
            var parent = control;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            while (parent != null && !(parent is T));
            // Null when the root is reached without a match.
            return parent as T;
        }
    }
}
