/*
 * Stores a list of control points and evaluates a piecewise Hermite curve through them, open or
 * closed, in the world space of this object's transform. Each curve i runs from point i to point
 * i+1, and on a closed loop the last curve wraps back to point 0; its tangents come from the
 * neighbouring points. CalculateLength samples every curve at its point's IntervalCount and
 * records sample positions and running distances on each point. It also caches the total in
 * length. Every setter and point edit re-runs it, and GetPointInterpolated and
 * GetPointConstantSpeed use those cached distances to turn a normalised t into a curve index and a
 * local t.
 */
using Briteto.Util;
using System;
using UnityEngine;

namespace Briteto
{
    [System.Serializable]
    public class HermiteSpline : BritetoBehaviour
    {
        [SerializeField] private Quaternion[] controlPointRotations;

        [SerializeField] private Vector3[] controlPointPositions;

        [SerializeField] private int[] controlPointIntervalCounts;

        [SerializeField] [Range(0.0f, 1.0f)] private float[] controlPointTensions;

        [SerializeField] private bool loop;

        [SerializeField] private bool constantSpeed;

        [SerializeField] private bool snapIntervalPositionsToCollision;

        [SerializeField] private string collisionLayersToTest = "Default";

        /// <summary>
        /// Per-point pose, sample count and tension, plus the cached distances that CalculateLength
        /// fills in; the data for curve i is written onto point i.
        /// </summary>
        [HideInInspector] [SerializeField] private HermiteSplineControlPointData[] controlPointData;

        /// <summary>
        /// Total sampled length of all curves in world units, as last measured by CalculateLength.
        /// </summary>
        [HideInInspector] [SerializeField] private float length;       

        /// <summary>
        /// An open spline with N points has N-1 curves; a closed loop adds the curve from the last
        /// point back to the first, giving N.
        /// </summary>
        public int CurveCount
        {
            get
            {
                return !loop ? controlPointData.Length - 1 : controlPointData.Length;
            }
        }
        public int ControlPointCount
        {
            get
            {
                return controlPointData.Length;
            }
        }
        /// <summary>
        /// There is one tension per control point, so this equals ControlPointCount.
        /// </summary>
        public int ControlPointTensionCount
        {
            get
            {
                return controlPointData.Length;
            }
        }
        /// <summary>
        /// Returns the live array, so edits to its elements bypass the setters and leave the cached
        /// lengths stale until CalculateLength runs; AddPoint and RemovePoint replace the array
        /// through Array.Resize, so a reference held from here goes out of date.
        /// </summary>
        public HermiteSplineControlPointData[] ControlPointData
        {
            get
            {
                return controlPointData;
            }
        }     
        public float Length
        {
            get
            {
                return length;
            }
        }
        public bool HasConstantSpeed
        {
            get
            {
                return constantSpeed;
            }
        }
        public bool IsClosedLoop
        {
            get
            {
                return loop;
            }
        }        
        protected override void OnEnable()
        {
        }
        protected override void OnDisable()
        {
        }

        /// <summary>
        /// Re-measures afterwards because tension is an input to every evaluated point.
        /// </summary>
        public void ResetControlPointTensions()
        {
            for (int i = 0; i < controlPointData.Length; ++i)
            {
                controlPointData[i].Tension = 1.0f;
            }
            CalculateLength();
        }        
        
        /// <summary>
        /// Rebuilds a default open spline of four points 10 units apart along local z (0, 10, 20,
        /// 30), each with this object's rotation, 10 intervals and tension 1.
        /// </summary>
        public void Reset()
        {
            controlPointData = new HermiteSplineControlPointData[4];
            for (int i = 0; i < controlPointData.Length; ++i)
            {
                HermiteSplineControlPointData newPoint = new HermiteSplineControlPointData();
                newPoint.Rotation = transform.rotation;
                newPoint.Position = new Vector3(0, 0, 10 * i);
                newPoint.IntervalCount = 10;
                newPoint.Tension = 1.0f;
                controlPointData[i] = newPoint;
            }
            loop = false;
            constantSpeed = false;
            snapIntervalPositionsToCollision = false;
            collisionLayersToTest = "Default";
            // Length is measured after loop and snap are cleared, so the cached lengths match
            // the open, unsnapped spline.
            CalculateLength();
        }

