// Stand-in for the Scripting Runtime's Dictionary (scrrun.dll): a keyed collection, as VirtualView and its helper
// use it.
using System.Collections;
using System.Collections.Generic;

namespace Scripting
{
    public class Dictionary : IEnumerable
    {
        readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public int Count => items.Count;

        public dynamic this[object key]
        {
            get { return items.TryGetValue(key, out object item) ? item : null; }
            set { items[key] = value; }
        }

        public void Add(object key, object item) => items.Add(key, item);

        // like the Dictionary's For Each, the keys
        public IEnumerator GetEnumerator() => items.Keys.GetEnumerator();
    }
}
