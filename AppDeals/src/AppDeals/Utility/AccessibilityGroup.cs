/*
 * Keeps keyboard focus inside named groups of WPF elements and moves it by on-screen position
 * instead of by tab order. A static registry maps each key to one group. AddToAccessibilityGroup
 * creates the group on first use, and AddAnUIElement hooks preview-key and focus events on each
 * element it registers. In full mode, arrow keys run breadth-first searches over the registered
 * visual trees, comparing bounds taken in the group's first root, and Left and Right wrap past a
 * row's end to the adjacent row. Two flags chosen at creation instead limit a group to confining
 * arrow keys or to reordering Tab. Focus that enters a full-mode group from outside, while no
 * mouse button is down, is moved to a computed entry element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using AppDeals.Utils;

namespace AppDeals.Utility
{
    // Inside AppDeals.*, a bare "Control" names the namespace AppDeals.Control.
    using Control = System.Windows.Controls.Control;

    /// <summary>
    /// Each instance is one named group: the elements registered with it, the element whose
    /// coordinates all bounds are measured in, and the mode flags fixed when it was created.
    /// </summary>
    public class AccessibilityGroup : DependencyObject
    {
        /// <summary>
        /// Registry keyed by the caller's group name. It is static, so every group created through
        /// AddToAccessibilityGroup stays here until ClearGroups.
        /// </summary>
        private static Dictionary<string, AccessibilityGroup> accessibilityGroups = new Dictionary<string, AccessibilityGroup>();
        /// <summary>
        /// Set only at construction. When true, the group only stops arrow keys from moving focus
        /// outside it and leaves all other navigation to WPF.
        /// </summary>
        private bool m_bOnlyConfineArrowKey;
        /// <summary>
        /// Set only at construction. When true, only Tab and Shift+Tab are handled: they step
        /// geometrically and leave the group when no target remains.
        /// </summary>
        private bool m_bOnly4TabOrder;
        /// <summary>
        /// Set by Element_PreviewGotKeyboardFocus when the previous focus lay under a registered
        /// element. Element_IsKeyboardFocusWithinChanged reads it after the focus change so that
        /// moves inside the group are left alone.
        /// </summary>
        private bool m_bFocusFromGroup;
        /// <summary>
        /// The root passed with the first element. Every later element must come with this same
        /// root, and all bounds are transformed into its coordinate space so elements from
        /// different registered subtrees can be compared.
        /// </summary>
        private UIElement rootUIElement;

        public static void ClearGroups()
        {
            // Only the registry entries are dropped; handlers already attached by AddAnUIElement
            // remain on their elements.
            accessibilityGroups.Clear();
        }

        //extend acc form GROUP to "first group" for ALT7
        private static void MoveFocusToTheFirst()
        {
            // ADD FOR ALT7 move foucs to the first group
            foreach (var keyValue in accessibilityGroups)
            {
                var newGroup = keyValue.Value;
                // Groups with either flag set are skipped. Full-mode groups are visited in the
                // dictionary's enumeration order.
                if (newGroup != null && !newGroup.m_bOnlyConfineArrowKey && !newGroup.m_bOnly4TabOrder)
                {
                    var curfocus = newGroup.FindFocusChildElement();
                    if (curfocus != null)
                    {
                        // Starting from the focused element, go to the leftmost element of its row
                        // and then try the row above, as MoveFocusToLastAsKeyDown does.
                        var newContainers = newGroup.EnQueueAllRootUIElement();
                        var newFocusItem = newGroup.MoveFocusToLastAsKeyDown(newContainers, curfocus, FocusNavigationDirection.Left);
                        if (newFocusItem != null)
                        {
                            newFocusItem.Focus();
                        }

                    }
                }
            }
        }

        public static bool AddToAccessibilityGroup(string key, UIElement rootElement, UIElement element, bool bOnlyConfineArrowKey = false, bool bOnly4TabOrder = false)
        {
            try
            {
                AccessibilityGroup ag = null;
                // An existing group is reused as is, so the flag arguments take effect only when
                // the key is new.
                if (accessibilityGroups.ContainsKey(key))
                {
                    ag = accessibilityGroups[key];
                }
                else
                {
                    ag = new AccessibilityGroup(bOnlyConfineArrowKey, bOnly4TabOrder);
                    accessibilityGroups.Add(key, ag);
                }

                // Fails when the group already has a root and rootElement is a different object;
                // the group stays registered even then.
                if (ag.AddAnUIElement(rootElement, element))
                    return true;
                else
                {
                    MiscUtils.WriteAppDealsLog("Add element into group error:" + key, "AddToAccessibilityGroup");
                    return false;
                }
            }
            catch (Exception err)
            {
                // Exceptions are logged and turned into false, so the caller sees a failed result
                // instead of a throw.
                MiscUtils.WriteExceptionLog(err, "", "AddToAccessibilityGroup");
                return false;
            }
        }
        /// <summary>
        /// The elements registered with this group, in the order they were added. Every tree search
        /// starts from these.
        /// </summary>
        List<UIElement> m_VisualTreeRoots = new List<UIElement>();
        public AccessibilityGroup(bool bOnlyConfineArrowKey = false, bool bOnly4TabOrder = false)
        {
            m_bOnlyConfineArrowKey = bOnlyConfineArrowKey;
            m_bOnly4TabOrder = bOnly4TabOrder;
        }

        /// <summary>
        /// Registered with a default of true, but the IsStrictVertical property below reads and
        /// writes the _IsStrictVertical field, not this property's value.
        /// </summary>
        public static readonly DependencyProperty IsStrictVerticalProperty = DependencyProperty.Register(
"IsStrictVertical", typeof(bool), typeof(AccessibilityGroup), new PropertyMetadata(true));

        private bool _IsStrictVertical = true;

        /// <summary>
        /// Chooses how TaldeNoPredictFocus measures Up and Down distance. True uses the gap between
        /// edges and skips vertically overlapping elements; false uses twice the difference of
        /// vertical centres.
        /// </summary>
        public bool IsStrictVertical
        {
            get
            {
                return _IsStrictVertical;
            }

            set
            {
                _IsStrictVertical = value;
            }
        }

        private void ResetTabStop()
        {
            try
            {
            }
            catch (Exception err)
            {
                MiscUtils.WriteExceptionLog(err, "", "ResetTabStop");

            }
        }

        // 一定會有container "item"的property 這樣寫好處是不需要知道這個屬性的類型(ComboboxItem)
        // 如果這裡的object model要改為 List<UIElement> children直接弄List就好 不需要特別判斷是否為 UserControl or Scrollview
        private DependencyObject GetInternalContentElement(DependencyObject container)
        {
            // Callers use this only when a container has no visual children. A ScrollViewer or
            // UserControl is replaced by its Content so the walk can go on inside it. Any other
            // container, including other types with a Content property, comes back unchanged.
            if (container is UIElement && container.GetType().GetProperty("Content") != null)
            {
                if (container is ScrollViewer)
                {
                    container = (container as ScrollViewer).Content as UIElement;
                }
                else if (container is UserControl)
                {
                    container = (container as UserControl).Content as UIElement;
                }
            }
            return container;
        }

        private bool RemoveTabStop(DependencyObject parentElement, bool bLeaveOneTabStop)
        {
            // Depth-first walk that clears IsTabStop on focusable, enabled, visible elements.
            // While bLeaveOneTabStop is true nothing is cleared, and meeting an element that is
            // still a tab stop turns the flag false. From then on every qualifying element met is
            // cleared. The returned flag carries this state on to later siblings and back to the
            // caller.
            DependencyObject e = parentElement;
            if (e is UIElement)
            {
                var leafui = e as UIElement;
                if (leafui.Focusable && leafui.IsEnabled && leafui.IsVisible)
                {
                    if (!bLeaveOneTabStop)
                    {
                        (leafui as Control).IsTabStop = false;
                    }
                    else
                    {
                        if ((leafui as Control).IsTabStop)

                            bLeaveOneTabStop = false;//還是要遍歷全部元件
                    }
                }
            }


            // With no visual children, fall back to the Content of a ScrollViewer or UserControl.
            var children = VisualTreeHelper.GetChildrenCount(e);

            if (children == 0)
            {
                e = GetInternalContentElement(e);
                children = VisualTreeHelper.GetChildrenCount(e);
            }

            for (var i = 0; i < children; ++i)
            {
                var child = (VisualTreeHelper.GetChild(e, i) as Visual);
                if (child == null)
                    continue;

                if (child is UIElement)
                {
                    var leafui = child as UIElement;
                    if (leafui.Focusable && leafui.IsEnabled && leafui.IsVisible)
                    {
                        if (!bLeaveOneTabStop)
                        {
                            (leafui as Control).IsTabStop = false;
                        }
                        else
                        {
                            if ((leafui as Control).IsTabStop)

                                bLeaveOneTabStop = false;//還是要遍歷全部元件
                        }
                    }
                }

                // The child is examined again at the top of this recursive call, with the flag as
                // updated above, before its own children are visited.
                bLeaveOneTabStop = RemoveTabStop(child, bLeaveOneTabStop);


            }
            return bLeaveOneTabStop;

        }

        public bool AddAnUIElement(UIElement root, UIElement element)
        {

            // The first element fixes the group's root; the root argument of every later call must
            // be this same object.
            if (rootUIElement == null)
            {
                //第一次 設統一個root
                rootUIElement = root;
                // Preview focus sets m_bFocusFromGroup, PreviewKeyDown drives navigation, and
                // focus-within redirects focus entering from outside. Because they are attached to
                // the registered element, they see events from its whole subtree.
                element.PreviewGotKeyboardFocus += this.Element_PreviewGotKeyboardFocus;
                element.PreviewKeyDown += Container_KeyDownWithTaldeNoOrder;
                element.IsKeyboardFocusWithinChanged += Element_IsKeyboardFocusWithinChanged;
                element.IsKeyboardFocusedChanged += Element_IsKeyboardFocusedChanged;
                m_VisualTreeRoots.Add(element);
                ResetTabStop();
                return true;
            }


            // Elements under the same root join the group with the same handlers; a different root
            // is refused with false.
            if (root == rootUIElement)
            {
                element.PreviewGotKeyboardFocus += this.Element_PreviewGotKeyboardFocus;
                element.PreviewKeyDown += Container_KeyDownWithTaldeNoOrder;
                element.IsKeyboardFocusWithinChanged += Element_IsKeyboardFocusWithinChanged;
                element.IsKeyboardFocusedChanged += Element_IsKeyboardFocusedChanged;
                m_VisualTreeRoots.Add(element);
                ResetTabStop();
                return true;
            }
            return false;
        }

        private void Element_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Groups with either flag set never redirect entering focus.
            if (m_bOnlyConfineArrowKey || m_bOnly4TabOrder)
                return;
            if ((bool)e.OldValue)
                return; //new value is true means we get an element to focus
            // Focus that arrives from inside the group or from a mouse click keeps its target.
            if (m_bFocusFromGroup || Mouse.LeftButton == MouseButtonState.Pressed || Mouse.RightButton == MouseButtonState.Pressed)
                return;
            // Focus came from outside the group without a mouse click, so it is replaced. With no
            // current element, MoveFocusToLastAsKeyDown takes the first qualifying element found
            // and then the leftmost element of its row. It then tries the row above and, if that
            // row is in the group, ends at its rightmost element.
            var newContainers = EnQueueAllRootUIElement();
            var newFocusItem = MoveFocusToLastAsKeyDown(newContainers, null, FocusNavigationDirection.Left);
            if (newFocusItem != null)
            {
                newFocusItem.Focus();
            }
        }

        private void Element_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Element_LayoutUpdated(object sender, EventArgs e)
        {
            this.ResetTabStop();
        }

        private void Element_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The preview event fires before focus moves, so e.OldFocus is still the element
            // losing focus. A null or non-Visual old focus counts as outside.
            m_bFocusFromGroup = CheckChildElementInGroup(e.OldFocus as DependencyObject);
        }

        //查詢此object是否是root UIElement
        private object IsRootObject(object element)
        {
            // Compares references against the registered elements only, not their descendants, and
            // returns the match or null.
            foreach (var v in m_VisualTreeRoots)
                if (v == element)
                    return v;

            return null;
        }

        //尋找Leaf DependencyObejct的父群落，找不到返回null,一次只能在一個Group裡
        private AccessibilityGroup FindGroupParent(DependencyObject child)
        {
            // Climbs visual parents until a registered element is met. The result can only be this
            // group or null, so it tells only whether child lies under one of this group's
            // registered elements.
            if (IsRootObject(child) != null)
                return this;
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null)
                return null;
            if (IsRootObject(parentObject) != null)
                return this;

            return FindGroupParent(parentObject);
        }

        //查詢是否兩個UIElement都是在同一個Group內
        private bool IsSameGroup(UIElement elementA, UIElement elementB)
        {
            // Both results are either this group or null, so this is true exactly when both
            // elements lie under this group's registered elements.
            AccessibilityGroup groupA = FindGroupParent(elementA);
            AccessibilityGroup groupB = FindGroupParent(elementB);

            if (groupA != null && groupB != null && groupA == groupB)
                return true;
            return false;
        }

        private bool IsCheckedElement(DependencyObject child)
        {
            // Accepts every element, so ScrollViewer, ListView and ListBox are judged by the same
            // focusable, enabled and visible test as any other element.
            return true;


        }

        private UIElement FindFocusChildElement()
        {
            UIElement focusItem = null;
            // Tries the registered elements in order and returns the first focused descendant
            // found; the registered elements themselves are not tested. IsFocused is WPF logical
            // focus within a focus scope, not keyboard focus.
            for (int i = 0; i < m_VisualTreeRoots.Count; i++)
            {
                UIElement parentElem = m_VisualTreeRoots[i];

                focusItem = FindFocusChildElement(parentElem);
                if (focusItem != null)
                    break;
            }
            return focusItem;
        }

        private UIElement FindFocusChildElement(Visual parentElem)
        {
            DependencyObject e = parentElem;
            int children = VisualTreeHelper.GetChildrenCount(e);

            if (children == 0)
            {
                e = GetInternalContentElement(e);
                children = VisualTreeHelper.GetChildrenCount(e);
            }

            // A focused direct child stops the loop. Otherwise each child's subtree is searched,
            // and a match from a later subtree replaces an earlier one.
            UIElement temp = null;

            for (var i = 0; i < children; ++i)
            {
                var child = (VisualTreeHelper.GetChild(e, i) as Visual);
                if (child == null)
                    continue;

                if (child is UIElement)//leaf UIElement
                {
                    var uielement = child as UIElement;
                    if (uielement.IsFocused)
                    {
                        temp = uielement;
                        break;
                    }
                }
                UIElement nextFocusElement = FindFocusChildElement(child);
                if (nextFocusElement != null)
                {
                    temp = nextFocusElement;
                }
            }
            return temp;
        }

        private Queue<Visual> EnQueueAllRootUIElement()
        {
            // A fresh queue is built each time because the breadth-first searches dequeue it until
            // it is empty, so two searches cannot share one.
            Queue<Visual> containers = new Queue<Visual>();
            foreach (var a in m_VisualTreeRoots)
                containers.Enqueue(a);
            return containers;
        }

        private UIElement MoveFocusToLast(Queue<Visual> containers, UIElement focusitem, FocusNavigationDirection leftorright)
        {
            // Breadth-first search for the element in focusitem's row that lies farthest in
            // leftorright. Rows are judged by vertical overlap of bounds, and position by
            // Left+Right, which is twice the horizontal centre. When focusitem is null, the first
            // qualifying element found becomes the reference. The result is focusitem itself when
            // nothing lies farther.
            var horizontalLen = (long)0;

            // Placeholder bounds, used only until a reference element exists.
            Rect curSize = new Rect(-1, -1, 0, 0);
            if (focusitem != null)
            {
                // Bounds in rootUIElement coordinates, so elements from different registered
                // subtrees can be compared.
                curSize = focusitem.TransformToVisual(rootUIElement).TransformBounds(new Rect(focusitem.RenderSize));
            }
            UIElement tmpItem = focusitem;

            while (containers.Count > 0)
            {
                DependencyObject e = containers.Dequeue();

                var children = VisualTreeHelper.GetChildrenCount(e);

                if (children == 0)
                {
                    e = GetInternalContentElement(e);
                    children = VisualTreeHelper.GetChildrenCount(e);
                }

                for (var i = 0; i < children; ++i)
                {
                    var child = (VisualTreeHelper.GetChild(e, i) as Visual);
                    // Non-UIElement visuals serve only as containers here; they are queued so
                    // their children are searched.
                    if (!(child is UIElement))
                    {
                        containers.Enqueue(child);//先把非leaf child加入計算
                    }
                    var leafui = child as UIElement;
                    if (leafui != null)
                    {
                        var checkedElement = true;
                        if (leafui is ScrollViewer || leafui is ListView || leafui is ListBox)
                        {
                            checkedElement = IsCheckedElement(leafui);
                        }
                        // A focusable, enabled, visible element is a candidate, and its own
                        // children are not queued. Any other element is queued so the search
                        // continues below it.
                        if (checkedElement && leafui.Focusable && leafui.IsEnabled && leafui.IsVisible)
                        {
                            Rect size = leafui.TransformToVisual(rootUIElement).TransformBounds(new Rect(leafui.RenderSize));
                            // With no reference element yet, the first candidate met becomes the
                            // reference. It is also the result if nothing lies farther.
                            if (focusitem == null)
                            {
                                curSize = size;
                                focusitem = leafui;
                                tmpItem = leafui;
                            }
                            else if (leftorright == FocusNavigationDirection.Left)
                            {
                                // Strips of width 1 at x 0 compare only vertical extents; a
                                // positive intersection height means the two elements share a row.
                                Rect rect1 = new Rect(0, curSize.Top, 1, curSize.Height);
                                Rect rect2 = new Rect(0, size.Top, 1, size.Height);
                                rect1.Intersect(rect2);
                                // Example: the reference has Left 300 and Right 340, a sum of 640.
                                // Candidates with sums 400 and 100 give 240 and 540. The larger
                                // distance, 540, wins, so the leftmost element in the row is kept.
                                if (rect1.Height > 0)
                                    if ((curSize.Left + curSize.Right) - (size.Left + size.Right) > 0 && (curSize.Left + curSize.Right) - (size.Left + size.Right) > horizontalLen)
                                    {
                                        horizontalLen = (long)(curSize.Left + curSize.Right - (size.Left + size.Right));
                                        tmpItem = leafui;
                                    }
                            }
                            else if (leftorright == FocusNavigationDirection.Right)
                            {
                                Rect rect1 = new Rect(0, curSize.Top, 1, curSize.Height);
                                Rect rect2 = new Rect(0, size.Top, 1, size.Height);
                                rect1.Intersect(rect2);
                                // Mirror of the Left case: keeps the candidate whose centre lies
                                // farthest to the right.
                                if (rect1.Height > 0)
                                    if ((size.Left + size.Right) - (curSize.Left + curSize.Right) > 0 && (size.Left + size.Right) - (curSize.Left + curSize.Right) > horizontalLen)
                                    {
                                        horizontalLen = (long)(size.Left + size.Right - (curSize.Left + curSize.Right));
                                        tmpItem = leafui;
                                    }
                            }
                        }
                        else
                        {
                            containers.Enqueue(leafui);//不是check的staelment先加入
                        }
                    }
                }
            }

            return tmpItem;
        }
        /// <summary>
        ///  焦點移動到同row的最後item(換行時走到相鄰row的另一端)
        /// </summary>
        private UIElement MoveFocusToLastAsKeyDown(Queue<Visual> containers, UIElement focusitem, FocusNavigationDirection leftorright)
        {
            // First go to the end of the current row in leftorright, then look for the adjacent
            // row. Right looks Down, and every other direction looks Up.
            FocusNavigationDirection nf_leftorright = leftorright;
            var tmp = MoveFocusToLast(containers, focusitem, nf_leftorright);
            if (leftorright == FocusNavigationDirection.Right)
                nf_leftorright = FocusNavigationDirection.Down;
            else
                nf_leftorright = FocusNavigationDirection.Up;
            // 0xffffffff is a starting bound larger than any distance expected between on-screen
            // elements; TaldeNoPredictFocus narrows both values through the ref parameters.
            long tmpVDist = 0xffffffff;
            long tmpHDist = 0xffffffff;
            var newContainers = EnQueueAllRootUIElement();
            var newtmp = TaldeNoPredictFocus(newContainers, tmp, nf_leftorright, ref tmpVDist, ref tmpHDist);
            if (newtmp != null)
            {
                // Wrap only when the target lies under this group's registered elements; otherwise
                // the row end found first is returned.
                if (IsSameGroup(newtmp, tmp))//同一個Group內
                {
                    tmp = newtmp;
                    // Right wraps to the leftmost element of the next row down, and Left to the
                    // rightmost element of the row above, as a caret moves through wrapped text.
                    if (leftorright == FocusNavigationDirection.Right)
                    {
                        var newContainers2 = EnQueueAllRootUIElement();
                        tmp = MoveFocusToLast(newContainers2, newtmp, FocusNavigationDirection.Left);
                    }
                    else if (leftorright == FocusNavigationDirection.Left)
                    {
                        var newContainers2 = EnQueueAllRootUIElement();
                        tmp = MoveFocusToLast(newContainers2, newtmp, FocusNavigationDirection.Right);
                    }
                }
            }

            return tmp;
        }

        //loop all root items, and check the corresbonding PredictFocusCd cor!! 
        //Normal focus: 1.垂直先判斷(有交錯?交錯算最近,不交錯則算destination離source 較近者, equal then check horizontal)
        //              2.水平判斷(找最近), in 1.(level)
        //in-out framework focus: at 2.vertical is farther ,then a compared object is a near object.


        private UIElement TaldeNoPredictFocus(Queue<Visual> containers, UIElement curfocus, FocusNavigationDirection direction, ref long vdist, ref long hdist)
        {
            // Breadth-first search over the queued visual trees for the nearest qualifying element
            // from curfocus in direction. vdist and hdist start as upper bounds that a candidate
            // must beat, and they come back holding the chosen element's distances. Returns null
            // when nothing qualifies.
            Rect curSize = new Rect(-1, -1, 0, 0);
            if (curfocus != null)
            {
                // All bounds are taken in rootUIElement coordinates.
                curSize = curfocus.TransformToVisual(rootUIElement).TransformBounds(new Rect(curfocus.RenderSize));
            }
            UIElement r = null;

            while (containers.Count > 0)
            {
                DependencyObject e = containers.Dequeue();

                var children = VisualTreeHelper.GetChildrenCount(e);
                if (children == 0)
                {
                    e = GetInternalContentElement(e);
                    children = VisualTreeHelper.GetChildrenCount(e);
                }

                for (var i = 0; i < children; ++i)//先遍歷這一層的所有child
                {
                    var child = (VisualTreeHelper.GetChild(e, i) as Visual);
                    if (!(child is UIElement))
                    {
                        containers.Enqueue(child);//先把非leaf child加入計算
                    }
                    var leafui = child as UIElement;
                    if (leafui != null)
                    {
                        var checkedElement = true;
                        if (leafui is ScrollViewer || leafui is ListView || leafui is ListBox)
                        {
                            checkedElement = IsCheckedElement(leafui);
                        }
                        if (checkedElement && leafui.Focusable && leafui.IsEnabled && leafui.IsVisible)
                        {
                            Rect size = leafui.TransformToVisual(rootUIElement).TransformBounds(new Rect(leafui.RenderSize));

                            // Left and Right require a shared row and pick the nearest centre, the
                            // smallest positive difference of Left+Right below hdist. Example:
                            // with a current sum of 640, candidate sums 500 and 300 give 140 and
                            // 340, so the candidate at 500 is chosen.
                            if (direction == FocusNavigationDirection.Left)
                            {
                                Rect rect1 = new Rect(0, curSize.Top, 1, curSize.Height);
                                Rect rect2 = new Rect(0, size.Top, 1, size.Height);
                                rect1.Intersect(rect2);
                                if (rect1.Height > 0)//垂直有交集則可橫移
                                    if ((curSize.Left + curSize.Right) - (size.Left + size.Right) > 0 && (curSize.Left + curSize.Right) - (size.Left + size.Right) < hdist)
                                    {
                                        // Here vdist records the vertical centre difference of the
                                        // chosen element; choices for Left and Right are decided
                                        // by hdist alone.
                                        vdist = (long)(curSize.Top + curSize.Bottom - (size.Top + size.Bottom));
                                        hdist = (long)(curSize.Left + curSize.Right - (size.Left + size.Right));
                                        r = leafui;
                                    }
                            }
                            else if (direction == FocusNavigationDirection.Right)
                            {
                                Rect rect1 = new Rect(0, curSize.Top, 1, curSize.Height);
                                Rect rect2 = new Rect(0, size.Top, 1, size.Height);
                                rect1.Intersect(rect2);
                                if (rect1.Height > 0)//垂直有交集則可橫移
                                    if ((size.Left + size.Right) - (curSize.Left + curSize.Right) > 0 && (size.Left + size.Right) - (curSize.Left + curSize.Right) < hdist)
                                    {
                                        vdist = (long)(size.Top + size.Bottom - (curSize.Top + curSize.Bottom));
                                        hdist = (long)(size.Left + size.Right - (curSize.Left + curSize.Right));
                                        r = leafui;

                                    }
                            }
                            else if (direction == FocusNavigationDirection.Up)
                            {
                                // Without strict mode this is twice the difference of vertical
                                // centres; a positive value means the candidate is higher.
                                var vertDist = curSize.Top + curSize.Bottom - (size.Top + size.Bottom);

                                if (IsStrictVertical)
                                {
                                    //有垂直交集 取距離為0
                                    Rect rect1 = new Rect(0, curSize.Top, 1, curSize.Height);
                                    Rect rect2 = new Rect(0, size.Top, 1, size.Height);
                                    rect1.Intersect(rect2);
                                    // Overlapping elements get 0 and are then excluded by the
                                    // vertDist > 0 test, so Up never picks an element in the same
                                    // row.
                                    if (rect1.Height > 0)
                                        vertDist = 0.0;
                                    else
                                    {
                                        // This is the gap from the candidate's bottom edge to the
                                        // current top edge. Elements below give a negative gap and
                                        // are skipped. Example: current Top 200 and candidate
                                        // Bottom 180 give 20.
                                        vertDist = curSize.Top - size.Bottom;
                                        // A candidate whose bottom edge touches the current top
                                        // has no overlap and a gap of 0, for example candidate
                                        // Bottom 200 with current Top 200. It is counted as 1, so
                                        // it stays eligible and counts as nearest.
                                        if (vertDist == 0 && curSize.Bottom > size.Bottom)
                                        {
                                            vertDist = 1;//充滿有交錯直線距離
                                        }
                                    }
                                }
                                //垂直有交集則可up移動:若距離少於vdist,若相距一樣,看水平距離
                                if (vertDist > 0 && vertDist <= vdist)
                                {
                                    // A strictly smaller vertical distance wins outright and
                                    // resets hdist; an equal one wins only with a smaller
                                    // horizontal centre difference. Example: two candidates both
                                    // 20 above, whose centre sums differ from the current one by
                                    // 60 and by 10, leave the second chosen.
                                    if (vertDist > 0 && vertDist < vdist)
                                    {
                                        vdist = (long)vertDist;
                                        hdist = (long)Math.Abs(curSize.Left + curSize.Right - (size.Left + size.Right));
                                        r = leafui;
                                    }
                                    else if (Math.Abs(curSize.Left + curSize.Right - (size.Left + size.Right)) < hdist)
                                    {
                                        hdist = (long)Math.Abs(curSize.Left + curSize.Right - (size.Left + size.Right));
                                        r = leafui;
                                    }
                                }
                            }
                            else if (direction == FocusNavigationDirection.Down)
                            {
                                // Mirror of Up: a positive value means the candidate is lower.
                                var vertDist = size.Top + size.Bottom - (curSize.Top + curSize.Bottom);
                                if (IsStrictVertical)
                                {
                                    //有垂直交集 取距離為0
                                    Rect rect1 = new Rect(0, curSize.Top, 1, curSize.Height);
                                    Rect rect2 = new Rect(0, size.Top, 1, size.Height);
                                    rect1.Intersect(rect2);
                                    if (rect1.Height > 0)
                                        vertDist = 0.0;
                                    else
                                    {
                                        // The gap from the current bottom edge to the candidate's
                                        // top edge.
                                        vertDist = size.Top - curSize.Bottom;
                                        if (vertDist == 0 && size.Bottom > curSize.Bottom)
                                        {
                                            vertDist = 1;//充滿有交錯直線距離
                                        }
                                    }
                                }
                                //垂直有交集則可Down移動:若距離少於vdist,若相距一樣,看水平距離
                                if (vertDist > 0 && vertDist <= vdist)
                                {
                                    if (vertDist > 0 && vertDist < vdist)
                                    {
                                        vdist = (long)vertDist;
                                        hdist = (long)Math.Abs(curSize.Left + curSize.Right - (size.Left + size.Right));
                                        r = leafui;
                                    }
                                    else if (Math.Abs(curSize.Left + curSize.Right - (size.Left + size.Right)) < hdist)
                                    {
                                        hdist = (long)Math.Abs(curSize.Left + curSize.Right - (size.Left + size.Right));
                                        r = leafui;
                                    }
                                }
                            }

                        }
                        else
                        {
                            containers.Enqueue(leafui);//不是check的staelment先加入

                        }
                    }
                }
            }
            return r;

        }

        private void MoveFocusOutGroup(FocusNavigationDirection direction)
        {
            UIElement curfocus = null;
            bool focus = true;
            // MoveFocus is repeated while focus is still inside a registered root, so Tab and
            // Shift+Tab step past every control of the group in one key press. The loop ends when
            // focus leaves the group, MoveFocus fails, or focus returns to a control already passed.
            var visited = new HashSet<UIElement>();
            do
            {
                // Re-read on each pass because MoveFocus changes focus. Null means focus has left
                // every registered element, which ends the loop.
                curfocus = FindFocusChildElement();

                if (curfocus != null)
                {
                    if (!visited.Add(curfocus))
                        break;
                    TraversalRequest request = new TraversalRequest(direction);
                    // Steps through WPF's own tab order, Next or Previous; a false result ends the
                    // loop.
                    focus = curfocus.MoveFocus(request);
                }
            }
            while (curfocus != null & focus);
        }

        private bool CheckChildElementInGroup(DependencyObject element)
        {
            // True when element is a Visual lying under any registered element, as tested by
            // Visual.IsDescendantOf. Null and non-Visual input give false.
            Boolean r = false;
            if (!(element is Visual))
                return false;
            else
            {
                for (int i = 0; i < m_VisualTreeRoots.Count; i++)
                {
                    UIElement parentElem = m_VisualTreeRoots[i];

                    r = (element as Visual).IsDescendantOf(parentElem);
                    if (r)
                        break;
                }
            }
            return r;
        }

        private bool CheckChildElement(DependencyObject parentElem, DependencyObject childElem)
        {
            Boolean r = false;

            // Recursive depth-first search of parentElem's visual tree for the exact object
            // childElem, with the same Content fallback for childless ScrollViewer and
            // UserControl. parentElem itself is not compared.
            DependencyObject e = parentElem;
            var theChildren = VisualTreeHelper.GetChildrenCount(e);

            if(theChildren == 0)
            {
                e = GetInternalContentElement(e);
                theChildren = VisualTreeHelper.GetChildrenCount(e);
            }

            for (var i = 0; i < theChildren; ++i)
            {
                var child = (VisualTreeHelper.GetChild(e, i) as Visual);
                if (child != null)
                {
                    //判斷是否是leaf UIElement
                    if (child == childElem)
                    {
                        r = true;
                        break;
                    }
                    r = CheckChildElement(child, childElem);
                    if (r)
                        break;
                }
            }
            return r;
        }

        private void Container_KeyDownWithTaldeNoOrder4OnlyTabOrder(object sender, KeyEventArgs e)
        {
            // Tab-only mode: arrow keys and all other keys pass through untouched.
            if (!(sender is UIElement))
                return;
            UIElement element = sender as UIElement;


            if (FindGroupParent(element) == null)
                return;//出了AccessibilityGroup，直接跳過

            // Without a focused descendant there is nothing to navigate from.
            UIElement focuselement = FindFocusChildElement();
            if (focuselement == null)
                return;
            if (e.Key == Key.Tab)
            {
                if (IsRootObject(element) != null)//Tab鍵只允許在同一個root內移動
                {
                    if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        // Shift+Tab moves geometrically left and wraps to the right end of the row
                        // above; Tab moves right and wraps to the left end of the next row.
                        UIElement tmp = GetNextFocusElement(focuselement, FocusNavigationDirection.Left);
                        if (tmp != null)
                        {
                            tmp.Focus();
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            // No target remains in this direction, so focus steps out of the group
                            // through WPF's tab order. The key is handled either way, which keeps
                            // WPF's own Tab handling from also running.
                            MoveFocusOutGroup(FocusNavigationDirection.Previous);
                            e.Handled = true;
                            return;
                        }

                    }
                    else
                    {
                        UIElement tmp = GetNextFocusElement(focuselement, FocusNavigationDirection.Right);
                        if (tmp != null)
                        {
                            tmp.Focus();
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            MoveFocusOutGroup(FocusNavigationDirection.Next);
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }

        private void Container_KeyDownWithTaldeNoOrder4OnlyArrowKey(object sender, KeyEventArgs e)
        {
            if (!(sender is UIElement))
                return;
            UIElement element = sender as UIElement;


            if (FindGroupParent(element) == null)
                return;//出了AccessibilityGroup，直接跳過

            UIElement focuselement = FindFocusChildElement();
            if (focuselement == null)
                return;
            // Next is only a placeholder; keys other than the four arrows return before it is
            // used.
            var direction = FocusNavigationDirection.Next;
            if (e.Key == Key.Down)
                direction = FocusNavigationDirection.Down;
            else if (e.Key == Key.Up)
                direction = FocusNavigationDirection.Up;
            else if (e.Key == Key.Left)
                direction = FocusNavigationDirection.Left;
            else if (e.Key == Key.Right)
                direction = FocusNavigationDirection.Right;
            else
                return;
            // This is WPF's own target for the arrow key. If it lies outside the group, or there
            // is none, the key is swallowed and focus stays. Otherwise the key is left unhandled
            // for WPF to move focus.
            DependencyObject newfocusable = focuselement.PredictFocus(direction);
            if (!CheckChildElementInGroup(newfocusable))
            {
                e.Handled = true;
            }
        }

        private UIElement GetNextFocusElement(UIElement focuselement, FocusNavigationDirection direction) //get focus as arrow key is pressed
        {
            // With no current element, return the same entry element that focus entry computes.
            Queue<Visual> containers = EnQueueAllRootUIElement();
            if (focuselement == null)
            {
                return MoveFocusToLastAsKeyDown(containers, null, FocusNavigationDirection.Left);
            }

            long tmpVDist = 0xffffffff;
            long tmpHDist = 0xffffffff;
            // Nearest element in direction. When there is none, only Left and Right try to wrap;
            // Up and Down return null.
            var tmp = TaldeNoPredictFocus(containers, focuselement, direction, ref tmpVDist, ref tmpHDist);
            if (tmp == null)
            {
                FocusNavigationDirection nf_direction;
                if (direction == FocusNavigationDirection.Left)
                    nf_direction = FocusNavigationDirection.Up;
                else if (direction == FocusNavigationDirection.Right)
                    nf_direction = FocusNavigationDirection.Down;
                else
                    return tmp;
                //非同一個群當找不到時要找群內焦點回圈  
                tmpVDist = 0xffffffff;
                tmpHDist = 0xffffffff;
                var newContainers = EnQueueAllRootUIElement();
                tmp = TaldeNoPredictFocus(newContainers, focuselement, nf_direction, ref tmpVDist, ref tmpHDist);
                // A wrap target outside this group is still returned as found. Only a target
                // inside the group is moved to the far end of its row.
                if (tmp != null && IsSameGroup(tmp, focuselement))//同一個Group內
                {
                    if (direction == FocusNavigationDirection.Right)
                    {
                        var newContainers2 = EnQueueAllRootUIElement();
                        return MoveFocusToLast(newContainers2, tmp, FocusNavigationDirection.Left);
                    }
                    else if (direction == FocusNavigationDirection.Left)
                    {
                        var newContainers2 = EnQueueAllRootUIElement();
                        return MoveFocusToLast(newContainers2, tmp, FocusNavigationDirection.Right);
                    }
                    return tmp;

                }
                else
                {
                    return tmp;
                }
            }
            else
            {
                return tmp;
            }
        }

        private void Container_KeyDownWithTaldeNoOrder(object sender, KeyEventArgs e)
        {
            // Arrow-key confinement is checked before Tab-only mode, so a group created with both
            // flags behaves as arrow-key only.
            if (m_bOnlyConfineArrowKey)
            {
                Container_KeyDownWithTaldeNoOrder4OnlyArrowKey(sender, e);
                return;
            }
            if (m_bOnly4TabOrder)
            {
                Container_KeyDownWithTaldeNoOrder4OnlyTabOrder(sender, e);
                return;
            }
            if (!(sender is UIElement))
                return;
            UIElement element = sender as UIElement;


            if (FindGroupParent(element) == null)
                return;//出了AccessibilityGroup，直接跳過

            UIElement focuselement = FindFocusChildElement();
            if (focuselement == null)
                return;
            FocusNavigationDirection? direction = null;//the differnce from GetNext() is just considering arrow keys
            if (e.Key == Key.Down)
                direction = FocusNavigationDirection.Down;
            else if (e.Key == Key.Up)
                direction = FocusNavigationDirection.Up;
            else if (e.Key == Key.Left)
                direction = FocusNavigationDirection.Left;
            else if (e.Key == Key.Right)
                direction = FocusNavigationDirection.Right;
            else
            {
                // In full mode Tab and Shift+Tab leave the group in one press through
                // MoveFocusOutGroup; other keys that are not arrows pass through.
                if (e.Key == Key.Tab)
                {
                    if (IsRootObject(element) != null)//Tab鍵只允許在同一個root內移動
                    {
                        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                        {
                            MoveFocusOutGroup(FocusNavigationDirection.Previous);
                            e.Handled = true;
                            return;
                        }

                        else
                        {
                            MoveFocusOutGroup(FocusNavigationDirection.Next);
                            e.Handled = true;
                        }
                    }
                }

                return;
            }

            // Controls that use the arrows themselves keep them: an open ComboBox drop-down, and a
            // TextBox whose caret can still move in the key's direction.
            if (focuselement != null)
            {
                if (focuselement is ComboBox)
                {
                    if ((focuselement as ComboBox).IsDropDownOpen)
                    {
                        return;
                    }
                }
                else if (focuselement is TextBox)
                {
                    var textbox = focuselement as TextBox;
                    if (textbox.Text.Length != 0)
                    {
                        var check = false;
                        // Example: with Text "abc" and caret 3, Right is not kept by the TextBox
                        // and navigates away, while Left moves the caret. Up and Down never set
                        // check, so a TextBox never keeps them here.
                        if (e.Key == Key.Right && textbox.CaretIndex < textbox.Text.Length)
                        {
                            check = true;
                        }
                        if (e.Key == Key.Left && textbox.CaretIndex > 0)
                        {
                            check = true;
                        }
                        if (check)
                            return;
                    }
                }
            }
            long tmpVDist = 0xffffffff;
            long tmpHDist = 0xffffffff;
            var containers = EnQueueAllRootUIElement();
            var tmp = TaldeNoPredictFocus(containers, focuselement, direction.Value, ref tmpVDist, ref tmpHDist);
            // No neighbour was found. Up and Down are swallowed so focus stays, while Left and
            // Right try the adjacent row.
            if (tmp == null)
            {
                FocusNavigationDirection? nf_direction = null; //non-formal direction for inner circle

                if (e.Key == Key.Left)
                    nf_direction = FocusNavigationDirection.Up;
                else if (e.Key == Key.Right)
                    nf_direction = FocusNavigationDirection.Down;
                else
                {
                    e.Handled = true;
                    return;
                }
                //非同一個群當找不到時要找群內焦點回圈  
                tmpVDist = 0xffffffff;
                tmpHDist = 0xffffffff;
                var newContainers = EnQueueAllRootUIElement();
                tmp = TaldeNoPredictFocus(newContainers, focuselement, nf_direction.Value, ref tmpVDist, ref tmpHDist);
                // A target in this group gets focus at the far end of its row; anything else is
                // swallowed and focus stays. direction always has a value here, since only arrow
                // keys reach this point.
                if (tmp != null && IsSameGroup(tmp, focuselement))//同一個Group內
                {
                    if (direction.HasValue)
                    {
                        if (e.Key == Key.Right)
                        {
                            var newContainers2 = EnQueueAllRootUIElement();
                            // Right wraps to the leftmost element of the next row down.
                            MoveFocusToLast(newContainers2, tmp, FocusNavigationDirection.Left).Focus();
                            e.Handled = true;
                            return;
                        }
                        else if (e.Key == Key.Left)
                        {
                            var newContainers2 = EnQueueAllRootUIElement();
                            // Left wraps to the rightmost element of the row above.
                            MoveFocusToLast(newContainers2, tmp, FocusNavigationDirection.Right).Focus();
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else
                {
                    e.Handled = true;
                    return;
                }
            }

            else
            {
                // A neighbour was found directly: focus it and stop WPF's default arrow handling.
                tmp.Focus();
                e.Handled = true;
            }
        }
    }
}
