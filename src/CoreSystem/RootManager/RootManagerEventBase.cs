using System.Collections.Generic;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// Base of the node event classes. RootManager calls callFunction with
    /// {RootManagerSaveSet, RootManagerDataNode, EventType, int previous result}; the state is
    /// kept here for the called method, then the event text is evaluated.
    /// </summary>
    public class RootManagerEventBase : EventClassBase
    {
        protected RootManagerSaveSet _savenode;
        protected RootManagerDataNode _node;
        /// <summary>The node's options.</summary>
        protected string[] _option;

        public RootManagerEventBase()
        {
        }

        public override object callFunction(string name, params object[] arg)
        {
            _savenode = (arg.Length > 0) ? arg[0] as RootManagerSaveSet : null;
            _node = (arg.Length > 1) ? arg[1] as RootManagerDataNode : null;
            _option = (_node != null && _node.options != null) ? _node.options.ToArray() : new string[0];
            return ExecNcalc(name);
        }
    }
}
