using System.Collections.Generic;
using System.Dynamic;

namespace WelleTia.Common
{
    /// <summary>
    /// A dynamic object over a name-to-value map, reached by member (Configs.Param) or by index
    /// (Configs["Param"]). A name never set reads as null.
    /// </summary>
    public class ExtensionDynamicObject : DynamicObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            values.TryGetValue(binder.Name, out result);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            values[binder.Name] = value;
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            values.TryGetValue((string)indexes[0], out result);
            return true;
        }

        public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
        {
            values[(string)indexes[0]] = value;
            return true;
        }
    }
}
