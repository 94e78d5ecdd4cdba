/*
 * Extension methods that draw lines, outlines, circles, arcs and filled rectangles by stretching
 * and rotating a single 1x1 white texture. InitializeShapes must run before any draw call, because
 * it creates that texture and the circle cache. Circles and arcs are built as lists of points
 * around the origin, then drawn as polylines offset to the requested position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System;
using System.Collections.Generic;

namespace Game
{
    public static class ShapeDrawer
    {
        /// <summary>
        /// Keyed by radius and segment count as text. Entries are never removed, and the returned
        /// lists are shared, so callers must copy a list before changing it.
        /// </summary>
        static Dictionary<string, List<Vector2>> circleCache;

        static Texture2D pixel;

        public static void InitializeShapes()
        {
            circleCache = new Dictionary<string, List<Vector2>>();
            pixel = new Texture2D(MainGame.GetGraphicsManager().GraphicsDevice, 1, 1);
            pixel.SetData(new[] { Color.White });
        }

        public static void DrawLineFromCoords(this SpriteBatch spriteBatch, float x, float y, float endX, float endY, Color color, int borderWidth = 1)
        {
            DrawLineBetween(spriteBatch, new Vector2(x, y), new Vector2(endX, endY), color, borderWidth);
        }

        public static void DrawLineBetween(this SpriteBatch spriteBatch, Vector2 start, Vector2 end, Color color, int width = 1)
        {
            // Length is the distance between the points, and the angle comes from Atan2 of the
            // difference. For example, (0,0) to (3,4) gives a length of 5 at about 0.927 radians.
            DrawLineAtAngle(spriteBatch, start, Vector2.Distance(start, end), (float)Math.Atan2(end.Y - start.Y, end.X - start.X), color, width);
        }

        public static void DrawLineAtAngle(this SpriteBatch spriteBatch, Vector2 point, float length, float angle, Color color, int width = 1)
        {
            // The pixel is scaled to length by width and rotated about the start point, because
            // the origin is zero. The thickness therefore extends to one side of the line rather
            // than being centred on it.
            spriteBatch.Draw(pixel, point, null, color, angle, Vector2.Zero, new Vector2(length, width), SpriteEffects.None, 0);
        }

        public static void DrawPolyline(this SpriteBatch spriteBatch, Vector2 point, List<Vector2> points, Color color, int width = 1)
        {
            // Fewer than two points draw nothing. Each segment joins two consecutive points, each
            // shifted by point.
            if (points.Count < 2) return;

            for (int i = 1; i < points.Count; i++)
            {
                DrawLineBetween(spriteBatch, point + points[i - 1], point + points[i], color, width);
            }
        }

        public static void DrawRectangleOutline(this SpriteBatch spriteBatch, Rectangle rec, Color color, int width = 1)
        {
            // The shift uses integer division. A width of 1 moves nothing, while a width of 3
            // moves the rectangle by (1, -1).
            rec.Location += new Point(width / 2, -width / 2);

            DrawLineBetween(spriteBatch, new Vector2(rec.X, rec.Y), new Vector2(rec.Right, rec.Y), color, width);
            DrawLineBetween(spriteBatch, new Vector2(rec.X + 1, rec.Y), new Vector2(rec.X + 1, rec.Bottom + width - 1), color, width);
            DrawLineBetween(spriteBatch, new Vector2(rec.X, rec.Bottom - 1), new Vector2(rec.Right, rec.Bottom - 1), color, width);
            DrawLineBetween(spriteBatch, new Vector2(rec.Right, rec.Y), new Vector2(rec.Right, rec.Bottom + width - 1), color, width);
        }

        public static void DrawRectangleFromSize(this SpriteBatch sp, Vector2 location, Vector2 size, Color c, int width = 1)
        {
            DrawRectangleOutline(sp, new Rectangle((int)location.X, (int)location.Y, (int)size.X, (int)size.Y), c, width);
        }

        public static void DrawRoundedRectangle(this SpriteBatch spriteBatch, Rectangle rec, Color color, int borderRadius, int width)
        {
            // Each corner arc is centred borderRadius in from its corner and covers 90 degrees.
            // With y pointing down, the start angles 0, 90, 180 and 270 give the bottom-right,
            // bottom-left, top-left and top-right corners. The straight edges join the arc ends.
            DrawArc(spriteBatch, new Vector2(rec.Right - borderRadius, rec.Bottom - borderRadius), borderRadius, width, 0, MathHelper.ToRadians(90), color);
            DrawArc(spriteBatch, new Vector2(rec.X + borderRadius, rec.Bottom - borderRadius), borderRadius, width, MathHelper.ToRadians(90), MathHelper.ToRadians(90), color);
            DrawArc(spriteBatch, new Vector2(rec.X + borderRadius, rec.Y + borderRadius), borderRadius, width, MathHelper.ToRadians(180), MathHelper.ToRadians(90), color);
            DrawArc(spriteBatch, new Vector2(rec.Right - borderRadius, rec.Y + borderRadius), borderRadius, width, MathHelper.ToRadians(270), MathHelper.ToRadians(90), color);
            DrawLineBetween(spriteBatch, new Vector2(rec.X + borderRadius, rec.Y), new Vector2(rec.Right - borderRadius, rec.Y), color);
            DrawLineBetween(spriteBatch, new Vector2(rec.X + 1, rec.Y + borderRadius), new Vector2(rec.X + 1, rec.Bottom - borderRadius), color);
            DrawLineBetween(spriteBatch, new Vector2(rec.X + borderRadius, rec.Bottom - 1), new Vector2(rec.Right - borderRadius, rec.Bottom - 1), color);
            DrawLineBetween(spriteBatch, new Vector2(rec.Right, rec.Y + borderRadius), new Vector2(rec.Right, rec.Bottom - borderRadius), color);
        }

        private static List<Vector2> GetCircleList(double radius, int lineSegments)
        {
            // Points are generated at equal steps from 0 up to but not including 2π, and the first
            // point is then appended again to close the loop. For example, a radius of 10 with 4
            // segments gives (10,0), (0,10), (-10,0), (0,-10) and (10,0).
            string key = radius.ToString() + "x" + lineSegments.ToString();
            if (circleCache.ContainsKey(key)) return circleCache[key];

            List<Vector2> points = new List<Vector2>();
            double increment = MathHelper.TwoPi / lineSegments;
            for (double theta = 0; theta < MathHelper.TwoPi; theta += increment)
            {
                points.Add(new Vector2((float)(radius * Math.Cos(theta)), (float)(radius * Math.Sin(theta))));
            }
            points.Add(new Vector2((float)(radius * Math.Cos(0)), (float)(radius * Math.Sin(0))));
            circleCache.Add(key, points);
            return points;
        }

        public static void DrawCircleOutline(this SpriteBatch spriteBatch, Vector2 position, float radius, int lineSegments, Color color, int width = 1)
        {
            // The integer width / 2 is added to the radius, pushing thick outlines outward. For
            // example, a width of 4 adds 2 and a width of 1 adds 0.
            DrawPolyline(spriteBatch, position, GetCircleList(radius + width / 2, lineSegments), color, width);
        }

        public static void DrawCircleOutlineAt(this SpriteBatch spriteBatch, float x, float y, float radius, int lineSegments, Color color, int width = 1)
        {
            DrawPolyline(spriteBatch, new Vector2(x, y), GetCircleList(radius + width / 2, lineSegments), color, width);
        }

        private static List<Vector2> GetCircleSemiList(float radius, int lineSegments, float arc, float start)
        {
            // Works on a copy, because the cached list is shared. The closing duplicate is removed
            // before the points are rotated.
            List<Vector2> points = new List<Vector2>();
            points.AddRange(GetCircleList(radius, lineSegments));
            points.RemoveAt(points.Count - 1);
            double increment = MathHelper.TwoPi / lineSegments;
            // Rotates the list left once for each step below start, with the half-step test
            // rounding start to the nearest step. Then the new first point is appended again and
            // removeAfter + 1 points are kept. For example, 8 segments with a start and an arc of
            // π/2 each rotate twice and keep 3 points, at π/2, 3π/4 and π. An arc of more steps
            // than lineSegments makes the RemoveRange count negative, and the call throws.
            for (double theta = 0; theta + increment / 2 < start; theta += increment)
            {
                points.Add(points[0]);
                points.RemoveAt(0);
            }
            points.Add(points[0]);
            int removeAfter = (int)(arc / increment + 0.5);
            points.RemoveRange(removeAfter + 1, points.Count - removeAfter - 1);
            return points;
        }

        public static void DrawArc(this SpriteBatch spriteBatch, Vector2 position, float radius, int lineSegments, float start, float arc, Color color, int width = 1)
        {
            DrawPolyline(spriteBatch, position, GetCircleSemiList(radius + width / 2, lineSegments, arc, start), color, width);
        }

        public static void DrawFilledRectangle(this SpriteBatch spriteBatch, Rectangle rec, Color color)
        {
            spriteBatch.Draw(pixel, rec, color);
        }

        public static void DrawRotatedRectangle(this SpriteBatch spriteBatch, Rectangle rec, Color color, float rotation)
        {
            // With a zero origin, the rectangle rotates about its top-left corner.
            spriteBatch.Draw(pixel, rec, null, color, rotation, Vector2.Zero, SpriteEffects.None, 0);
        }

        public static void DrawScaledPixel(this SpriteBatch spriteBatch, Vector2 position, Vector2 size, Color color, float rotation = 0)
        {
            spriteBatch.Draw(pixel, position, null, color, rotation, Vector2.Zero, size, SpriteEffects.None, 0);
        }

        public static void DrawRectangleAt(this SpriteBatch spriteBatch, float x, float y, float width, float height, Color color, float rotation = 0)
        {
            DrawScaledPixel(spriteBatch, new Vector2(x, y), new Vector2(width, height), color, rotation);
        }
    }

}