        /// <summary>
        /// Like every setter here, this re-runs CalculateLength over the whole spline, including
        /// raycasts when snapping is on, so editing many points costs one full re-measure per call.
        /// Indexes are not checked; outside 0..ControlPointCount-1 the array access throws.
        /// </summary>
        public void SetControlPointRotation(int index, Quaternion controlPointRotation)
        {
            controlPointData[index].Rotation = controlPointRotation;
            CalculateLength();
        }
        public Quaternion GetControlPointRotation(int index)
        {
            return controlPointData[index].Rotation;
        }

        public void SetControlPointPosition(int index, Vector3 controlPointPosition)
        {
            controlPointData[index].Position = controlPointPosition;
            CalculateLength();
        }
        public Vector3 GetControlPointPosition(int index)
        {
            return controlPointData[index].Position;
        }
        public void SetControlPointIntervalCount(int index, int intervalCount)
        {
            controlPointData[index].IntervalCount = intervalCount;
            CalculateLength();
        }
        public int GetControlPointIntervalCount(int index)
        {
            return controlPointData[index].IntervalCount;
        }

        public void SetControlPointTension(int index, float tension)
        {
            controlPointData[index].Tension = tension;
            CalculateLength();
        }
        public float GetControlPointTension(int index)
        {
            return controlPointData[index].Tension;
        }  
        


        /// <summary>
        /// Picks the evaluator by the constantSpeed flag; both read t as a fraction of the cached
        /// total length.
        /// </summary>
        public Vector3 GetPoint(float t)
        {
            Vector3 retVal = Vector3.zero;
            if (!constantSpeed)
            {
                retVal = GetPointInterpolated(t);
            }
            else
            {
                retVal = GetPointConstantSpeed(t);
            }
            return retVal;
        }

        public Vector3 GetPoint(int curveIndex, float t)
        {
            Vector3 tangent1;
            Vector3 tangent2;
            return GetPoint(curveIndex, t, out tangent1, out tangent2);
        }

        // Used as one control point, and one control tangent
        public Vector3 GetPoint(int curveIndex, float t, out Vector3 tangent1, out Vector3 tangent2)
        {
            // Indexes 1, 0, 2 and 3 are the previous, start, end and following points of the
            // curve; the start and end points are interpolated, and the outer pair only shapes the
            // tangents.
            int curveIndex0 = curveIndex;
            int curveIndex1 = curveIndex0 - 1;
            int curveIndex2 = curveIndex0 + 1;
            int curveIndex3 = curveIndex0 + 2;

            // Determine whether the inputs are valid
            // We need to pick the correct set of four control points
            // to use for evaluating the spline at the given t.
            if (!loop)
            {
                // An open spline clamps neighbours at its ends, so the first curve's incoming
                // tangent is P1 - P0 and the last curve's outgoing tangent is P[N-1] - P[N-2].
                // With 4 points, curve 0 uses indexes 0, 0, 1 and 2.
                if (curveIndex1 < 0)
                    curveIndex1 = 0;

                if (curveIndex2 >= ControlPointCount)
                    curveIndex2 = ControlPointCount - 1;

                if (curveIndex3 >= ControlPointCount)
                    curveIndex3 = ControlPointCount - 1;
            }
            else
            {
                // A closed loop wraps instead: with 4 points, curve 3 uses 2 as previous, 0 as end
                // and 1 as following, and curve 0 uses 3 as previous. The count is subtracted only
                // once, so curveIndex must lie within 0..ControlPointCount-1.
                if (curveIndex1 < 0)
                    curveIndex1 = ControlPointCount - 1;

                if (curveIndex2 >= ControlPointCount)
                    curveIndex2 -= ControlPointCount;

                if (curveIndex3 >= ControlPointCount)
                    curveIndex3 -= ControlPointCount;
            }

            // Variables for the output.
            Vector3 retVal = Vector3.zero;
            float tensionValue = 1.0f;

            // Calculate the tangent values for the two control points (P0 and P3).
            // P0 & P3 are a point and a handle in 3D world space, so we need to
            // evaluate the difference in the position of the handle, to where and in
            // what direction we want our curve to be influenced.
            tangent1 = controlPointData[curveIndex2].Position - controlPointData[curveIndex1].Position;
            tangent2 = controlPointData[curveIndex3].Position - controlPointData[curveIndex0].Position;

            // The tension of the curve's start point applies to the whole curve.
            tensionValue = controlPointData[curveIndex0].Tension;

            // Evaluate the curve using our position in world space, our handle's directions in world space, the current position
            // along the segment and the current tension value.
            retVal = transform.TransformPoint(Hermite.EvaluatePoint(controlPointData[curveIndex0].Position, controlPointData[curveIndex2].Position, tangent1, tangent2, t, tensionValue));

            // The out tangents are local-space position differences, unlike the returned point,
            // which TransformPoint has moved into world space.
            return retVal;
        }

