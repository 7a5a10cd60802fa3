// Stand-in for FlatRedBall's shapes (FlatRedBall.Math.Geometry; the engine is not served): circles and
// axis-aligned rectangles as PositionedObjects, collections of them with overlap tests and push-out
// ("bounce") collision, and the ShapeManager that moves the managed shapes. Shapes are not drawn; all
// tests are in the X/Y plane.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;

namespace FlatRedBall.Math.Geometry
{
    public class Circle : PositionedObject
    {
        public float Radius;
        public bool Visible = true;

        /// <summary>
        /// The total push given to this circle (its top parent) by the last CollideAgainstBounce it
        /// was passed to; zero when that call hit nothing.
        /// </summary>
        public Vector3 LastMoveCollisionReposition;

        public bool CollideAgainst(Circle circle)
        {
            UpdateDependencies();
            circle.UpdateDependencies();
            Vector3 normal;
            float depth;
            return ShapeCollection.Overlap(circle, this, out normal, out depth);
        }
    }

    public class AxisAlignedRectangle : PositionedObject
    {
        /// <summary>
        /// Half the width.
        /// </summary>
        public float ScaleX;

        /// <summary>
        /// Half the height.
        /// </summary>
        public float ScaleY;

        public bool Visible = true;

        public float Left { get { return Position.X - ScaleX; } }
        public float Right { get { return Position.X + ScaleX; } }
        public float Bottom { get { return Position.Y - ScaleY; } }
        public float Top { get { return Position.Y + ScaleY; } }
    }

    public class ShapeCollection
    {
        private readonly List<AxisAlignedRectangle> mAxisAlignedRectangles = new List<AxisAlignedRectangle>();
        private readonly List<Circle> mCircles = new List<Circle>();
        private bool mVisible = true;

        public ShapeCollection()
        {
        }

