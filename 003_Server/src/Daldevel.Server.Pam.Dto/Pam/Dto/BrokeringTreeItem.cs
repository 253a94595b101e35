/*
 * A serializable tree node with an id, a display name, a username and a kind. Children nests
 * further nodes to form a hierarchy.
 */
using System;
using System.Collections.Generic;

namespace Daldevel.Server.ApiWrapper.Models.Pam.Dto
{
    using Device = Managers.Pam.Enums;

    [Serializable]
    public class BrokeringTreeItem
    {
        public BrokeringTreeItem()
        {
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public List<BrokeringTreeItem> Children { get; set; }

        public string DisplayName { get; set; }

        public Guid ItemId { get; set; }

        public Device.TreeItemType ItemType { get; set; }

        public string Username { get; set; }
    }
}