        public Vector3 GetPointInterpolated(float t)
        {
            // Converts t to a distance q = t * length, finds the first curve whose cumulative end
            // distance reaches q, and rescales q into that curve's local t. With curve lengths 10,
            // 20 and 30 (cumulative 10, 30, 60), t = 0.25 gives q = 15, curve 1 and local t = 1 -
            // (30 - 15) / 20 = 0.25. The local t is linear in sampled distance, not in the curve's
            // parameter, so equal steps only approximate equal distances within a curve.
            int curveIndex = 0;
            // With no point data there is no curve, so the spline's own origin is returned.
            if (controlPointData == null)
            {
                return transform.position;
            }

            // Ensure we are alwasy using a normalised value for t.
            while (t > 1.0f)
                t--;
            // Values above 1 wrap on both kinds of spline: 1.5 becomes 0.5, and exactly 1 is kept.
            // Negative values wrap only on a loop, so on an open spline they stay below zero and
            // the first curve is evaluated with a negative local t.
            while (loop && t < 0.0f)
                t++;

            if (loop)
            {
                float q = t * length;
                // Past the last point's cumulative distance, the closing curve's local t is
                // measured back from the total length.
                if (q > controlPointData[ControlPointCount - 1].length)
                {
                    t = 1.0f - (length - q) * controlPointData[ControlPointCount - 1].curveLengthRecip;
                    return GetPoint(CurveCount - 1, t);
                }
                else
                {
                    for (curveIndex = 0; curveIndex < ControlPointCount; ++curveIndex)
                    {
                        if (q <= controlPointData[curveIndex].length)
                            break;
                    }

                    // The count test comes first so the array is never read at index
                    // ControlPointCount; a zero-length curve gives local t = 0 rather than
                    // multiplying by its infinite reciprocal.
                    if (curveIndex == ControlPointCount || controlPointData[curveIndex].curveLength == 0)
                    {
                        t = 0.0f;
                    }
                    else
                    {
                        t = 1.0f - (controlPointData[curveIndex].length - q) * controlPointData[curveIndex].curveLengthRecip;
                    }

                    // On a loop both branches pick the same curve, because CurveCount - 1 equals
                    // ControlPointCount - 1.
                    if (curveIndex < ControlPointCount - 1)
                    {
                        return GetPoint(curveIndex, t);
                    }
                    else
                    {
                        return GetPoint(CurveCount - 1, t);
                    }
                }
            }
            else
            {
                // Only curves 0..N-2 exist on an open spline, so an index at or past N-1 is
                // evaluated as the final curve, CurveCount - 1.
                float q = t * length;
                for (curveIndex = 0; curveIndex < ControlPointCount; ++curveIndex)
                {
                    if (q <= controlPointData[curveIndex].length)
                        break;
                }

                if (curveIndex == ControlPointCount || controlPointData[curveIndex].curveLength == 0)
                {
                    t = 0.0f;
                }
                else
                {
                    t = 1.0f - (controlPointData[curveIndex].length - q) * controlPointData[curveIndex].curveLengthRecip;
                }

                if (curveIndex < ControlPointCount - 1)
                {
                    return GetPoint(curveIndex, t);
                }
                else
                {
                    return GetPoint(CurveCount - 1, t);
                }
            }
        }        

