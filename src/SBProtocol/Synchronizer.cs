using System;
using System.Collections.Generic;
using System.Linq;

namespace SBProtocol
{
    public enum ItemAction { Add, Remove }

    public class Synchronizer<ItemType, IdentityType>
    {

        IEnumerable<ItemType> masterItems;
        IEnumerable<ItemType> slaveItems;
        Func<ItemType, IdentityType> getItemId;
        /// <summary>
        /// given two lists of items and a function to return the 'identity'
        /// of each item, synchronize the two lists such that master === slave
        /// given an action to perform on each add/remove item
        /// given optionally a function to perform on an update
        /// </summary>
        /// <param name="master"></param>
        /// <param name="slave"></param>
        /// <param name="GetItemId"></param>
        public Synchronizer(IEnumerable<ItemType> master, IEnumerable<ItemType> slave, Func<ItemType, IdentityType> GetItemId)
        {
            masterItems = master;
            slaveItems = slave;
            getItemId = GetItemId;
        }

        public void SyncItems(Action<ItemAction, ItemType> act, 
            Action<ItemType,ItemType> updateDeleg=null)
        {
            if (masterItems == null || slaveItems == null) return;

            if (act == null) throw new Exception("act cant be null!" );
            try
            {
                List<ItemType> NewItems = masterItems.ToList();
                List<ItemType> SlaveList = slaveItems.ToList();
                //get all master master items
                var MasterIdentities = from a in NewItems select GetId(a);
                var SlaveIdentities = from a in SlaveList select GetId(a);
                //list of ids that should remain when done
                var ItemsCommon = MasterIdentities.Intersect(SlaveIdentities);
                var ItemsChanged = MasterIdentities.Except(ItemsCommon);
                var ItemsRemoved = SlaveIdentities.Except(ItemsCommon);
                //new items that dont exist in the slave list
                var ItemsAdded = (from a in NewItems
                                  where ItemsChanged.Contains(GetId(a))
                                  select a).ToList();
                //old Items, that are gone now
                var OldItems = from a in SlaveList
                               where ItemsRemoved.Contains(GetId(a))
                               select a;
                if (act != null)//so if Remove, then remove
                {
                    foreach (var item in OldItems) { act(ItemAction.Remove, item); }
                }
                if (act != null)
                    foreach (var item in ItemsAdded)
                    {
                        if (item == null) throw new Exception("NULL item detected in add list " + GetType().Name);
                        act(ItemAction.Add, item);
                    }

                if (updateDeleg != null)
                {
                    Dictionary<IdentityType,ItemType> OldLookup = new Dictionary<IdentityType, ItemType>();
                    foreach (var item in slaveItems)
                    {
                        if (item == null) throw new Exception("NULL item detected in oldlist " + GetType().Name);
                        OldLookup.Add(getItemId(item), item);
                    }
                    if (updateDeleg != null)
                    {
                        foreach (var item in masterItems)
                        {
                            if (item == null) throw new Exception("NULL item detected in newitemlist " + GetType().Name);
                            if (OldLookup.ContainsKey(getItemId(item)))
                            {
                                var OldItem = OldLookup[getItemId(item)];
                                updateDeleg(item, OldItem);
                            }
                        }
                    }
                }
            }
            catch(Exception re)
            {
                throw new Exception("Sync Err in " + GetType().Name + " " +re.Message, re);
            }
        }

        IdentityType GetId(ItemType a)
        {
            return getItemId(a);//func delegate
        }
    }
}
