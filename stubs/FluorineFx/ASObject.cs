// Stand-in for FluorineFx's ASObject, which no registry serves: a string-keyed payload object.
using System.Collections.Generic;

namespace FluorineFx
{
    public class ASObject : Dictionary<string, object>
    {
        public ASObject()
        {
        }

        public ASObject(Dictionary<string, object> values)
            : base(values)
        {
        }
    }
}
