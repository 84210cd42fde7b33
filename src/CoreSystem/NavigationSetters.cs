using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem
{
    /// <summary>
    /// Explicit keyboard/pad navigation between Selectables laid out as a grid, filled in row by
    /// row with a given number of columns. The links are set on each Selectable's navigation.
    /// </summary>
    public static class NavigationSetters
    {
        /// <summary>
        /// Links each item to its grid neighbours; left and right stay within the row.
        /// </summary>
        public static void SetterSelectable(List<GameObject> list, int columns)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                int col = i % columns;
                Navigation nav = Get(list, i).navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnUp = i - columns >= 0 ? Get(list, i - columns) : null;
                nav.selectOnDown = i + columns < count ? Get(list, i + columns) : null;
                nav.selectOnLeft = col > 0 ? Get(list, i - 1) : null;
                nav.selectOnRight = col < columns - 1 && i + 1 < count ? Get(list, i + 1) : null;
                Get(list, i).navigation = nav;
            }
        }

        /// <summary>
        /// Links the grid's edge on the given side to target, and target back to the first item of
        /// that edge. Up is the first row, Down the last row, Left the first column, Right the last.
        /// </summary>
        public static void SideSetterSelectable(List<GameObject> list, Selectable target, PositionSide side, int columns)
        {
            int count = list.Count;
            if (count == 0)
            {
                return;
            }
            int lastRow = (count - 1) / columns;
            int first = -1;
            for (int i = 0; i < count; i++)
            {
                int row = i / columns;
                int col = i % columns;
                bool edge = false;
                switch (side)
                {
                    case PositionSide.Up: edge = row == 0; break;
                    case PositionSide.Down: edge = row == lastRow; break;
                    case PositionSide.Left: edge = col == 0; break;
                    case PositionSide.Right: edge = col == columns - 1 || i == count - 1; break;
                }
                if (edge)
                {
                    Selectable s = Get(list, i);
                    s.navigation = SetSide(s.navigation, side, target);
                    first = first == -1 ? i : first;
                }
            }
            if (target != null)
            {
                target.navigation = SetSide(target.navigation, Opposite(side), Get(list, first));
            }
        }

        static Selectable Get(List<GameObject> list, int i)
        {
            return list[i].GetComponent<Selectable>();
        }

        static Navigation SetSide(Navigation nav, PositionSide side, Selectable s)
        {
            nav.mode = Navigation.Mode.Explicit;
            switch (side)
            {
                case PositionSide.Up: nav.selectOnUp = s; break;
                case PositionSide.Down: nav.selectOnDown = s; break;
                case PositionSide.Left: nav.selectOnLeft = s; break;
                case PositionSide.Right: nav.selectOnRight = s; break;
            }
            return nav;
        }

        static PositionSide Opposite(PositionSide side)
        {
            switch (side)
            {
                case PositionSide.Up: return PositionSide.Down;
                case PositionSide.Down: return PositionSide.Up;
                case PositionSide.Left: return PositionSide.Right;
                default: return PositionSide.Left;
            }
        }
    }
}
