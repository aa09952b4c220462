// Stand-in for Dreamteck Splines (Dreamteck.Splines): a spline is a straight polyline through its
// points; positioners and followers place objects along it by fraction of its length.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;
    }

    public class SplineComputer : MonoBehaviour
    {
        public enum Space { World, Local }

        /// <summary>The points in local space.</summary>
        public Vector3[] points = new Vector3[0];

        public int pointCount { get { return points.Length; } }

        public SplinePoint GetPoint(int index, Space mode)
        {
            Vector3 p = points[index];
            return new SplinePoint { position = mode == Space.World ? transform.TransformPoint(p) : p };
        }

        /// <summary>Lengths are always measured from the current world points, so nothing is cached.</summary>
        public void RebuildImmediate() { }

        Vector3 World(int i) { return transform.TransformPoint(points[i]); }

        public double CalculateLength()
        {
            double length = 0;
            for (int i = 1; i < points.Length; i++)
                length += Vector3.Distance(World(i - 1), World(i));
            return length;
        }

        /// <summary>The segment at that fraction of the length and how far along it (0..1).</summary>
        int Locate(double percent, out float along)
        {
            double rest = Math.Max(0, Math.Min(1, percent)) * CalculateLength();
            along = 0f;
            for (int i = 1; i < points.Length; i++)
            {
                double piece = Vector3.Distance(World(i - 1), World(i));
                if (rest <= piece || i == points.Length - 1)
                {
                    along = piece > 0 ? (float)Math.Min(1, rest / piece) : 1f;
                    return i;
                }
                rest -= piece;
            }
            return 0;
        }

        public Vector3 EvaluatePosition(double percent)
        {
            if (points.Length == 0)
                return transform.position;
            int i = Locate(percent, out float along);
            return i == 0 ? World(0) : Vector3.Lerp(World(i - 1), World(i), along);
        }

        public Vector3 EvaluateDirection(double percent)
        {
            int i = Locate(percent, out float along);
            return i == 0 ? transform.rotation * Vector3.forward : (World(i) - World(i - 1)).normalized;
        }
    }

    public class SplinePositioner : MonoBehaviour
    {
        public SplineComputer computer;

        public void SetPercent(double percent)
        {
            if (computer != null)
                SplineFollower.Place(transform, computer, percent);
        }
    }

    public class PathGenerator : MonoBehaviour
    {
        /// <summary>
        /// In this stub size is only stored and no mesh is built, unlike Dreamteck's PathGenerator,
        /// which builds a path mesh along the spline.
        /// </summary>
        public float size = 1f;
    }

    public class SplineFollower : MonoBehaviour
    {
        public SplineComputer computer;
        /// <summary>Units per second along the spline.</summary>
        public float followSpeed = 10f;
        public bool follow = true;

        public event Action onEndReached;

        double current;
        bool endRaised;

        public double percent { get { return current; } }

        public void Restart() { SetPercent(0); }

        public void SetPercent(double p)
        {
            current = Math.Max(0, Math.Min(1, p));
            if (current < 1)
                endRaised = false;
            if (computer != null)
                Place(transform, computer, current);
        }

        internal static void Place(Transform t, SplineComputer c, double percent)
        {
            t.position = c.EvaluatePosition(percent);
            Vector3 dir = c.EvaluateDirection(percent);
            if (dir.magnitude > 1e-5f)
                t.rotation = Quaternion.LookRotation(dir);
        }

        void Update()
        {
            if (!follow || computer == null || computer.pointCount < 2)
                return;
            double length = computer.CalculateLength();
            current = length > 0 ? Math.Min(1, current + followSpeed * Time.deltaTime / length) : 1;
            Place(transform, computer, current);
            if (current >= 1 && !endRaised)
            {
                endRaised = true;
                if (onEndReached != null)
                    foreach (Action handler in onEndReached.GetInvocationList())
                        Engine.Guard(handler);
            }
        }
    }
}
