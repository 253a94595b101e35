/*
 * Holds application-wide static events, and the start-up, run and shutdown steps of the Android
 * services. DefaultInitialise calls ServiceInitializer.Initialize and then registers a
 * connection-type service for each entity kind in ServiceContainer. Run raises OnStarting and then
 * OnStarted, synchronously on the calling thread, so handlers subscribed after Run returns never
 * see those raises. Shutdown only terminates OpenedConnectionManager. ServiceStartedArgs wraps the
 * service that RaiseServiceStarted hands to OnServiceStarted subscribers.
 */
using System;
using System.Threading;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Provides a list of available services
    /// </summary>
    public class ServiceMediator
    {
        /// <summary>
        /// Backing delegates for the three events: null while nobody is subscribed, replaced whole
        /// by the accessors, and read directly by the raise methods.
        /// </summary>
        private static ServiceStartedHandler _onServiceStarted;
        private static EventHandler _onStarted;
        private static EventHandler _onStarting;

        /// <summary>
        /// Occurs when a service is started.
        /// </summary>
        public static event ServiceStartedHandler OnServiceStarted
        {
            // Lock-free subscribe: take a snapshot, build a new combined delegate, and store it
            // only if the field still holds the snapshot. For example, if threads A and B both
            // read X, A stores X+a, and B's CompareExchange finds X+a instead of X. B then gets
            // X+a back and loops to combine X+a with b, so neither handler is lost.
            add
            {
                ServiceStartedHandler newEventHandler;
                ServiceStartedHandler currentEventHandler = _onServiceStarted;
                ServiceStartedHandler tempHandler;

                do
                {
                    tempHandler = currentEventHandler;
                    newEventHandler = (ServiceStartedHandler)Delegate.Combine(tempHandler, value);
                    currentEventHandler = Interlocked.CompareExchange(ref _onServiceStarted, newEventHandler, tempHandler);
                }
                while (currentEventHandler != tempHandler);
            }
            // Same compare-and-swap loop using Delegate.Remove. Removing a handler that was never
            // added leaves the delegate unchanged, and removing the only handler sets the field to
            // null.
            remove
            {
                ServiceStartedHandler newEventHandler;
                ServiceStartedHandler currentEventHandler = _onServiceStarted;
                ServiceStartedHandler tempHandler;

                do
                {
                    tempHandler = currentEventHandler;

                    newEventHandler = (ServiceStartedHandler)Delegate.Remove(tempHandler, value);

                    currentEventHandler = Interlocked.CompareExchange(ref _onServiceStarted, newEventHandler, tempHandler);
                }
                while (currentEventHandler != tempHandler);
            }
        }

        /// <summary>
        /// Occurs when the rdm application is started.
        /// </summary>
        public static event EventHandler OnStarted
        {
            // Identical compare-and-swap subscribe as OnServiceStarted, applied to the OnStarted
            // backing field.
            add
            {
                EventHandler newEventHandler;
                EventHandler currentEventHandler = _onStarted;
                EventHandler tempHandler;

                do
                {
                    tempHandler = currentEventHandler;
                    newEventHandler = (EventHandler)Delegate.Combine(tempHandler, value);
                    currentEventHandler = Interlocked.CompareExchange(ref _onStarted, newEventHandler, tempHandler);
                }
                while (currentEventHandler != tempHandler);
            }
            // Unsubscribe retries until no other thread has changed the field between the read and
            // the swap.
            remove
            {
                EventHandler newEventHandler;
                EventHandler currentEventHandler = _onStarted;
                EventHandler tempHandler;

                do
                {
                    tempHandler = currentEventHandler;

                    newEventHandler = (EventHandler)Delegate.Remove(tempHandler, value);

                    currentEventHandler = Interlocked.CompareExchange(ref _onStarted, newEventHandler, tempHandler);
                }
                while (currentEventHandler != tempHandler);
            }
        }

        /// <summary>
        /// Occurs when the rdm application is starting.
        /// </summary>
        public static event EventHandler OnStarting
        {
            // Identical compare-and-swap subscribe, applied to the OnStarting backing field.
            add
            {
                EventHandler newEventHandler;
                EventHandler currentEventHandler = _onStarting;
                EventHandler tempHandler;

                do
                {
                    tempHandler = currentEventHandler;
                    newEventHandler = (EventHandler)Delegate.Combine(tempHandler, value);
                    currentEventHandler = Interlocked.CompareExchange(ref _onStarting, newEventHandler, tempHandler);
                }
                while (currentEventHandler != tempHandler);
            }
            // Unsubscribe for OnStarting. When the last handler is removed, the field becomes
            // null, so OnRDM_Starting raises nothing.
            remove
            {
                EventHandler newEventHandler;
                EventHandler currentEventHandler = _onStarting;
                EventHandler tempHandler;

                do
                {
                    tempHandler = currentEventHandler;

                    newEventHandler = (EventHandler)Delegate.Remove(tempHandler, value);

                    currentEventHandler = Interlocked.CompareExchange(ref _onStarting, newEventHandler, tempHandler);
                }
                while (currentEventHandler != tempHandler);
            }
        }

        /// <summary>
        /// Defaults the initialise.
        /// </summary>
        public static void DefaultInitialise()
        {
            // ServiceInitializer.Initialize runs before any connection-type service is registered.
            Initialise();

            RegisterSupportedConnectionTypes();
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public static void Run()
        {
            // Starting is always raised before Started, and each call to Run raises both again.
            OnRDM_Starting();
            OnRDM_Started();
        }

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public static void Shutdown()
        {
            // Raises no event: it only terminates OpenedConnectionManager.
            OpenedConnectionManager.Terminate();
        }

        private static void OnConnectionServiceChanged()
        {
        }

        private static void Initialise()
        {
            ServiceInitializer.Initialize();
        }

        /// <summary>
        /// Called when [connection service initialising].
        /// </summary>
        /// <param name="connectionClient">The connection client.</param>
        private static void OnConnectionServiceInitialising(IBaseClient connectionClient)
        {
            OnConnectionServiceChanged();
        }

        /// <summary>
        /// Called when [service started].
        /// </summary>
        /// <param name="theService">The theService.</param>
        private static void RaiseServiceStarted(IService theService)
        {
            // The null-conditional operator reads the field once, so a concurrent removal of the
            // last handler cannot cause a null invocation. Handlers receive only the wrapped
            // service, with no sender argument.
            _onServiceStarted?.Invoke(new ServiceStartedArgs(theService));
        }

        /// <summary>
        /// Called when [RDM started].
        /// </summary>
        private static void OnRDM_Started()
        {
            // The sender is null because the event is static and has no owning instance.
            _onStarted?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [RDM starting].
        /// </summary>
        private static void OnRDM_Starting()
        {
            // Same pattern as OnRDM_Started, with a null sender and empty arguments.
            _onStarting?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Registers the supported connection types.
        /// </summary>
        private static void RegisterSupportedConnectionTypes()
        {
            // connection services registration
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<ConnectionType, Business.ConnectionTypeDescriptor>), new ConnectionTypeService());
            // Each registration keys a newly created service instance by a closed generic
            // interface type. That type pairs an entity type with its descriptor type, so each
            // entity kind resolves to its own service.
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<GroupConnectionType, Business.GroupConnectionTypeDescriptor>), new GroupConnectionTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<ContactConnectionType, Business.ContactTypeDescriptor>), new ContactTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<DataEntryConnectionType, Business.DataEntryConnectionTypeDescriptor>), new DataEntryConnectionTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<CredentialResolverConnectionType, Business.CredentialResolverConnectionTypeDescriptor>), new CredentialTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<SessionToolConnectionType, Business.SessionToolConnectionTypeDescriptor>), new SessionToolConnectionTypeService());
            // The document service is taken from the ServiceStack namespace, unlike the other
            // registrations.
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<DocumentConnectionType, Business.DocumentTypeDescriptor>), new ServiceStack.DocumentTypeService());
        }
    }

    /// <summary>
    /// Service started directive
    /// </summary>
    public class ServiceStartedArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor and exposed read-only through Service.
        /// </summary>
        private IService _theService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceStartedArgs"/> class.
        /// </summary>
        /// <param name="theService">The theService.</param>
        public ServiceStartedArgs(IService theService)
        {
            _theService = theService;
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <value>The service.</value>
        public IService Service => _theService;
    }
}
