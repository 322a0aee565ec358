/*
 * Keeps keyboard focus inside a group of controls and moves it between them by position on screen
 * rather than by tab order. The group gives focus to the first child whose top edge is highest
 * whenever it gains focus itself with no child already focused. It also intercepts the arrow keys
 * before its children see them. On each arrow press it walks the visual tree breadth-first and
 * picks the nearest focusable, enabled, visible element in that direction, comparing bounds in the
 * group's own coordinates. Left or Right at the end of a row wraps to the adjacent row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using CydaVia;

namespace BaseUI.Control
{
    public class BriveriaGroupControl : UserControl
    {
        /// <summary>
        /// When true, Up and Down skip elements that share rows with the focused one and measure
        /// the gap between facing edges. When false they measure the distance between vertical
        /// centers. Defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsStrictVerticalProperty = DependencyProperty.Register("IsStrictVertical", typeof(bool), typeof(BriveriaGroupControl), new PropertyMetadata(true));
        public bool IsStrictVertical
        {
            get { return (bool)GetValue(IsStrictVerticalProperty); }
            set { SetValue(IsStrictVerticalProperty, value); }
        }

        public BriveriaGroupControl()
        {
            this.DefaultStyleKey = typeof(BriveriaGroupControl);
            // The group must be focusable so that OnPreviewGotKeyboardFocus can see focus aimed at
            // the group itself and pass it on to a child.
            this.Focusable = true;
            // PreviewKeyDown tunnels from the root down, so this handler runs before the focused
            // child gets the key. With nested groups the outermost one acts first, and once it
            // marks the key handled the inner groups' handlers are not called.
            this.PreviewKeyDown += Container_KeyDownWithTaldeNoOrder;
            this.IsKeyboardFocusWithinChanged += BriveriaGroupControl_IsKeyboardFocusWithinChanged;
        }
        /// <summary>
        /// Returns the nearest group control above the element. The search starts at the parent, so
        /// an element that is itself a group never returns itself. It returns null when the visual
        /// root is reached without meeting a group.
        /// </summary>
        BriveriaGroupControl FindGroupParent(DependencyObject child)
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
           
            if (parentObject == null) return null;

            BriveriaGroupControl parent = parentObject as BriveriaGroupControl;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindGroupParent(parentObject);
            }
        }
        private bool IsSameGroup(UIElement elementA, UIElement elementB)
        {

            BriveriaGroupControl parent1 = FindGroupParent(elementA);
            BriveriaGroupControl parent2 = FindGroupParent(elementB);
            // Compares only the nearest group of each element. An element inside a nested group
            // therefore does not match one that sits directly in the outer group, and either one
            // lacking a group gives false.
            if (parent1 != null && parent2 != null && parent1 == parent2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //check the focus when it not only select treeviewitem or listviewitem or comboboxitem whole area
        //exist checkbox or button etc 
        private bool IsCheckedElement(DependencyObject child)
        {
            // Walks upward from the element itself and returns false at the first non-focusable
            // ScrollViewer, ListView or ListBox. It returns true on reaching a group control or
            // the visual root.
            if (child is ScrollViewer || child is ListView || child is ListBox)
            {
                // All three tested types derive from Control, so this cast cannot yield null here.
                if ((!(child as System.Windows.Controls.Control).Focusable))
                {
                    return false;
                }
            }
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) { return true; }
            if (parentObject is BriveriaGroupControl) return true;
            return IsCheckedElement(parentObject);
        }
        /// <summary>
        /// Depth-first search for a descendant whose IsFocused is true, with the container itself
        /// not tested. It returns null when nothing below is focused.
        /// </summary>
        private UIElement FindFocusChildElement(Visual container)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(container);
            UIElement chk = null;
            for (int loop = 0; loop < childrenCount; loop++)
            {
                Visual childVisual = VisualTreeHelper.GetChild(container, loop) as Visual;

                if (childVisual != null)
                {
                    if (childVisual is UIElement)
                    {
                        UIElement vchild = childVisual as UIElement;

                        if (vchild.IsFocused)
                        {
                            chk = vchild;
                            // A focused direct child ends the loop without descending into it.
                            break;
                        }
                    }
                    UIElement rv = FindFocusChildElement(childVisual);
                    // The loop keeps going after a hit deeper down, so if more than one descendant
                    // reports IsFocused, a match in a later sibling's subtree replaces an earlier
                    // one.
                    if (rv != null) chk = rv;
                }
            }
            return chk;
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Reacts only when the group itself is the focus target, not when focus moves to one
            // of its descendants.
            if (e.OriginalSource == this)
            {
                //When there is no focus element in the group, move focus to a child focusable element
                if (FindFocusChildElement(this) == null)
                {
                    //find the first focus element from the first child visual
                    long hdist = UInt32.MaxValue;
                    long vdist = UInt32.MaxValue;
                    Queue<Visual> containers = new Queue<Visual>();
                    containers.Enqueue(this);
                    // With no current element the reference box is (-1,-1,0,0), so in strict mode
                    // a child's distance is its Top + 1. A child at Top 0 scores 1 and beats one
                    // at Top 20, which scores 21. Ties go to the child whose Left + Right is
                    // smallest.
                    UIElement firstchild = TaldeNoPredictFocus(containers, null, FocusNavigationDirection.Down, ref vdist, ref hdist);
                    if (firstchild != null)
                    {
                        if (firstchild != e.OldFocus)
                        {
                            // Skips the call when the chosen child is the element focus is
                            // leaving.
                            firstchild.Focus();
                        }
                        // Handling the preview event cancels focus landing on the group itself. If
                        // no child qualifies the event stays unhandled and the group keeps focus.
                        e.Handled = true;
                    }
                }
                else
                {
                    // A child already holds logical focus, so keyboard focus is sent to the
                    // element before the group in traversal order.
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Previous);
                    this.MoveFocus(tRequest);
                    e.Handled = true;
                }
            }
        }

        private void BriveriaGroupControl_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #region MyTreeViewItem focus



        /// <summary>
        /// Given a starting element, returns the element farthest from it in the given direction
        /// (Left or Right) among those overlapping its rows. It returns the starting element
        /// unchanged when none qualifies.
        /// </summary>
        private UIElement MoveFocusToLast(Queue<Visual> containers, UIElement focusitem, FocusNavigationDirection leftorright)
        {
            //find TreeViewItem in the BriveriaGroupControl
            //no focusable used here, because TreeViewItem header in briveria selected color block
            long farthestDistance = 0;
            // With no starting element this box spans rows -1 to -1, so it overlaps no row band.
            Rect curfocus = new Rect(-1, -1, 0, 0);

            if (focusitem != null)
                curfocus = focusitem.TransformToVisual(this).TransformBounds(new Rect(focusitem.RenderSize));
            UIElement result = focusitem;
            while (containers.Count > 0)
            {
                Visual container = containers.Dequeue();
                int childrenCount = VisualTreeHelper.GetChildrenCount(container);
                for (int loop = 0; loop < childrenCount; loop++)
                {
                    Visual childVisual = VisualTreeHelper.GetChild(container, loop) as Visual;
                    // Visuals that are not UIElements cannot take focus but are still searched
                    // through.
                    if (!(childVisual is UIElement))
                    {
                        containers.Enqueue(childVisual);
                    }
                    UIElement child = childVisual as UIElement;

                    if (child != null)
                    {
                        bool IsLastItem = true;
                        if (child is ScrollViewer || child is ListView || child is ListBox)
                        {
                            // A focusable list or scroll control counts as a candidate only when
                            // no non-focusable list or scroll control lies between it and the
                            // group.
                            IsLastItem = this.IsCheckedElement(child);
                        }

                        // A candidate is not searched further, so focusable children inside a
                        // focusable control are never reached. An element that fails this test is
                        // queued so its children are searched instead.
                        if (IsLastItem && child.Focusable && child.IsEnabled && child.IsVisible)
                        {
                            // Bounds are converted to the group's coordinates so that elements
                            // from different parents can be compared.
                            Rect targetFocus = child.TransformToVisual(this).TransformBounds(new Rect(child.RenderSize));
                            if (leftorright == FocusNavigationDirection.Left)
                            {
                                // The 1-pixel-wide strips copy only the vertical extents, so the
                                // intersection has positive height exactly when the two elements
                                // share some rows. Edges that merely touch give height 0 and do
                                // not count.
                                Rect orgrc_vert_intersect = new Rect(0, curfocus.Top, 1, curfocus.Height);
                                Rect tgtrc_vert_intersect = new Rect(0, targetFocus.Top, 1, targetFocus.Height);
                                orgrc_vert_intersect.Intersect(tgtrc_vert_intersect);
                                if (orgrc_vert_intersect.Height > 0)
                                {
                                    // Left + Right is twice the horizontal center. For a start at
                                    // 100–200 (sum 300) and a candidate at 0–50 (sum 50), the
                                    // distance is 250, so the candidate lies to the left.
                                    if (curfocus.Left + curfocus.Right - (targetFocus.Left + targetFocus.Right) > 0)
                                    {
                                        if (curfocus.Left + curfocus.Right - (targetFocus.Left + targetFocus.Right) > farthestDistance)
                                        {
                                            // farthestDistance starts at 0 and only grows, so the
                                            // candidate farthest from the element in the chosen
                                            // direction wins.
                                            farthestDistance = (long)(curfocus.Left + curfocus.Right - (targetFocus.Left + targetFocus.Right));
                                            result = child;
                                        }
                                    }
                                }
                            }
                            else if (leftorright == FocusNavigationDirection.Right)
                            {
                                Rect orgrc_vert_intersect = new Rect(0, curfocus.Top, 1, curfocus.Height);
                                Rect tgtrc_vert_intersect = new Rect(0, targetFocus.Top, 1, targetFocus.Height);
                                orgrc_vert_intersect.Intersect(tgtrc_vert_intersect);
                                if (orgrc_vert_intersect.Height > 0)
                                {
                                    // Mirror of the Left case: the candidate's doubled center must
                                    // lie to the right of the start's.
                                    if (targetFocus.Left + targetFocus.Right - (curfocus.Left + curfocus.Right) > 0)
                                    {
                                        if (targetFocus.Left + targetFocus.Right - (curfocus.Left + curfocus.Right) > farthestDistance)
                                        {
                                            farthestDistance = (long)(targetFocus.Left + targetFocus.Right - (curfocus.Left + curfocus.Right));
                                            result = child;
                                        }
                                    }
                                }
                            }
                        }
                        else containers.Enqueue(child);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Breadth-first search from the queued containers for the element nearest to curfocus in
        /// the direction. The search uses the same candidate rules as MoveFocusToLast. vdist and
        /// hdist carry the best distances in and out; the caller seeds them with a large value so
        /// that any real distance wins.
        /// </summary>
        private UIElement TaldeNoPredictFocus(Queue<Visual> containers, UIElement curfocus, FocusNavigationDirection direction, ref long vdist, ref long hdist)
        {
            // Null curfocus is used to find a group's first child; the -1 box places every element
            // at or below the top edge after it.
            Rect rc_cur = new Rect(-1, -1, 0, 0);
            if (curfocus != null)
                rc_cur = curfocus.TransformToVisual(this).TransformBounds(new Rect(curfocus.RenderSize));
            UIElement result = null;
            while (containers.Count > 0)
            {
                Visual container = containers.Dequeue();
                int childrenCount = VisualTreeHelper.GetChildrenCount(container);
                for (int loop = 0; loop < childrenCount; loop++)
                {
                    Visual childVisual = VisualTreeHelper.GetChild(container, loop) as Visual;
                    if (!(childVisual is UIElement))
                    {
                        containers.Enqueue(childVisual);
                    }
                    UIElement child = childVisual as UIElement;
                    if (child != null)
                    {
                        bool IsLastItem = true;
                        if (child is ScrollViewer || child is ListView || child is ListBox)
                        {
                            IsLastItem = this.IsCheckedElement(child);
                        }

                        if (IsLastItem && child.Focusable && child.IsEnabled && child.IsVisible)
                        {
                            Rect targetFocus = child.TransformToVisual(this).TransformBounds(new Rect(child.RenderSize));
                            if (direction == FocusNavigationDirection.Left)
                            {
                                Rect orgrc_vert_intersect = new Rect(0, rc_cur.Top, 1, rc_cur.Height);
                                Rect tgtrc_vert_intersect = new Rect(0, targetFocus.Top, 1, targetFocus.Height);
                                orgrc_vert_intersect.Intersect(tgtrc_vert_intersect);
                                if (orgrc_vert_intersect.Height > 0)
                                {
                                    if (rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right) > 0)
                                    {
                                        // The nearest doubled-center distance wins. vdist also
                                        // records the candidate's signed vertical offset, which
                                        // Left and Right never use for choosing.
                                        if (rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right) < hdist)
                                        {
                                            vdist = (long)(rc_cur.Top + rc_cur.Bottom - (targetFocus.Top + targetFocus.Bottom));
                                            hdist = (long)(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right));
                                            result = child;
                                        }
                                    }
                                }
                            }
                            else if (direction == FocusNavigationDirection.Right)
                            {
                                Rect orgrc_vert_intersect = new Rect(0, rc_cur.Top, 1, rc_cur.Height);
                                Rect tgtrc_vert_intersect = new Rect(0, targetFocus.Top, 1, targetFocus.Height);
                                orgrc_vert_intersect.Intersect(tgtrc_vert_intersect);
                                if (orgrc_vert_intersect.Height > 0)
                                {
                                    if (targetFocus.Left + targetFocus.Right - (rc_cur.Left + rc_cur.Right) > 0)
                                    {
                                        if (targetFocus.Left + targetFocus.Right - (rc_cur.Left + rc_cur.Right) < hdist)
                                        {
                                            vdist = (long)(targetFocus.Top + targetFocus.Bottom - (rc_cur.Top + rc_cur.Bottom));
                                            hdist = (long)(targetFocus.Left + targetFocus.Right - (rc_cur.Left + rc_cur.Right));
                                            result = child;
                                        }
                                    }
                                }
                            }
                            else if (direction == FocusNavigationDirection.Up)
                            {
                                // The default distance is twice the difference of vertical
                                // centers, positive when the candidate lies above.
                                double dvdist = rc_cur.Top + rc_cur.Bottom - (targetFocus.Top + targetFocus.Bottom);
                                if (IsStrictVertical == true)
                                {
                                    Rect orgrc_vert_intersect = new Rect(0, rc_cur.Top, 1, rc_cur.Height);
                                    Rect tgtrc_vert_intersect = new Rect(0, targetFocus.Top, 1, targetFocus.Height);
                                    orgrc_vert_intersect.Intersect(tgtrc_vert_intersect);
                                    if (orgrc_vert_intersect.Height > 0.0)
                                    {
                                        // A candidate sharing rows scores 0 and is then rejected
                                        // by the > 0 test below, so strict mode never moves
                                        // vertically to an element on the same row.
                                        dvdist = 0.0;
                                    }
                                    else
                                    {
                                        // The gap between the current top edge and the candidate's
                                        // bottom edge; candidates below give a negative gap and
                                        // are rejected.
                                        dvdist = rc_cur.Top - targetFocus.Bottom;
                                        if (dvdist == 0 && rc_cur.Bottom > targetFocus.Bottom)
                                        //if the current focus bottom is greater than the target focus bottom, set distance is 1
                                        {
                                            // Edges that touch give a gap of 0. For current rows
                                            // 30–50 and a candidate at rows 10–30, the gap is 0
                                            // and 50 > 30, so the distance becomes 1 and the
                                            // adjacent element stays reachable.
                                            dvdist = 1;
                                        }
                                    }
                                }
                                // A strictly smaller vertical distance replaces the best and
                                // resets hdist to this candidate's distance between doubled
                                // centers. An equal one wins only if it is horizontally closer, so
                                // within a row the element nearest in column is taken.
                                if (dvdist > 0 && dvdist <= vdist)
                                {
                                    if (dvdist > 0 && dvdist < vdist)
                                    {
                                        vdist = (long)dvdist;
                                        hdist = (long)Math.Abs(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right));
                                        result = child;
                                    }
                                    else
                                    {
                                        if (Math.Abs(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right)) < hdist)
                                        {
                                            hdist = (long)Math.Abs(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right));
                                            result = child;
                                        }
                                    }
                                }
                            }
                            else if (direction == FocusNavigationDirection.Down)
                            {
                                // Mirror of Up: positive when the candidate's center lies below.
                                double dvdist = targetFocus.Top + targetFocus.Bottom - (rc_cur.Top + rc_cur.Bottom);
                                if (IsStrictVertical == true)
                                {
                                    Rect orgrc_vert_intersect = new Rect(0, rc_cur.Top, 1, rc_cur.Height);
                                    Rect tgtrc_vert_intersect = new Rect(0, targetFocus.Top, 1, targetFocus.Height);
                                    orgrc_vert_intersect.Intersect(tgtrc_vert_intersect);
                                    if (orgrc_vert_intersect.Height > 0.0)
                                    {
                                        dvdist = 0.0;
                                    }
                                    else
                                    {
                                        // The gap between the candidate's top edge and the current
                                        // bottom edge; candidates above give a negative gap.
                                        dvdist = targetFocus.Top - rc_cur.Bottom;
                                        if (dvdist == 0 && targetFocus.Bottom > rc_cur.Bottom)
                                        {
                                            dvdist = 1;
                                        }
                                    }
                                }
                                // Same tie rule as Up: nearest row first, then nearest column.
                                if (dvdist > 0 && dvdist <= vdist)
                                {
                                    if (dvdist > 0 && dvdist < vdist)
                                    {
                                        vdist = (long)dvdist;
                                        hdist = (long)Math.Abs(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right));
                                        result = child;
                                    }
                                    else
                                    {
                                        if (Math.Abs(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right)) < hdist)
                                        {
                                            hdist = (long)Math.Abs(rc_cur.Left + rc_cur.Right - (targetFocus.Left + targetFocus.Right));
                                            result = child;
                                        }
                                    }
                                }
                            }
                        }
                        else containers.Enqueue(child);
                    }
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Arrow keys only; any other key returns without being handled. sender is this group, so
        /// the search covers the whole group, including nested groups.
        /// </summary>
        private void Container_KeyDownWithTaldeNoOrder(object sender, KeyEventArgs e)
        {
            UIElement element = sender as UIElement;
            FocusNavigationDirection? direction = null;
            // If focus is Up or Down
            if (e.Key == Key.Down) direction = FocusNavigationDirection.Down;
            else if (e.Key == Key.Up) direction = FocusNavigationDirection.Up;
            //If focus is Left or Right
            else if (e.Key == Key.Left) direction = FocusNavigationDirection.Left;
            else if (e.Key == Key.Right) direction = FocusNavigationDirection.Right;
            else return;
            UIElement fe = this.FindFocusChildElement(element);
            // With no focused descendant the key is left to normal WPF handling.
            if (fe == null) return;

            #region ComboBox
            if (fe is ComboBox)
            {//If focus on ComboBox
                // An open dropdown keeps the arrows for moving through its items.
                if ((fe as ComboBox).IsDropDownOpen)
                    return;
            }
            #endregion
            #region TextBox
            else if (fe is TextBox)
            {//If focus on TextBox
                TextBox TxtBox = fe as TextBox;
                // A non-empty TextBox keeps Left and Right while the caret can still move that
                // way; at either end, or when empty, the key navigates. Up and Down always
                // navigate.
                if (TxtBox.Text.Length > 0)
                {
                    bool bRetFocusReset = false;
                    if ((e.Key == Key.Right && TxtBox.CaretIndex < TxtBox.Text.Length) ||
                    (e.Key == Key.Left && TxtBox.CaretIndex > 0))
                    {
                        bRetFocusReset = true;
                    }
                    if (bRetFocusReset)
                    {
                        return;
                    }
                }
            }
            #endregion
            long hdist, vdist;
            hdist = UInt32.MaxValue;
            // Large starting distances, so the first qualifying candidate always replaces them.
            vdist = UInt32.MaxValue;
            Queue<Visual> containers = new Queue<Visual>();
            containers.Enqueue(element);
            // Each search gets a fresh queue because the search empties the queue it is given.
            UIElement chkfocus = TaldeNoPredictFocus(containers, fe, direction.Value, ref vdist, ref hdist);
            if (chkfocus == null)
            {
                FocusNavigationDirection ndirect;
                // Left with nothing on the row wraps to the nearest row above; Right wraps to the
                // nearest row below.
                if (e.Key == Key.Left)
                {
                    ndirect = FocusNavigationDirection.Up;
                }
                else if (e.Key == Key.Right)
                {
                    ndirect = FocusNavigationDirection.Down;
                }
                else
                {
                    // Up or Down with no target swallows the key and focus stays put.
                    e.Handled = true;
                    return;
                }

                hdist = UInt32.MaxValue;
                vdist = UInt32.MaxValue;
                Queue<Visual> containers1 = new Queue<Visual>();
                containers1.Enqueue(element);
                chkfocus = TaldeNoPredictFocus(containers1, fe, ndirect, ref vdist, ref hdist);
                //to check same group and  left/right focus latest target item
                if (chkfocus != null && IsSameGroup(chkfocus, fe))
                {
                    if (direction != null)
                    {
                        if (e.Key == Key.Right)
                        {
                            Queue<Visual> containers2 = new Queue<Visual>();
                            containers2.Enqueue(element);
                            // Right at the row's end: the nearest element below is found first,
                            // then focus moves to the leftmost element overlapping its rows, which
                            // is the start of the next row. MoveFocusToLast returns that element
                            // itself if nothing lies further left.
                            MoveFocusToLast(containers2, chkfocus, FocusNavigationDirection.Left).Focus();
                            e.Handled = true;
                            return;
                        }
                        else if (e.Key == Key.Left)
                        {
                            Queue<Visual> containers2 = new Queue<Visual>();
                            containers2.Enqueue(element);
                            // Left at the row's start: focus moves to the rightmost element on the
                            // row above, which is the end of the previous row.
                            MoveFocusToLast(containers2, chkfocus, FocusNavigationDirection.Right).Focus();
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else
                {
                    // A wrap target missing or in a different nearest group still consumes the key
                    // without moving focus.
                    e.Handled = true;
                    return;
                }
            }
            // Reached only when the first search in the pressed direction found a target.
            chkfocus.Focus();
            e.Handled = true;
        }
    }
}
