// Stand-in for FluorineFx's Json JavaScriptArray, which no registry serves: a list of JSON values.
using System.Collections.Generic;

namespace FluorineFx.Json
{
    public class JavaScriptArray : List<object>
    {
    }
}
