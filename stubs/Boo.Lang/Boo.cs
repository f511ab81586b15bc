// Stands in for Boo.Lang's Hash and ICallable.
using System.Collections;

namespace Boo.Lang
{
    public interface ICallable { object Call(object[] args); }

    public class Hash : Hashtable
    {
    }
}