        public List<AxisAlignedRectangle> AxisAlignedRectangles { get { return mAxisAlignedRectangles; } }
        public List<Circle> Circles { get { return mCircles; } }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                foreach (AxisAlignedRectangle rectangle in mAxisAlignedRectangles)
                    rectangle.Visible = value;
                foreach (Circle circle in mCircles)
                    circle.Visible = value;
            }
        }

        public void AddToManagers(Layer layer)
        {
            foreach (AxisAlignedRectangle rectangle in mAxisAlignedRectangles)
                ShapeManager.AddAxisAlignedRectangle(rectangle, layer);
            foreach (Circle circle in mCircles)
                ShapeManager.AddCircle(circle, layer);
        }

        /// <summary>
        /// Takes every shape out of the ShapeManager; with clearThis the lists are emptied too.
        /// </summary>
        public void RemoveFromManagers(bool clearThis)
        {
            foreach (AxisAlignedRectangle rectangle in mAxisAlignedRectangles)
                ShapeManager.Remove(rectangle);
            foreach (Circle circle in mCircles)
                ShapeManager.Remove(circle);
            if (clearThis)
                Clear();
        }

        public void Clear()
        {
            mAxisAlignedRectangles.Clear();
            mCircles.Clear();
        }

        /// <summary>
        /// True when any rectangle or circle of the collection overlaps the circle.
        /// </summary>
        public bool CollideAgainst(Circle circle)
        {
            circle.UpdateDependencies();
            Vector3 normal;
            float depth;
            foreach (AxisAlignedRectangle rectangle in mAxisAlignedRectangles)
            {
                rectangle.UpdateDependencies();
                if (Overlap(circle, rectangle, out normal, out depth))
                    return true;
            }
            foreach (Circle other in mCircles)
            {
                other.UpdateDependencies();
                if (Overlap(circle, other, out normal, out depth))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Separates the circle from every shape of the collection it overlaps, the deepest overlap
        /// first (so that after it the others are tested again: a circle running over two touching
        /// rectangles is pushed up by the one under it and not back by the other's corner). Each
        /// side is moved by the other side's share of the masses: with otherMass 0 the circle's top
        /// parent takes the whole push, with thisMass 0 the shapes' top parents do. The moved side
        /// loses its velocity into the surface, v -= (1 + elasticity)(v.n)n. The circle's push is
        /// kept in LastMoveCollisionReposition. Returns whether anything overlapped.
        /// </summary>
        public bool CollideAgainstBounce(Circle circle, float thisMass, float otherMass, float elasticity)
        {
            circle.LastMoveCollisionReposition = Vector3.Zero;
            circle.UpdateDependencies();

            float circleShare = thisMass + otherMass == 0 ? 0.5f : thisMass / (thisMass + otherMass);
            float shapeShare = 1 - circleShare;

            List<PositionedObject> candidates = new List<PositionedObject>();
            Vector3 normal;
            float depth;
            foreach (AxisAlignedRectangle rectangle in mAxisAlignedRectangles)
            {
                rectangle.UpdateDependencies();
                if (Overlap(circle, rectangle, out normal, out depth))
                    candidates.Add(rectangle);
            }
            foreach (Circle other in mCircles)
            {
                other.UpdateDependencies();
                if (Overlap(circle, other, out normal, out depth))
                    candidates.Add(other);
            }
            if (candidates.Count == 0)
                return false;

            while (candidates.Count > 0)
            {
                PositionedObject deepest = null;
                Vector3 deepestNormal = Vector3.Zero;
                float deepestDepth = 0;
                for (int i = candidates.Count - 1; i >= 0; i--)
                {
                    if (OverlapShape(circle, candidates[i], out normal, out depth))
                    {
                        if (deepest == null || depth > deepestDepth)
                        {
                            deepest = candidates[i];
                            deepestNormal = normal;
                            deepestDepth = depth;
                        }
                    }
                    else
                    {
                        candidates.RemoveAt(i);
                    }
                }
                if (deepest == null)
                    break;
                candidates.Remove(deepest);

                if (circleShare > 0)
                {
                    Vector3 push = deepestNormal * (deepestDepth * circleShare);
                    PositionedObject top = circle.TopParent;
                    top.Position += push;
                    RemoveVelocityInto(top, deepestNormal, elasticity);
                    circle.LastMoveCollisionReposition += push;
                    circle.UpdateDependencies();
                }
                if (shapeShare > 0)
                {
                    PositionedObject top = deepest.TopParent;
                    top.Position -= deepestNormal * (deepestDepth * shapeShare);
                    RemoveVelocityInto(top, -deepestNormal, elasticity);
                    deepest.UpdateDependencies();
                }
            }
            return true;
        }

        private static void RemoveVelocityInto(PositionedObject obj, Vector3 normal, float elasticity)
        {
            float into = Vector3.Dot(obj.Velocity, normal);
            if (into < 0)
                obj.Velocity -= (1 + elasticity) * into * normal;
        }

        private static bool OverlapShape(Circle circle, PositionedObject shape, out Vector3 normal, out float depth)
        {
            AxisAlignedRectangle rectangle = shape as AxisAlignedRectangle;
            if (rectangle != null)
                return Overlap(circle, rectangle, out normal, out depth);
            return Overlap(circle, (Circle)shape, out normal, out depth);
        }

        /// <summary>
        /// Whether the circle overlaps the rectangle; normal is the unit direction from the
        /// rectangle's nearest point to the circle's centre (out through the nearest edge when the
        /// centre is inside), depth how far the circle must move along it to be clear.
        /// </summary>
        internal static bool Overlap(Circle circle, AxisAlignedRectangle rectangle, out Vector3 normal, out float depth)
        {
            float cx = circle.Position.X;
            float cy = circle.Position.Y;
            float nearestX = MathHelper.Clamp(cx, rectangle.Left, rectangle.Right);
            float nearestY = MathHelper.Clamp(cy, rectangle.Bottom, rectangle.Top);
            Vector3 offset = new Vector3(cx - nearestX, cy - nearestY, 0);
            float distance = offset.Length();

            if (distance > 0)
            {
                normal = offset / distance;
                depth = circle.Radius - distance;
                return depth > 0;
            }

            // The centre is inside: leave through the nearest edge.
            float toLeft = cx - rectangle.Left;
            float toRight = rectangle.Right - cx;
            float toBottom = cy - rectangle.Bottom;
            float toTop = rectangle.Top - cy;
            float least = System.Math.Min(System.Math.Min(toLeft, toRight), System.Math.Min(toBottom, toTop));
            if (least == toTop)
                normal = Vector3.UnitY;
            else if (least == toBottom)
                normal = -Vector3.UnitY;
            else if (least == toRight)
                normal = Vector3.UnitX;
            else
                normal = -Vector3.UnitX;
            depth = least + circle.Radius;
            return true;
        }

        /// <summary>
        /// Whether the circles overlap; normal points from other's centre to circle's centre.
        /// </summary>
        internal static bool Overlap(Circle circle, Circle other, out Vector3 normal, out float depth)
        {
            Vector3 offset = new Vector3(circle.Position.X - other.Position.X, circle.Position.Y - other.Position.Y, 0);
            float distance = offset.Length();
            normal = distance > 0 ? offset / distance : Vector3.UnitY;
            depth = circle.Radius + other.Radius - distance;
            return depth > 0;
        }
    }

    /// <summary>
    /// Keeps the managed shapes and moves them once a frame (FlatRedBallServices.Update calls Update
    /// unless the engine is paused). Adding a shape twice keeps it once.
    /// </summary>
    public static class ShapeManager
    {
        private static readonly List<Circle> mCircles = new List<Circle>();
        private static readonly List<AxisAlignedRectangle> mAxisAlignedRectangles = new List<AxisAlignedRectangle>();

        public static void AddCircle(Circle circle, Layer layer)
        {
            if (!mCircles.Contains(circle))
                mCircles.Add(circle);
        }

        public static void AddAxisAlignedRectangle(AxisAlignedRectangle rectangle, Layer layer)
        {
            if (!mAxisAlignedRectangles.Contains(rectangle))
                mAxisAlignedRectangles.Add(rectangle);
        }

        public static void Remove(Circle circle)
        {
            mCircles.Remove(circle);
        }

        public static void Remove(AxisAlignedRectangle rectangle)
        {
            mAxisAlignedRectangles.Remove(rectangle);
        }

        public static void Update()
        {
            PositionedObject.MoveAll(mCircles.Concat<PositionedObject>(mAxisAlignedRectangles), TimeManager.SecondDifference);
        }
    }
}
