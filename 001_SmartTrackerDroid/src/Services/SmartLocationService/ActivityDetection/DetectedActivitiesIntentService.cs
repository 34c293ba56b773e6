/*
 * Turns activity recognition results into a local broadcast. The intent service extracts the
 * detected activities from each incoming intent and sends the most probable one, plus the
 * runner-up when there is one, under the action DetectedActivityBroadcast. The binder and
 * connection classes let a client bind to the service, hold a reference to it and learn through an
 * event when the binding is made.
 */
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using System;
using System.Linq;
using SmartTracker.Common;
using SmartTracker.Droid.Services.SmartLocationService.EventDataManager;
using Android.Runtime;
using SmartTracker.Droid.Services.SmartLocationService.BackgroundService;

namespace SmartTracker.Droid.Services.SmartLocationService.ActivityDetection
{
	[Service(Exported = false)]
	public class DetectedActivitiesIntentService : IntentService
	{
        private IBinder binder;

        public DetectedActivitiesIntentService() : base("DetectedActivitiesIntentService") { }

		// Ao ser acionado realizara a ação de processar o Intent
		protected override void OnHandleIntent(Intent intent)
		{
			// Criar o indent de broadcast para enviar a informação desejada
			Intent localIntent = new Intent("DetectedActivityBroadcast");

			// Any failure is logged, and the broadcast still goes out carrying the exception
			// message along with whatever activity extras were added before the failure.
			try
            {
                // Todo o processo de reconheicmento de atividade do telefone
                ActivityRecognitionResult result = ActivityRecognitionResult.ExtractResult(intent);

                var primeiro = result.MostProbableActivity;

                localIntent.PutExtra("FirstDetectedActivities", primeiro);

                // The runner-up is the entry at index 1 after sorting by confidence, highest
                // first: confidences 70, 20 and 10 pick the 20. The sort is stable, so equal
                // confidences keep their original order.
                if (result.ProbableActivities.Count() > 1)
                {
                    DetectedActivity segundo = result.ProbableActivities.OrderByDescending(x=> x.Confidence)?.ToList()[1];
                    localIntent.PutExtra("SecondDetectedActivities", segundo);
                }

                // As atividades reconhecidas são enviadas em um Intent de broadcast
                LocalBroadcastManager.GetInstance(this)?.SendBroadcast(localIntent);


            }
            catch (Exception ex)
            {
                App.LogService.Info("Error in DetectedActivitiesIntentService.OnHandleIntent", ex);
                localIntent.PutExtra("Exception", ex.Message);
                LocalBroadcastManager.GetInstance(this)?.SendBroadcast(localIntent);
            }
        }

        public override IBinder OnBind(Intent intent)
        {
            App.LogService.Info("Client LocationService now bound to service");
            // Each bind creates a new binder pointing at this service and keeps it in the field.
            binder = new ActivityDetectorServiceBinder(this);
            return binder;
        }
        
    }

    public class ActivityDetectorServiceBinder : Binder
    {
        public ActivityDetectorServiceBinder(DetectedActivitiesIntentService service) { this.Service = service; }

        public DetectedActivitiesIntentService Service { get; }

        public bool IsBound { get; set; }
    }

    public class ActivityDetectorConnection : Java.Lang.Object, IServiceConnection
    {
        protected ActivityDetectorServiceBinder binder;

        /// <summary>
        /// The event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs> ServiceConnected = delegate { };

        public ActivityDetectorConnection(ActivityDetectorServiceBinder binder)
		{
            // A null argument leaves the field unset until a connection supplies a binder.
            if (binder != null)
                this.binder = binder;
        }

        public ActivityDetectorServiceBinder Binder { get => binder; set => binder = value; }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // Only a binder of this type, as handed out by OnBind, is accepted; anything else
            // leaves the state unchanged and raises no event.
            var serviceBinder = service as ActivityDetectorServiceBinder;
            App.LogService?.Info("ActivityDetectorConnection.OnServiceConnected called.");
            if (serviceBinder != null)
            {
                binder = serviceBinder;
                binder.IsBound = true;
                this.ServiceConnected(this, new ServiceConnectedEventArgs() { Binder = service });
            }
        }

        public void OnServiceDisconnected(ComponentName name) => binder.IsBound = false;
    }
}