        public Vector3 GetPointConstantSpeed(float t)
        {
            // Finds the curve and local t in the same way as GetPointInterpolated, then hands the
            // local t to that point's InterpolateConstantSpeed instead of GetPoint. No
            // TransformPoint is applied here; the sample positions stored by CalculateLength are
            // already in world space.
            int curveIndex = 0;
            if (controlPointData == null)
            {
                return transform.position;
            }

            // Ensure we are alwasy using a normalised value for t.
            while (t > 1.0f)
                t--;
            while (loop && t < 0.0f)
                t++;

            if (loop)
            {
                float q = t * length;
                if (q > controlPointData[ControlPointCount - 1].length)
                {
                    t = 1.0f - (length - q) * controlPointData[ControlPointCount - 1].curveLengthRecip;
                    return controlPointData[ControlPointCount - 1].InterpolateConstantSpeed(t);
                }
                else
                {
                    for (curveIndex = 0; curveIndex < ControlPointCount; ++curveIndex)
                    {
                        if (q <= controlPointData[curveIndex].length)
                            break;
                    }

                    if (curveIndex == ControlPointCount || controlPointData[curveIndex].curveLength == 0)
                    {
                        t = 0.0f;
                    }
                    else
                    {
                        t = 1.0f - (controlPointData[curveIndex].length - q) * controlPointData[curveIndex].curveLengthRecip;
                    }

                    if (curveIndex < ControlPointCount - 1)
                    {
                        return controlPointData[curveIndex].InterpolateConstantSpeed(t);
                    }
                    else
                    {
                        return controlPointData[ControlPointCount - 1].InterpolateConstantSpeed(t);
                    }
                }
            }
            else
            {
                float q = t * length;
                for (curveIndex = 0; curveIndex < ControlPointCount; ++curveIndex)
                {
                    if (q <= controlPointData[curveIndex].length)
                        break;
                }

                if (curveIndex == ControlPointCount || controlPointData[curveIndex].curveLength == 0)
                {
                    t = 0.0f;
                }
                else
                {
                    t = 1.0f - (controlPointData[curveIndex].length - q) * controlPointData[curveIndex].curveLengthRecip;
                }

                if (curveIndex < ControlPointCount - 1)
                {
                    return controlPointData[curveIndex].InterpolateConstantSpeed(t);
                }
                else
                {
                    return controlPointData[ControlPointCount - 1].InterpolateConstantSpeed(t);
                }
            }          
        }        

        public void AddPoint()
        {
            // Appends a point 10 units further along local z than the current last point, copying
            // its rotation, with 10 intervals and tension 1. At least one point must already
            // exist, because the last point is read first. On a loop, the closing curve then runs
            // from the new point back to point 0.
            HermiteSplineControlPointData newPoint = new HermiteSplineControlPointData();
            int lastIndex = ControlPointCount - 1;
            int currentIndex = ControlPointCount;
            int newLength = ControlPointCount + 1;
            Quaternion lastRotation = controlPointData[lastIndex].Rotation;
            Vector3 lastPosition = controlPointData[lastIndex].Position;

            Array.Resize(ref controlPointData, newLength);

            newPoint.Rotation = lastRotation;
            lastPosition.z += 10.0f;
            newPoint.Position = lastPosition;
            newPoint.IntervalCount = 10;
            newPoint.Tension = 1.0f;
            controlPointData[currentIndex] = newPoint;
            CalculateLength();
        }

        public void RemovePoint(int controlPointIndex)
        {
            // Shifts later points down one slot over the removed one, then drops the duplicated
            // last slot: removing 1 from [A, B, C, D] gives [A, C, D, D] and then [A, C, D].
            int count = ControlPointCount;
            for (int i = controlPointIndex + 1; i < ControlPointCount; ++i)
            {
                controlPointData[i - 1] = controlPointData[i];
            }

            Array.Resize(ref controlPointData, count - 1);
            CalculateLength();
        }

