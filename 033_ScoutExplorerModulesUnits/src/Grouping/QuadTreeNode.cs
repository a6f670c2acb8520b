/*
 * A tree node that pairs a screen area with an optional list of QuadItem units and an optional
 * array of child nodes. All three properties can be reassigned after construction.
 */
using System.Collections.Generic;

namespace Scout.Explorer.Modules.Units.Grouping
{
    class QuadTreeNode
    {
        QuadTreeNode[] _nodes;
        QuadScreenArea _screenArea;
        IList<QuadItem> _units;

        public QuadTreeNode(QuadScreenArea screenArea, IList<QuadItem> units)
        {
            ScreenArea = screenArea;
            Units = units;
        }

        /// <summary>
        /// Units stays null here, and Nodes stays null in both constructors until assigned.
        /// </summary>
        public QuadTreeNode(QuadScreenArea screenArea)
        {
            ScreenArea = screenArea;
        }

        public QuadTreeNode[] Nodes { get { return _nodes; } set { _nodes = value; } }
        public QuadScreenArea ScreenArea { get { return _screenArea; } set { _screenArea = value; } }
        public IList<QuadItem> Units { get { return _units; } set { _units = value; } }

    }
}
