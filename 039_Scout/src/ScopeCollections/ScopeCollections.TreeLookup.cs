/*
 * Holds a map from id to view model and a collection of view models. Each is stored and returned
 * exactly as given through its getter and setter pair, and nothing here ties the two together or
 * checks them for null.
 */
using System.Collections.Generic;

namespace ScopeCollections
{
    internal class TreeLookup<TEntityId, TEntityViewModel>
    {
        private IReadOnlyDictionary<TEntityId, TEntityViewModel> _lookupMap;
        private IReadOnlyCollection<TEntityViewModel> _itemList;

        public IReadOnlyDictionary<TEntityId, TEntityViewModel> GetLookupMap()
        {
            return _lookupMap;
        }

        public void SetLookupMap(IReadOnlyDictionary<TEntityId, TEntityViewModel> lookupMap)
        {
            _lookupMap = lookupMap;
        }

        public IReadOnlyCollection<TEntityViewModel> GetItemList()
        {
            return _itemList;
        }

        public void SetItemList(IReadOnlyCollection<TEntityViewModel> itemList)
        {
            _itemList = itemList;
        }
    }
}
