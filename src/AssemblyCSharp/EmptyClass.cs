/*
 * Declares an empty class in the AssemblyCSharp namespace, with no members or behavior.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    public class EmptyClass
    {
    }
}
