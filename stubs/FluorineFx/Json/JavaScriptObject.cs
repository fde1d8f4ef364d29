// Stand-in for FluorineFx's Json JavaScriptObject, which no registry serves: a string-keyed JSON object.
using System.Collections.Generic;

namespace FluorineFx.Json
{
    public class JavaScriptObject : Dictionary<string, object>
    {
    }
}
