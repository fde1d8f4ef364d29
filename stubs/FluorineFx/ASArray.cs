// Stand-in for FluorineFx's ASArray, which no registry serves: a list of payload values.
using System.Collections.Generic;

namespace FluorineFx
{
    public class ASArray : List<object>
    {
        public ASArray()
        {
        }

        public ASArray(object[] values)
            : base(values)
        {
        }
    }
}
