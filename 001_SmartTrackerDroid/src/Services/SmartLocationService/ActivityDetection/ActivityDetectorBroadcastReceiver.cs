using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Location;
using Android.Support.V4.Content;
using Android.Util;
using Android.Runtime;
using SmartTracker.Droid.Services.SmartLocationService.BackgroundService;

namespace SmartTracker.Droid.Services.SmartLocationService.ActivityDetection
{
	/// <summary>
	/// OnReceiveImpl has no default, so a broadcast that arrives before it is assigned throws a
	/// NullReferenceException in OnReceive.
	/// </summary>
	[IntentFilter(new string[] { Intent.ActionBootCompleted })]
	public class ActivityDetectorBroadcastReceiver : BroadcastReceiver
	{
		// Objeto referente ao evento que consegue todos os objetos em qualquer caso.
		public Action<Context, Intent> OnReceiveImpl { set; get; }        
		// Quando for recebido algum broadcast é acionada a chamando da função que ira tratar os objetos recebidos
		public override void OnReceive(Context context, Intent intent) => OnReceiveImpl(context, intent);
    }
}
