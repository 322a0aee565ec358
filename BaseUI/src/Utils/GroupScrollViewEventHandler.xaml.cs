/*
 * Arrow-key focus movement inside groups, where a group is a focusable Grid whose Tab navigation
 * is None. Each key handler maps an arrow key to a direction and looks for the neighbour there,
 * either with WPF's PredictFocus or with TaldeNoPredictFocus, a search by element centres over a
 * container's visual tree. When Left or Right finds nothing, focus steps down or up and then runs
 * as far as it can the opposite way, wrapping to the next or previous row of the same group.
 * TabGroup_GotFocus passes focus from a group to its first focusable child.
 */
namespace BaseUI.Utils
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// GroupScrollViewEventHandler.xaml 的互動邏輯
    /// </summary>
    public partial class GroupScrollViewEventHandler : ResourceDictionary
    {
        /// <summary>
        /// Check if the element is a group container
        /// </summary>
        /// <param name="element">The Grid Element</param>
        /// <returns>bool</returns>
        private bool CheckIsGroupContainer(Grid element)
        {
            // A Grid counts as a group only when it can take focus itself and Tab does not move
            // among its children; a Grid left at the default Focusable of false is never a group.
            if (element.Focusable && KeyboardNavigation.GetTabNavigation(element) == KeyboardNavigationMode.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the group container parent for the given child element
        /// </summary>
        /// <param name="child">The child element to find parent for</param>
        /// <returns>The Grid parent that acts as a group container, or null if not found</returns>
        private Grid FindGroupParent(DependencyObject child)
        {
            // Get the parent element from visual tree
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // if the parent is null, the search has failed.
            if (parentObject == null)
            {
                return null;
            }

            // The search starts at the parent, so an element is never its own group; the nearest
            // enclosing group wins and groups further up are not reached.
            if (parentObject is Grid parent && CheckIsGroupContainer(parent))
            {
                return parent;
            }

            // Continue searching up the visual tree
            return this.FindGroupParent(parentObject);
        }

        /// <summary>
        /// Check if Element A and Element B belong to the same Container
        /// </summary>
        /// <param name="elementA">target element</param>
        /// <param name="elementB">target element</param>
        /// <returns>bool</returns>
        private bool IsSameGroup(FrameworkElement elementA, FrameworkElement elementB)
        {
            // An element outside every group gets null, and two nulls are not a match, so the key
            // handlers only wrap between elements of one group.
            Grid eleA = this.FindGroupParent(elementA);
            Grid eleB = this.FindGroupParent(elementB);

            // Check if there both found group container and the element is a group or not
            if (eleA != null && eleB != null && eleA == eleB)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks down until it meets a focusable element and hooks that element's key handler; the
        /// children of a focusable element are not visited. The handler is removed before it is
        /// added so repeated calls never attach it twice. It is hooked to PreviewKeyDown.
        /// </summary>
        public void SetPreviewKeyDownOnFocusableElement(FrameworkElement container)
        {
            int nChildCount = VisualTreeHelper.GetChildrenCount(container);
            for (int index = 0; index < nChildCount; index++)
            {
                FrameworkElement child = (FrameworkElement)VisualTreeHelper.GetChild(container, index);
                if (child.Focusable)
                {
                    child.PreviewKeyDown -= this.Item_KeyDown;
                    child.PreviewKeyDown += this.Item_KeyDown;
                }
                else
                {
                    this.SetPreviewKeyDownOnFocusableElement(child);
                }
            }
        }

        /// <summary>
        /// Depth-first search for a descendant whose IsFocused is true, or null. IsFocused is
        /// logical focus, which each focus scope keeps, so several descendants can match. A focused
        /// direct child ends the scan at once, but a match from a child's subtree is only
        /// remembered while the loop goes on, and a later match replaces it.
        /// </summary>
        public FrameworkElement FindFocusChildElement(FrameworkElement container)
        {
            int nChildCount = VisualTreeHelper.GetChildrenCount(container);
            FrameworkElement fe = null;
            for (int index = 0; index < nChildCount; index++)
            {
                FrameworkElement child = (FrameworkElement)VisualTreeHelper.GetChild(container, index);

                if (child.IsFocused)
                {
                    fe = child;
                    break;
                }
                else
                {
                    FrameworkElement tmp = this.FindFocusChildElement(child);
                    if (tmp != null)
                    {
                        fe = tmp;
                    }
                }
            }

            return fe;
        }

        public void TabGroup_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles, so this also runs when an element inside the group takes focus;
            // the IsFocused test below filters that case out.
            FrameworkElement container = sender as FrameworkElement;

            // Runs only when the group Grid itself received focus (not a child), and passes focus
            // on to its first focusable child, so the group never stays focused as a stop of
            // its own.
            if (container.IsKeyboardFocusWithin && container.IsFocused)
            {
                this.FocusFirstChild(container);
            }
        }

        /// <summary>
        /// Pre-order depth-first: each child is offered focus first, and when it is not focusable
        /// or refuses, its own subtree is searched before the next sibling. Returns true as soon as
        /// one element accepts, and false when none does.
        /// </summary>
        private bool FocusFirstChild(DependencyObject parent)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if ((child is UIElement el && el.Focusable && el.Focus()) || this.FocusFirstChild(child))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows PredictFocus from focusitem step by step in the given direction without moving
        /// focus, and returns the last element reached for the caller to focus; with no neighbour
        /// at all it returns focusitem itself. E.g. after a wrap lands on some cell of the next
        /// row, walking Left returns that row's first cell.
        /// </summary>
        public FrameworkElement MoveFocusToLast(FrameworkElement focusitem, FocusNavigationDirection leftorright)
        {
            FrameworkElement tmp = (FrameworkElement)focusitem.PredictFocus(leftorright);

            if (tmp != null)
            {
                return this.MoveFocusToLast(tmp, leftorright);
            }
            else
            {
                return focusitem;
            }
        }

        /// <summary>
        /// The same walk, but with TaldeNoPredictFocus inside container; both distances start at
        /// the sentinel on every step, so each step finds the nearest neighbour of the element just
        /// reached.
        /// </summary>
        public FrameworkElement MoveFocusToLast(FrameworkElement container, FrameworkElement focusitem, FocusNavigationDirection leftorright)
        {
            // 0xffffffff exceeds any on-screen distance, so the first qualifying candidate is
            // accepted.
            long vdist = 0xffffffff;
            long hdist = 0xffffffff;

            FrameworkElement tmp = this.TaldeNoPredictFocus(container, focusitem, leftorright, ref vdist, ref hdist);
            if (tmp != null)
            {
                return this.MoveFocusToLast(container, tmp, leftorright);
            }
            else
            {
                return focusitem;
            }
        }

        /// <summary>
        /// Searches container's visual tree for the focusable element nearest to curfocus in
        /// direction and returns it, or null. vdist and hdist hold the best distances so far and
        /// are shared by reference with the nested searches, so the result is the nearest over the
        /// whole subtree rather than per level; callers must start both at the sentinel.
        /// </summary>
        public FrameworkElement TaldeNoPredictFocus(FrameworkElement container, FrameworkElement curfocus, FocusNavigationDirection direction, ref long vdist, ref long hdist)
        {
            // Both rectangles are in the coordinates of the container being scanned, and
            // curfocusrect is recomputed for each nested container. Distances compare doubled
            // centres, since Left + Right is twice the centre x: current x 0–100 and candidate x
            // 200–300 give 500 - 100 = 400, twice the 200-unit gap.
            Rect curfocusrect = curfocus.TransformToVisual(container).TransformBounds(new Rect(curfocus.RenderSize));

            int numChildren = VisualTreeHelper.GetChildrenCount(container);

            FrameworkElement focused = null;
            for (int i = 0; i < numChildren; ++i)
            {
                FrameworkElement item = (FrameworkElement)VisualTreeHelper.GetChild(container, i);

                // if item is a nested scroll viewer or list, search inside it instead
                bool isTarget = true;
                // Scroll viewers and lists are never candidates, even when focusable; like
                // non-focusable elements, they are searched inside through the recursion below.
                if (item is ScrollViewer || item is ListView || item is ListBox)
                {
                    isTarget = false;
                }

                // A focusable target ends the descent, so its children are never candidates.
                // curfocus itself is scanned too, but its distances are zero and fail the strict >
                // 0 tests.
                if (isTarget && item.Focusable)
                {
                    Rect rect = item.TransformToVisual(container).TransformBounds(new Rect(item.RenderSize));

                    if (direction == FocusNavigationDirection.Left)
                    {
                        // Left and Right accept only elements whose vertical extent overlaps the
                        // current one: both extents are put on the same 1-wide column and
                        // intersected. Disjoint extents leave the rectangle empty and touching
                        // ones give height 0, so, e.g., current y 10–40 and candidate y 40–70 are
                        // skipped.
                        Rect inter1 = new Rect(0, curfocusrect.Top, 1, curfocusrect.Height);
                        Rect inter2 = new Rect(0, rect.Top, 1, rect.Height);
                        inter1.Intersect(inter2);
                        if (inter1.Height > 0 && curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right) > 0
                            && curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right) < hdist)
                        {
                            // vdist is written here, but Left and Right never compare it; only
                            // hdist chooses among row neighbours.
                            vdist = (long)(curfocusrect.Top + curfocusrect.Bottom - (rect.Top + rect.Bottom));
                            hdist = (long)(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right));
                            focused = item;
                        }
                    }
                    else if (direction == FocusNavigationDirection.Right)
                    {
                        Rect inter1 = new Rect(0, curfocusrect.Top, 1, curfocusrect.Height);
                        Rect inter2 = new Rect(0, rect.Top, 1, rect.Height);
                        inter1.Intersect(inter2);
                        if (inter1.Height > 0 && (rect.Left + rect.Right - (curfocusrect.Left + curfocusrect.Right)) > 0
                            && (rect.Left + rect.Right - (curfocusrect.Left + curfocusrect.Right)) < hdist)
                        {
                            vdist = (long)(rect.Top + rect.Bottom - (curfocusrect.Top + curfocusrect.Bottom));
                            hdist = (long)(rect.Left + rect.Right - (curfocusrect.Left + curfocusrect.Right));
                            focused = item;
                        }
                    }
                    else if (direction == FocusNavigationDirection.Up)
                    {
                        // Up takes any element whose centre is strictly above, with no horizontal
                        // overlap needed. The outer <= admits ties with the best vertical
                        // distance, and the inner < takes a strictly nearer element outright. A
                        // tie goes to the else branch, where the horizontally closer element wins.
                        // E.g. with two candidates both 60 above and 40 and 10 across, the second
                        // replaces the first.
                        if (curfocusrect.Top + curfocusrect.Bottom - (rect.Top + rect.Bottom) > 0
                            && curfocusrect.Top + curfocusrect.Bottom - (rect.Top + rect.Bottom) <= vdist)
                        {
                            if (curfocusrect.Top + curfocusrect.Bottom - (rect.Top + rect.Bottom) > 0
                                && curfocusrect.Top + curfocusrect.Bottom - (rect.Top + rect.Bottom) < vdist)
                            {
                                vdist = (long)(curfocusrect.Top + curfocusrect.Bottom - (rect.Top + rect.Bottom));
                                hdist = (long)Math.Abs(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right));
                                focused = item;
                            }
                            else if (Math.Abs(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right)) < hdist)
                            {
                                hdist = (long)Math.Abs(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right));
                                focused = item;
                            }
                        }
                    }
                    else if (direction == FocusNavigationDirection.Down)
                    {
                        if (rect.Top + rect.Bottom - (curfocusrect.Top + curfocusrect.Bottom) > 0
                            && rect.Top + rect.Bottom - (curfocusrect.Top + curfocusrect.Bottom) <= vdist)
                        {
                            if (rect.Top + rect.Bottom - (curfocusrect.Top + curfocusrect.Bottom) > 0
                                && rect.Top + rect.Bottom - (curfocusrect.Top + curfocusrect.Bottom) < vdist)
                            {
                                vdist = (long)(rect.Top + rect.Bottom - (curfocusrect.Top + curfocusrect.Bottom));
                                hdist = (long)Math.Abs(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right));
                                focused = item;
                            }
                            else if (Math.Abs(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right)) < hdist)
                            {
                                hdist = (long)Math.Abs(curfocusrect.Left + curfocusrect.Right - (rect.Left + rect.Right));
                                focused = item;
                            }
                        }
                    }
                }
                else
                {
                    // A non-target is searched as the new container; since the distances are
                    // shared, a nested result was only chosen by improving on the best so far, so
                    // it replaces focused.
                    FrameworkElement nestedFocus = this.TaldeNoPredictFocus(item, curfocus, direction, ref vdist, ref hdist);
                    if (nestedFocus != null)
                    {
                        focused = nestedFocus;
                    }
                }
            }

            return focused;
        }

        //Group Box event function
        public void Container_KeyDownWithTaldeNoOrder(object sender, KeyEventArgs e)
        {
            // The sender is the container, so the element to move from is found by searching its
            // tree for the focused descendant; keys other than the four arrows return unhandled.
            FrameworkElement container = sender as FrameworkElement;

            FocusNavigationDirection? direction;
            direction = null;
            if (e.Key == Key.Down)
            {
                direction = FocusNavigationDirection.Down;
            }
            else if (e.Key == Key.Up)
            {
                direction = FocusNavigationDirection.Up;
            }
            else if (e.Key == Key.Left)
            {
                direction = FocusNavigationDirection.Left;
            }
            else if (e.Key == Key.Right)
            {
                direction = FocusNavigationDirection.Right;
            }
            else
            {
                return;
            }

            FrameworkElement focused = this.FindFocusChildElement(container);

            if (focused == null)
            {
                return;
            }

            FrameworkElement topParent = (FrameworkElement)FocusManager.GetFocusScope(focused);
            long vdist = 0xffffffff;
            long hdist = 0xffffffff;

            FrameworkElement next = this.TaldeNoPredictFocus(container, focused, direction.Value, ref vdist, ref hdist);

            if (next != null)
            {
                next.Focus();
                e.Handled = true;
            }
            else
            {
                // Edge wrap, for Left and Right only: Right with no neighbour looks for the
                // element below and walks Left from it to its row's start, while Left looks above
                // and walks Right to the row's end. Up and Down at an edge return unhandled.
                FocusNavigationDirection? direction2 = null;
                if (e.Key == Key.Left)
                {
                    direction2 = FocusNavigationDirection.Up;
                }
                else if (e.Key == Key.Right)
                {
                    direction2 = FocusNavigationDirection.Down;
                }
                else
                {
                    return;
                }

                vdist = 0xffffffff;
                hdist = 0xffffffff;

                next = this.TaldeNoPredictFocus(container, focused, direction2.Value, ref vdist, ref hdist);
                // The wrap must stay in the focused element's group, otherwise the key is left
                // unhandled. E.g. in a three-column group, Right on row 1's last cell finds row
                // 2's last cell below and walks left to row 2's first cell.
                if (next != null && this.IsSameGroup(next, focused) && direction.HasValue)
                {
                    if (e.Key == Key.Right)
                    {
                        this.MoveFocusToLast(container, next, FocusNavigationDirection.Left).Focus();
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Left)
                    {
                        this.MoveFocusToLast(container, next, FocusNavigationDirection.Right).Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as Container_KeyDownWithTaldeNoOrder, but neighbours come from WPF's
        /// PredictFocus instead of the centre-distance search, and the wrap walk uses the
        /// PredictFocus overload of MoveFocusToLast.
        /// </summary>
        public void Container_KeyDownWithDefaultOrder(object sender, KeyEventArgs e)
        {
            FrameworkElement container = sender as FrameworkElement;

            FocusNavigationDirection? direction;
            direction = null;
            if (e.Key == Key.Down)
            {
                direction = FocusNavigationDirection.Down;
            }
            else if (e.Key == Key.Up)
            {
                direction = FocusNavigationDirection.Up;
            }
            else if (e.Key == Key.Left)
            {
                direction = FocusNavigationDirection.Left;
            }
            else if (e.Key == Key.Right)
            {
                direction = FocusNavigationDirection.Right;
            }
            else
            {
                return;
            }

            FrameworkElement focused = this.FindFocusChildElement(container);

            if (focused == null)
            {
                return;
            }

            FrameworkElement topParent = (FrameworkElement)FocusManager.GetFocusScope(focused);

            FrameworkElement next = (FrameworkElement)focused.PredictFocus(direction.Value);

            if (next != null)
            {
                next.Focus();
                e.Handled = true;
            }
            else
            {
                FocusNavigationDirection? direction2 = null;
                if (e.Key == Key.Left)
                {
                    direction2 = FocusNavigationDirection.Up;
                }
                else if (e.Key == Key.Right)
                {
                    direction2 = FocusNavigationDirection.Down;
                }
                else
                {
                    return;
                }

                next = (FrameworkElement)focused.PredictFocus(direction2.Value);
                if (next != null && this.IsSameGroup(next, focused) && direction.HasValue)
                {
                    if (e.Key == Key.Right)
                    {
                        this.MoveFocusToLast(next, FocusNavigationDirection.Left).Focus();
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Left)
                    {
                        this.MoveFocusToLast(next, FocusNavigationDirection.Right).Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same wrap rules as the container handlers; the event is marked handled when focus moves.
        /// </summary>
        public void Item_KeyDown(object sender, KeyEventArgs e)
        {
            // The sender is the element the handler is attached to and is the starting point of
            // the move; unlike the container handlers, no search for a focused descendant is made.
            FrameworkElement item = sender as FrameworkElement;

            FocusNavigationDirection? direction;
            direction = null;
            if (e.Key == Key.Down)
            {
                direction = FocusNavigationDirection.Down;
            }
            else if (e.Key == Key.Up)
            {
                direction = FocusNavigationDirection.Up;
            }
            else if (e.Key == Key.Left)
            {
                direction = FocusNavigationDirection.Left;
            }
            else if (e.Key == Key.Right)
            {
                direction = FocusNavigationDirection.Right;
            }
            else
            {
                return;
            }

            FrameworkElement next = (FrameworkElement)item.PredictFocus(direction.Value);

            // Since this runs on PreviewKeyDown, marking it handled also marks the paired bubbling
            // KeyDown, so KeyDown handlers skip it unless registered for handled events.
            if (next != null)
            {
                next.Focus();
                e.Handled = true;
            }
            else
            {
                FocusNavigationDirection? direction2 = null;
                if (e.Key == Key.Left)
                {
                    direction2 = FocusNavigationDirection.Up;
                }
                else if (e.Key == Key.Right)
                {
                    direction2 = FocusNavigationDirection.Down;
                }
                else
                {
                    return;
                }

                next = (FrameworkElement)item.PredictFocus(direction2.Value);
                if (next != null && this.IsSameGroup(next, item) && direction.HasValue)
                {
                    if (e.Key == Key.Right)
                    {
                        this.MoveFocusToLast(next, FocusNavigationDirection.Left).Focus();
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Left)
                    {
                        this.MoveFocusToLast(next, FocusNavigationDirection.Right).Focus();
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
