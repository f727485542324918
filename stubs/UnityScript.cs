// Stand-in for the UnityScript/Boo runtime that the converted scripts are written against:
// UnityScript.Lang.Array (an object list), RangeEnumerator and the Boo.Lang.Runtime namespace.
namespace UnityScript.Lang
{
    public class Array : System.Collections.Generic.List<object>
    {
    }
}

namespace Boo.Lang.Runtime
{
    // ManagerStage.cs names this namespace in a using and calls nothing in it.
    public static class RuntimeServices
    {
    }
}

/// <summary>
/// Counts from start up to, not including, end: the UnityScript "for (i in range(start, end))" loop.
/// </summary>
public class RangeEnumerator
{
    int now, end;

    public RangeEnumerator(int start, int end)
    {
        now = start - 1;
        this.end = end;
    }

    public bool MoveNext()
    {
        now++;
        return now < end;
    }
}
