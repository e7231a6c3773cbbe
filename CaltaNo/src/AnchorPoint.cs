/*
 * Defines an OxyPlot point annotation that also carries an identifier, a persistence flag and a
 * grade value. The Create factory styles it as a circular orange-red marker, gives it a fresh Guid
 * and marks it non-persistent. Its X and Y can then be copied into a PointD or a DataPoint.
 */
using SelleTia;
using OxyPlot;
using OxyPlot.Annotations;
using System;

namespace CaltaNo
{
    public class AnchorPoint : PointAnnotation
    {
        public static readonly OxyColor DefaultColor = OxyColors.OrangeRed;

        public System.Guid Id { get; set; }

        public bool Persistent { get; set; }

        public double Grade { get; set; }

        public static AnchorPoint Create()
        {
            var point = new AnchorPoint
            {
                StrokeThickness = 2,
                Size = 4,
                Shape = MarkerType.Circle,
                Stroke = DefaultColor,
                Fill = DefaultColor,
                TextColor = OxyColors.Crimson,
                TextVerticalAlignment = OxyPlot.VerticalAlignment.Top
            };
            // A new Guid on each call keeps anchors apart by Id, even when two share the same X
            // and Y.
            point.Id = Guid.NewGuid();
            point.Persistent = false;

            return point;
        }

        public PointD ToPointD()
        {
            return new PointD(X, Y);
        }

        public DataPoint ToDataPoint()
        {
            return new DataPoint(X, Y);
        }
    }
}
