/*
 * Samples a cubic Bezier curve into a fixed polyline, then finds a point and heading at a given
 * distance along it. Callers set the four control points with setCP and then call evaluateSpline.
 * It fills segment and caches the summed length. getSplinePos and getSplineLen read only those
 * stored results, so a changed control point has no effect until evaluateSpline runs again.
 */
using System;

namespace AudioGame
{
    //----------------------------------------
    // cubic bezier spline through four control points
    //----------------------------------------
    public class Cspline
    {
        /// <summary>
        /// 50 samples give 49 straight chords, and all lengths and positions are measured along
        /// these chords rather than the true curve.
        /// </summary>
        private const int NumSegments = 50;

        public Microsoft.Xna.Framework.Vector2[] CP = new Microsoft.Xna.Framework.Vector2[4];
        public Microsoft.Xna.Framework.Vector2[] segment = new Microsoft.Xna.Framework.Vector2[NumSegments];

        private float splineLen;

        //----------------------------------------
        // set the control points
        //----------------------------------------
        public void setCP(Microsoft.Xna.Framework.Vector2 v1, Microsoft.Xna.Framework.Vector2 v2, Microsoft.Xna.Framework.Vector2 v3, Microsoft.Xna.Framework.Vector2 v4)
        {
            CP[0] = v1;
            CP[1] = v2;
            CP[2] = v3;
            CP[3] = v4;
        }

        //----------------------------------------
        // set the control points
        //----------------------------------------
        public void setCP(int vId, Microsoft.Xna.Framework.Vector2 v)
        {
            CP[vId] = v;
        }

        //----------------------------------------
        // evaluate the spline
        //----------------------------------------
        public void evaluateSpline()
        {

            // Subdivide the spline
            float d = 1.0f / (NumSegments - 1);
            // The step d is 1/49, so 50 samples cover t from 0 to 1.
            float t = 0;

            // t runs from 0 to 1, so the last sample lands on CP[3].
            for (int i = 0; i < NumSegments; i++)
            {
                float it = 1.0f - t;
                float b;

                // Bernstein weights (1-t)^3, 3t(1-t)^2, 3t^2(1-t) and t^3 sum to 1; at t = 0.5
                // they are 0.125, 0.375, 0.375 and 0.125.
                b = it * it * it;
                segment[i] = b * CP[0];
                b = 3.0f * t * it * it;
                segment[i] += b * CP[1];
                b = 3.0f * t * t * it;
                segment[i] += b * CP[2];
                b = t * t * t;
                segment[i] += b * CP[3];

                t += d;
            }

            // Runs after every sample is written, so the cached length matches the current segment
            // array.
            splineLen = calcSplineLen();
        }

        //----------------------------------------
        // get a position along the spline
        //----------------------------------------
        public void getSplinePos(float dist, ref Microsoft.Xna.Framework.Vector2 pos, ref Microsoft.Xna.Framework.Vector2 ang)
        {
            float curDist = 0;

            for (int i = 0; i < NumSegments - 1; i++)
            {
                float segDist = (segment[i + 1] - segment[i]).Length();

                // Strict comparison means a dist landing exactly on a chord end resolves inside
                // that chord with fraction 1.
                if ((curDist + segDist) < dist)
                {
                    curDist += segDist;
                    continue;
                }
                else
                {
                    // Fraction along the chord: with curDist 10, segDist 4 and dist 11, v is 0.25;
                    // a negative dist gives a point before segment[0].
                    float v = dist - curDist;
                    v = v / segDist;
                    pos = segment[i] + (segment[i + 1] - segment[i]) * v;

                    Microsoft.Xna.Framework.Vector2 v1 = segment[i + 1] - segment[i];
                    ang.X = (float)Math.Atan2(v1.Y, v1.X);
                    // Only ang.X is written, holding the chord's angle plus a quarter turn; ang.Y
                    // keeps its incoming value.
                    ang.X += ((float)Math.PI / 2);

                    return;
                }
            }

            // Reached when dist exceeds the summed chord length.
            throw new Exception("Failed to get spline pos");
        }

        
        //----------------------------------------
        // calc the spline len
        //----------------------------------------
        private float calcSplineLen()
        {
            float dist = 0;

            for (int i = 0; i < NumSegments - 1; i++)
            {
                // Sums the same chords that getSplinePos walks.
                dist += (segment[i + 1] - segment[i]).Length();
            }

            return dist;
        }

        //----------------------------------------
        // get the spline len
        //----------------------------------------
        public float getSplineLen()
        {
            return splineLen;
        }
    }
}
