/*
 * Event data that carries the error message when an ad fails to load.
 */
using System;

namespace GoogleMobileAds.Api {
   public class AdFailedToLoadEventArgs : EventArgs {
     public string Message { get; set; }
   }
}
