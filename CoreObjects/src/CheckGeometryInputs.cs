/*
 * Validates a selection of numbered points and geometries before a geometry is built from it. Each
 * method first confirms through checkPointsExist that every selected number is present in the
 * point list, then applies its own count or type rule. It returns an empty string on success or a
 * resource message naming the problem. Numbers from Options.geometryStartingPointNumber up to
 * geometryEndingPointNumber refer to existing geometries, and subtracting the starting number
 * gives the geometry's index in the GeometryList, which is how plane types are looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreObjects.Properties;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Checks if the input points are sufficient
    /// for the calculation of the desired element
    /// </summary>
    public static class CheckGeometryInputs
    {
        public static string CheckPlaneInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            // Two selections are enough only when both fall in the range from
            // adapterStartingPointNumber up to, but not including, geometryStartingPointNumber;
            // any other selection needs at least three entries.
            if (selected.Count == 2)
                if(selected[0] >= Options.adapterStartingPointNumber && selected[0] < Options.geometryStartingPointNumber &&
                   selected[1] >= Options.adapterStartingPointNumber && selected[1] < Options.geometryStartingPointNumber)
                        return "";

            if (selected.Count < 3)
                return geometryResources.selectThreeOrMore;

            return "";
        }

        public static string CheckSphereInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            if (selected.Count < 4)
                return geometryResources.selectFourOrMore;

            return "";
        }

        public static string CheckCylinderInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            if (selected.Count < 5)
                return geometryResources.selectFiveOrMore;

            return "";
            
        }

        public static string CheckCircleInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            if (selected.Count < 4)
                return geometryResources.selectFourOrMore;

            // At least four entries including exactly one plane are needed, so three points plus
            // one plane pass. Geometries of other types in the selection are not counted, and two
            // planes fail.
            int countGeoPoints = 0;
            foreach (int i in selected.Where(x => (x >= Options.geometryStartingPointNumber && x < Options.geometryEndingPointNumber)))
            {
                if (geo[i - Options.geometryStartingPointNumber].typeCode == GeometryTypes.Plane)
                    countGeoPoints++;
            }

            if (countGeoPoints != 1)
                return geometryResources.SelectOnePlane;

            return "";
        }

        public static string CheckAngleInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            // Both entries must lie in the geometry range; their geometry types are not checked
            // here.
            if (selected.Where(x => (x >= Options.geometryStartingPointNumber && x < Options.geometryEndingPointNumber)).Count() != 2 || selected.Count != 2)
                return geometryResources.selectTwoGeometries;

            return "";
        }

        public static string CheckDistanceInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            if (selected.Count != 2)
                return geometryResources.selectTwo;

            return "";
        }

        public static string CheckPointProjectionInputs(List<int> selected, Points3DList pts, GeometryList geo)
        {
            if (!checkPointsExist(selected, pts))
                return geometryResources.unknownpoints;

            if (!(selected.Count == 2))
                return geometryResources.ProjectionPointPlane;

            // With exactly two entries, at least one plane is required; the other entry may be any
            // existing number, including a second plane.
            int countGeoPoints = 0;
            foreach (int i in selected.Where(x => (x >= Options.geometryStartingPointNumber && x < Options.geometryEndingPointNumber)))
            {
                if (geo[i - Options.geometryStartingPointNumber].typeCode == GeometryTypes.Plane)
                    ++countGeoPoints;
            }
            if (countGeoPoints < 1)
                return geometryResources.SelectOnePlane;

            return "";
        }

        /// <summary>
        /// Accepts two or three planes and nothing else; an empty selection fails. No existence
        /// check is made.
        /// </summary>
        public static string CheckInputsCutPlane(List<int> selected, Points3DList pts, GeometryList geometryList)
        {
            int geoCount = 0;

            foreach (int num in selected)
            {
                // Any entry outside the geometry range or of another type rejects the whole
                // selection at once, before the count is judged.
                if (num < Options.geometryStartingPointNumber || num  >= Options.geometryEndingPointNumber)
                    return geometryResources.MarkOnlyPlanes;

                if (geometryList[num - Options.geometryStartingPointNumber].typeCode != GeometryTypes.Plane)
                    return geometryResources.MarkOnlyPlanes;

                ++geoCount;
            }

            if (geoCount ==2 || geoCount ==3)
                return "";

            return geometryResources.MarkOnlyTwoPlanes;
        }

        public static bool checkPointsExist(List<int> selected, Points3DList pts)
        {
            // Intersect yields distinct numbers, so a duplicated selection also fails: selected
            // {3, 3} with point 3 present gives an intersect count of 1 against a count of 2. An
            // empty selection passes, as 0 equals 0.
            int intersect = selected.Intersect(pts.Select(x => x.Number)).Count();

            if(selected.Count != intersect)
                return false;

            return true;
        }
    }
}
