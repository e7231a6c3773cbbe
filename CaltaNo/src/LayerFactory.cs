/*
 * Copies layers through their own Clone; KmlLayer and ImageLayer use MemberwiseClone, so each copy
 * shares Shapes with its source.
 */
using SelleTia;
using SelleTia.Serialization;
using Android.Net;

namespace CaltaNo
{
    public static class LayerFactory
    {
        public static KmlLayer CopyLayer(KmlLayer layer)
        {
            return (KmlLayer)layer.Clone();
        }

        public static Layer CopyLayer(Layer layer)
        {
            return (Layer)layer.Clone();
        }
    }
}
