// Stand-in for Picker.ItemList<T> of the UI picker package (not shipped with the scripts): the
// serialized list of entries a Picker<TItem, TParam, TList> makes its items from (StringList derives
// from it).
using System;
using System.Collections.Generic;

namespace Picker
{
    [Serializable]
    public class ItemList<T>
    {
        public List<T> items = new List<T>();
    }
}
