// Stand-in for the Google Maps Android API: com.google.android.gms.maps.CameraUpdate as Xamarin
// binds it (Android.Gms.Maps.CameraUpdate), written from the app's calls.
using System;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    /// <summary>
    /// A camera move, made by CameraUpdateFactory and carried out by GoogleMap.MoveCamera.
    /// </summary>
    public sealed class CameraUpdate : Java.Lang.Object
    {
        private readonly Func<CameraPosition, CameraPosition> _Move;

        internal CameraUpdate(Func<CameraPosition, CameraPosition> move)
        {
            _Move = move;
        }

        /// <summary>
        /// The camera after the move from the given one.
        /// </summary>
        internal CameraPosition ApplyTo(CameraPosition camera)
        {
            return _Move(camera);
        }
    }
}
