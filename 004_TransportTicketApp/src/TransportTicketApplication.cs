/*
 * Process-wide application object that keeps the user type, user, ticket, company and last
 * location in static properties. When it is constructed, it sets up logging, authentication,
 * language and JSON deserialization. It ties the location service to the app's visibility: the
 * service starts when the app comes to the foreground and stops when it goes to the background. It
 * also hands a receiver for provider-change broadcasts a callback that starts the service.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AndroidX.Lifecycle;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Code;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using RestSharp.Deserializers;
using TransportTicketApp.Code;
using TransportTicketApp.Pages;
using TransportTicketApp.Services;
using Application = Android.App.Application;
using Location = Android.Locations.Location;

namespace TransportTicketApp
{
    [Application]
    public class TransportTicketApplication : Application, ILifecycleObserver
    {
        private static TransportTicketUserType? _transportTicketUserType;
        public static TransportTicketUserType? TransportTicketUserType { get => _transportTicketUserType;
            set { 
                // Changing the type clears the current ticket, while setting the same value keeps
                // it. Setting null also clears the ticket but adds no log metadata.
                if (_transportTicketUserType != value) TransportTicket = null;
                _transportTicketUserType = value;
                if (value != null)
                    AccessContext.Logger.AddMetaData(new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"UserType",value?.ToString() },
                    });
            } }
        
        private static TransportTicketUser _transportTicketUser;
        public static TransportTicketUser TransportTicketUser { get => _transportTicketUser;
            set { _transportTicketUser = value;
                // Setting null leaves AccessContext.UId at the previous user's verification code.
                if(value != null)
                AccessContext.UId = value.VerificationCode; } }

        public static TransportTicket TransportTicket { get; set; }
        public static TransportTicketCompany TransportTicketCompany { get; set; }

        public static Location LastLocation { get; set; }

        protected TransportTicketApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // Init runs in the constructor, so the shared AccessContext is filled in before
            // OnCreate and before any activity starts.
            Init();
        }

        private void Init()
        {
            AccessContext.Logger = new LogManager(ApplicationContext);
            AccessContext.AuthMethod = new UidAuthMethod();
            AccessContext.Language = LanguageExtensions.GetCode(LanguageManager.CurrentLanguage);
            NServiceKitDeserializer.Instance = new NServiceKitJsonDeserializer();
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Registering as an observer of the process lifecycle makes OnAppForegrounded and
            // OnAppBackgrounded run when the app starts and stops.
            ProcessLifecycleOwner.Get().Lifecycle.AddObserver(this);
            var locationBroadcastReceiver = new LocationBroadcastReceiver(() => StartLocationService());
            var filter = new IntentFilter();
            filter.AddAction(LocationManager.ProvidersChangedAction);
            RegisterReceiver(locationBroadcastReceiver, filter);
        }

        [Lifecycle.Event.OnStop]
        [Java.Interop.Export]
        public void OnAppBackgrounded()
        {
            StopLocationService();
        }

        [Lifecycle.Event.OnStart]
        [Java.Interop.Export]
        public void OnAppForegrounded()
        {
            StartLocationService();
        }

        public static void StartLocationService()
        {
            // Any exception from starting the service is logged and swallowed, so callers such as
            // the splash location check never see it.
            try
            {
                var locationServiceIntent = new Intent(Application.Context.ApplicationContext, typeof(TransportAppLocationService));
                Application.Context.ApplicationContext.StartService(locationServiceIntent);
            }
            catch (System.Exception)
            {
                AccessContext.Logger.Log("Failed starting locationservice");
            }
        }

        public void StopLocationService()
        {
            // Unlike StartLocationService, this is an instance method and catches no exceptions.
            var locationServiceIntent = new Intent(this, typeof(TransportAppLocationService));
            StopService(locationServiceIntent);
        }
    }
}
