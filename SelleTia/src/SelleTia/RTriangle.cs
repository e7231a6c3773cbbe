/*
 * Right triangle with angle C fixed at 90 degrees, so setting A or B sets the other to its
 * complement. Angles are in degrees. AB is the hypotenuse and BC is opposite A. Each Calculate
 * method stores the sides it uses and rounds its result to four decimals without changing the
 * angles.
 */
using System;

namespace SelleTia
{
    public class RTriangle
    {
        public double AB { get { return _lenAB; } }
        public double BC { get { return _lenBC; } }
        public double AC { get { return _lenAC; } }

        public double AngleA
        {
            get
            {
                return _angleA;
            }
            set
            {
                _angleA = value;
                _angleB = 90 - _angleA;
            }
        }

        public double AngleB
        {
            get
            {
                return _angleB;
            }
            set
            {
                _angleB = value;
                _angleA = 90 - _angleB;
            }
        }

        public double AngleC { get { return _angleC; } }

        private double _angleA;
        private double _angleB;
        private double _angleC;

        private double _lenAB;
        private double _lenBC;
        private double _lenAC;

        public RTriangle()
        {
            _angleC = 90;
        }

        /// <summary>
        /// An angle of 0 gives a zero sine and an infinite result.
        /// </summary>
        public double CalculateAB(double angleA, double BC)
        {
            var val = Math.Sin(angleA * Math.PI / 180.0);
            _lenAB = Math.Round((BC / val)*10000.0)/10000.0;
            _lenBC = BC;
            return _lenAB;
        }

        public double CalculateBC(double AngleA, double AB)
        {
            var val = Math.Sin(AngleA * Math.PI / 180.0);
            _lenBC = Math.Round((val * AB) * 10000.0) / 10000.0;
            _lenAB = AB;
            return _lenBC;
        }

        /// <summary>
        /// For A = 30 and AB = 10, BC becomes 5 and AC becomes 5 / tan 30 = 8.6603. AC is derived
        /// from the BC just stored, so this order of calls matters.
        /// </summary>
        public void CalculateAll(double angleA, double AB)
        {
            AngleA = angleA;
            _lenAB = AB;

            CalculateBC(_angleA, _lenAB);
            CalculateAC(_angleA, _lenBC);
        }
        public double CalculateAC(double AngleA, double BC)
        {
            var val = Math.Tan(AngleA * Math.PI / 180.0);
            _lenAC = Math.Round((BC / val) * 10000.0) / 10000.0;
            _lenBC = BC;
            return _lenAC;
        }
    }
}