        public float CalculateLength()
        {
            // The running total starts at zero and is not reset between curves, so every interval
            // and point distance recorded below is measured from the start of the spline, not from
            // the start of its curve.
            length = 0.0f;
            HermiteSplineControlPointData pointData;
            int controlPointIndex1 = 0;
            int curveCount = (loop) ? ControlPointCount : ControlPointCount - 1;

            int collisionLayerMask = 0;
            if (snapIntervalPositionsToCollision)
            {
                // Layer names are separated by semicolons, for example "Default;Ground"; the mask
                // is built only when snapping is on.
                string[] layers = collisionLayersToTest.Split(';');
                collisionLayerMask = LayerMask.GetMask(layers);
            }            

            for (int controlPointIndex0 = 0; controlPointIndex0 < curveCount; ++controlPointIndex0)
            {
                pointData = controlPointData[controlPointIndex0];
                int intervalCount = pointData.IntervalCount;
                // An interval count of 10 gives samples at t = 0.1 to 0.9 plus the two endpoints,
                // 11 positions in all; t advances by repeatedly adding this reciprocal.
                float intervalCountRecip = 1.0f / intervalCount;
                float t = intervalCountRecip;

                // Calculate the position of the first point
                Vector3 firstIntervalPosition = transform.TransformPoint(GetControlPointPosition(controlPointIndex0));
                Vector3 intervalPosition; 
                if (snapIntervalPositionsToCollision)
                {
                    RaycastHit raycastHit;
                    // Snapping casts straight down up to 1000 units from each sample and replaces
                    // only its y with the hit height; a point with nothing below it within that
                    // range keeps its own height.
                    if (Physics.Raycast(firstIntervalPosition, Vector3.down, out raycastHit, 1000.0f, collisionLayerMask))
                    {
                        firstIntervalPosition.y = raycastHit.point.y;
                    }
                }
                // The end point is the next control point, which wraps to point 0 for the closing
                // curve of a loop.
                controlPointIndex1 = (controlPointIndex0 + 1) % ControlPointCount;

                // Reset data containers                
                pointData.intervalPositions = new Vector3[intervalCount + 1];
                // Slot k holds the kth sample, and intervalLengths[k] holds the spline distance to
                // that sample.
                pointData.intervalLengths = new float[intervalCount + 1];

                // If this point is the last one, there is nowhere to go, so the length of this segment will be zero.
                pointData.curveLength = 0.0f;
                pointData.curveLengthRecip = 1.0f;

                // Record the position of the first interval
                pointData.intervalPositions[0] = firstIntervalPosition;
                // Slot 0 takes the distance already covered by earlier curves.
                pointData.intervalLengths[0] = length;

                float intervalLength = 0.0f;

                // Calculate the length of the tangent line.
                for (int intervalIndex = 1; intervalIndex < intervalCount; ++intervalIndex)
                {
                    // Calculate the position of the next interval
                    intervalPosition = GetPoint(controlPointIndex0, t);
                    if (snapIntervalPositionsToCollision)
                    {
                        RaycastHit raycastHit;
                        if (Physics.Raycast(intervalPosition, Vector3.down, out raycastHit, 1000.0f, collisionLayerMask))
                        {
                            intervalPosition.y = raycastHit.point.y;
                        }
                    }
                    pointData.intervalPositions[intervalIndex] = intervalPosition;

                    // Record the position of the interval start
                    intervalLength = Vector3.Distance(firstIntervalPosition, intervalPosition);
                    // Lengths are sums of straight chords between samples, so they fall slightly
                    // short of the true arc length, and more intervals bring them closer. With
                    // snapping on they measure the snapped path, while GetPoint itself still
                    // returns unsnapped positions.
                    pointData.curveLength += intervalLength;

                    firstIntervalPosition = intervalPosition;
                    t += intervalCountRecip;
                    length += intervalLength;
                    pointData.intervalLengths[intervalIndex] = length;                    
                }

                // Calculate the position of the end for this control point
                intervalPosition = transform.TransformPoint(GetControlPointPosition(controlPointIndex1));
                if (snapIntervalPositionsToCollision)
                {
                    RaycastHit raycastHit;
                    if (Physics.Raycast(intervalPosition, Vector3.down, out raycastHit, 1000.0f, collisionLayerMask))
                    {
                        intervalPosition.y = raycastHit.point.y;
                    }
                }

                // Record the position of the last interval                
                intervalLength = Vector3.Distance(intervalPosition, firstIntervalPosition);
                pointData.curveLength += intervalLength;
                pointData.curveLengthRecip = 1.0f / pointData.curveLength;
                
                length += intervalLength;

                pointData.intervalPositions[intervalCount] = intervalPosition;
                pointData.intervalLengths[intervalCount] = length;
                // This is the cumulative distance to the end of this curve; the lookups search
                // these values in order.
                pointData.length = length;

                length = pointData.length;
            }
            return length;
        }
    }
}
