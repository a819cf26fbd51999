/*
 * Searches the visual tree below referenceElement depth first, in child index order, for the first
 * descendant whose runtime type is exactly T. Each child is checked before its own subtree. A type
 * derived from T does not count as a match, because the code compares types with == rather than
 * with is.
 */
using System.Windows;
using System.Windows.Media;

namespace GrowLight_SW_Multi.Utils.Another
{
    public static class FrameElements
    {
        public static T GetFrameworkElementByType<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T))
                {
                    break;
                }
                else if (child != null)
                {
                    child = GetFrameworkElementByType<T>(child);
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                }
            }
            return child as T;
        }
    }

}
