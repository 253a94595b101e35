using System;
using System.Collections.Generic;
using Core.Platform;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The settings kept beside the options in their own file: state of the lists, ignored messages, keys and
    /// identifiers of this installation. Saving the states of the lists can be suspended while a data source changes.
    /// </summary>
    [Serializable]
    public class OptionExtension
    {
        private readonly List<IgnoredSystemMessageInfo> ignoredSystemMessageList = new List<IgnoredSystemMessageInfo>();
        private readonly List<string> ignoredNotificationList = new List<string>();
        private readonly List<string> onePasswordWebRememberMeList = new List<string>();
        private readonly List<string> openedNodeListByDataSource = new List<string>();
        private readonly List<string> quickConnect = new List<string>();
        private int saveStatesDisabledCount;
        private string uuid;

        public string ConnectionLocalOverrides { get; set; }

        public string HttpBrowserLinkerApplicationKey { get; set; }

        public List<IgnoredSystemMessageInfo> IgnoredSystemMessageList
        {
            get { return this.ignoredSystemMessageList; }
        }

        public List<string> IgnoredNotificationList
        {
            get { return this.ignoredNotificationList; }
        }

        public string MobPortID { get; set; }

        public List<string> OnePasswordWebRememberMeList
        {
            get { return this.onePasswordWebRememberMeList; }
        }

        public List<string> OpenedNodeListByDataSource
        {
            get { return this.openedNodeListByDataSource; }
        }

        public List<string> QuickConnect
        {
            get { return this.quickConnect; }
        }

        public HostValue SelectHostByOptionMac { get; set; }

        public bool UseOpenGL_VNCMac { get; set; }

        /// <summary>
        /// The identifier of this installation, made the first time it is asked for.
        /// </summary>
        public string UUID
        {
            get
            {
                if (string.IsNullOrEmpty(this.uuid))
                {
                    this.uuid = Guid.NewGuid().ToString();
                }

                return this.uuid;
            }
            set { this.uuid = value; }
        }

        public bool UUIDRegistered { get; set; }

        public void DisableSaveStates()
        {
            this.saveStatesDisabledCount++;
        }

        public void EnableSaveStates()
        {
            if (this.saveStatesDisabledCount > 0)
            {
                this.saveStatesDisabledCount--;
            }
        }
    }
}
