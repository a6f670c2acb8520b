/*
 * Keeps scope tab descriptions keyed by their Guid Id while also remembering the order they were
 * registered in. Each dictionary entry holds its own linked-list node, so unregistering removes it
 * from both structures without scanning the list. GetAllTabs walks the linked list, so callers get
 * tabs in registration order. TabRegistered and TabUnregistered are raised synchronously, and only
 * after a change actually succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Manager.Scopes;

namespace Scout.Plugins.Core.Client.Manager
{
    public class ScopeTabRepository : IScopeTabRepository
    {
        #region Internal types

        /// <summary>
        /// Pairs a tab info with the node it occupies in linkedTabInfos, so a lookup by id also
        /// yields the node to remove.
        /// </summary>
        private class TabEntry
        {
            #region Constructor

            public TabEntry( ScopeTabInfo info )
            {
                Info = info;
            }

            #endregion

            #region Properties

            public ScopeTabInfo Info { get; private set; }

            public LinkedListNode<TabEntry> LinkedListNode { get; set; }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Holds exactly the same entries as linkedTabInfos; the two are always updated together.
        /// </summary>
        private readonly Dictionary<Guid, TabEntry> registeredTabInfos;

        private readonly LinkedList<TabEntry> linkedTabInfos;

        #endregion

        #region Constructor

        public ScopeTabRepository()
        {
            // Initialize the fields
            registeredTabInfos = new Dictionary<Guid, TabEntry>();
            linkedTabInfos = new LinkedList<TabEntry>();
        }

        #endregion

        #region IScopeTabRepository

        /// <inheritdoc />
        public event EventHandler<ScopeTabInfo> TabRegistered;

        /// <inheritdoc />
        public event EventHandler<ScopeTabInfo> TabUnregistered;

        /// <inheritdoc />
        public bool RegisterTab( ScopeTabInfo info )
        {
            // No tab info cannot be added
            if ( info == null )
            {
                return false;
            }

            // Already exist
            if ( registeredTabInfos.ContainsKey( info.Id ) )
            {
                // A duplicate id is rejected and the first registration stays in place.
                return false;
            }

            TabEntry linkedInfo = new TabEntry( info );

            UnregisterTab( info.Id );

            registeredTabInfos[ info.Id ] = linkedInfo;

            // The returned node is kept on the entry so UnregisterTab can unlink it directly.
            linkedInfo.LinkedListNode = linkedTabInfos.AddLast( linkedInfo );

            RaiseTabRegistered( info );

            return true;
        }

        /// <inheritdoc />
        public void UnregisterTab( Guid id )
        {
            TabEntry tabLinkedInfo;
            // Unknown ids are ignored and raise no event.
            if ( registeredTabInfos.TryGetValue( id, out tabLinkedInfo ) )
            {
                if ( registeredTabInfos.Remove( id ) )
                {
                    linkedTabInfos.Remove( tabLinkedInfo.LinkedListNode );

                    RaiseTabUnregistered( tabLinkedInfo.Info );
                }
            }
        }

        /// <inheritdoc />
        public ScopeTabInfo[] GetAllTabs()
        {
            // The capacity comes from the dictionary count, which equals the list length because
            // both hold the same entries.
            List<ScopeTabInfo> list = new List<ScopeTabInfo>( registeredTabInfos.Count );
            foreach ( TabEntry linkedInfo in linkedTabInfos )
            {
                list.Add( linkedInfo.Info );
            }
            return list.ToArray();
        }

        #endregion

        #region Helpers

        private void RaiseTabRegistered( ScopeTabInfo info )
        {
            // Copying to a local keeps a concurrent unsubscribe between the check and the call
            // from leaving a null handler.
            EventHandler<ScopeTabInfo> handler = TabRegistered;
            if ( handler != null )
                handler( this, info );
        }

        private void RaiseTabUnregistered( ScopeTabInfo info )
        {
            EventHandler<ScopeTabInfo> handler = TabUnregistered;
            if ( handler != null )
                handler( this, info );
        }

        #endregion
    }
}
