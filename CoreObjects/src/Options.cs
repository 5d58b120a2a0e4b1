/*
 * Holds process-wide static settings: display names for two point types, starting numbers for
 * point ranges, two material factories, a fixed palette table, and two plug-in type lists searched
 * by the lookup methods. Both lookups scan their list in order and return the first match or null.
 * Each lookup needs its list assigned first, since both list fields start as null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public static class Options
    {
        public static string AdapterPointTypeString { get { return "Adapter Point"; } }
        public static string ObstacleTypeString { get { return "Obstacle"; } }
        /// <summary>
        /// The numbers rise from reserved (1024) through manual (1050) and adapter (1200) to the
        /// geometry range of 1500 to 2000. They are public fields, so any code can change them at
        /// run time.
        /// </summary>
        public static int geometryStartingPointNumber = 1500;
        public static int geometryEndingPointNumber = 2000;
        public static int adapterStartingPointNumber = 1200;
        public static int manualPointsStartingNumber = 1050;
        public static int reservedPointsStartingNumber = 1024;

        /// <summary>
        /// Each read builds a new DiffuseMaterial, so two reads never return the same instance.
        /// </summary>
        public static DiffuseMaterial selectedMaterial { get { return new DiffuseMaterial(Brushes.Magenta); } }
        public static DiffuseMaterial uncoloredMaterial { get { return new DiffuseMaterial(Brushes.DarkGray); } }

        public static ICollection<Type> plugInClasses;
        public static ICollection<Type> generalPlugInClasses;

        /// <summary>
        /// A table of 100 rows with three values each, all between 0 and 1. The row index must stay
        /// within 0 to 99 and the column index within 0 to 2, or the array access throws.
        /// </summary>
        public static double[,] arrowPalette = new double[,] { {0, 0, 0.52 }, {  0,  0, 0.56 }, { 0,  0, 0.6 },{ 0,	0	,0.64},
{0	,0	,0.68},
{0	,0	,0.72},
{0	,0	,0.76},
{0	,0	,0.8},
{0	,0	,0.84},
{0	,0	,0.88},
{0	,0	,0.92},
{0	,0	,0.96},
{0	,0	,1},
{0	,0.04	,1},
{0	,0.08	,1},
{0	,0.12	,1},
{0	,0.16	,1},
{0	,0.2	,1},
{0	,0.24	,1},
{0	,0.28	,1},
{0	,0.32	,1},
{0	,0.36	,1},
{0	,0.4	,1},
{0	,0.44	,1},
{0	,0.48	,1},
{0	,0.52	,1},
{0	,0.56	,1},
{0	,0.6	,1},
{0	,0.64	,1},
{0	,0.68	,1},
{0	,0.72	,1},
{0	,0.76	,1},
{0	,0.8	,1},
{0	,0.84	,1},
{0	,0.88	,1},
{0	,0.92	,1},
{0	,0.96	,1},
{0	,1	,1},
{0.04	,1	,0.96},
{0.08	,1	,0.92},
{0.12	,1	,0.88},
{0.16	,1	,0.84},
{0.2	,1	,0.8},
{0.24	,1	,0.76},
{0.28	,1	,0.72},
{0.32	,1	,0.68},
{0.36	,1	,0.64},
{0.4	,1	,0.6},
{0.44	,1	,0.56},
{0.48	,1	,0.52},
{0.52	,1	,0.48},
{0.56	,1	,0.44},
{0.6	,1	,0.4},
{0.64	,1	,0.36},
{0.68	,1	,0.32},
{0.72	,1	,0.28},
{0.76	,1	,0.24},
{0.8	,1	,0.2},
{0.84	,1	,0.16},
{0.88	,1	,0.12},
{0.92	,1	,0.08},
{0.96	,1	,0.04},
{1	,	1	,0},
{1	,	0.96	,0},
{1	,	0.92	,0},
{1	,	0.88	,0},
{1	,	0.84	,0},
{1	,	0.8	,0},
{1	,	0.76	,0},
{1	,	0.72	,0},
{1	,	0.68	,0},
{1	,	0.64	,0},
{1	,	0.6	,0},
{1	,	0.56	,0},
{1	,	0.52	,0},
{1	,	0.48	,0},
{1	,	0.44	,0},
{1	,	0.4	,0},
{1	,	0.36	,0},
{1	,	0.32	,0},
{1	,	0.28	,0},
{1	,	0.24	,0},
{1	,	0.2	,0},
{1	,	0.16	,0},
{1	,	0.12	,0},
{1	,	0.08	,0},
{1	,	0.04	,0},
{1	,	0	,0},
{0.96	,0	,0},
{0.92	,0	,0},
{0.88	,0	,0},
{0.84	,0	,0},
{0.8	,0	,0},
{0.76	,0	,0},
{0.72	,0	,0},
{0.68	,0	,0},
{0.64	,0	,0},
{0.6	,0	,0},
{0.56	,0	,0},
{0.52	,0	,0}  };


        public static Type getPlugInClasstype(string IClassname)
        {
            foreach (Type tClass in plugInClasses)
            {
                // GetInterface matches the interface by name, so the first type in the
                // collection's order that implements it wins.
                if (tClass.GetInterface(IClassname) != null)
                    return tClass;
            }
            return null;
        }

        public static Type getGeneralPlugInClasstype(string fullName)
        {
            foreach (Type tClass in generalPlugInClasses)
            {
                // Uses an ordinal full-name comparison, so case and namespace must match exactly.
                if (tClass.FullName == fullName)
                    return tClass;
            }
            return null;
        }
    }
}
