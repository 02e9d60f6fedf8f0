/*
 * Draws filled and outlined rectangles and circles in 2D from four shared vertex buffers that hold
 * unit shapes. Initialize must run before any draw call because it builds the buffers, and Dispose
 * releases them. Each Fill or Draw method picks a buffer and a draw mode, then passes position and
 * size as translation and scale to DrawVertices. DrawVertices combines these with the camera and
 * current graphics matrices, sets the color shader and draws. The outline methods change the line
 * width only for their own draw.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
    public static class rGraphicsUtil2D
    {
        private static rVerticesBuffer<rVerticesP3> _rectVertices;
        private static rVerticesBuffer<rVerticesP3> _rectLineVertices;
        private static rVerticesBuffer<rVerticesP3> _circleVertices;
        private static rVerticesBuffer<rVerticesP3> _circleLineVertices;

        public static void Initialize()
        {
            _rectVertices = new rVerticesBuffer<rVerticesP3>();
            rVerticesP3 vertices = new rVerticesP3();
            vertices.Create(4);
            // Corners go (0,0), (1,0), (1,1), (0,1) in turn, so a triangle fan fills the square
            // and x,y marks its corner.
            vertices.Pos[1].x = 1.0f;
            vertices.Pos[2].x = vertices.Pos[2].y = 1.0f;
            vertices.Pos[3].y = 1.0f;
            _rectVertices.Bind(vertices);

            _rectLineVertices = new rVerticesBuffer<rVerticesP3>();
            // Reuses the same four corners; the index list ends with 0 again so the line strip
            // closes the outline.
            _rectLineVertices.Bind(vertices, new ushort[] { 0, 1, 2, 3, 0 });

            _circleVertices = new rVerticesBuffer<rVerticesP3>();
            vertices = new rVerticesP3();
            // Builds 36 points on the unit circle, one every 10 degrees.
            vertices.Create(36);
            ushort[] index = new ushort[37];
            for (int i=0;i<36;i++)
            {
                // Converts degrees to radians; for example i=9 gives 90/180*π = π/2, which is the
                // point (0,1).
                var d = (float)(i * 10 / 180.0f * Math.PI);
                vertices.Pos[i].x = (float)Math.Cos(d);
                vertices.Pos[i].y = (float)Math.Sin(d);
                vertices.Pos[i].z = 0.0f;
                // The indices are only used by the outline buffer below; the filled circle binds
                // the vertices with no index.
                index[i] = (ushort)i;
            }
            // A fan from vertex 0 covers the whole convex 36-sided polygon, so no centre vertex is
            // needed.
            _circleVertices.Bind(vertices);

            _circleLineVertices = new rVerticesBuffer<rVerticesP3>();
            // The last index wraps back to 0, so the strip is 0..35 then 0 again.
            index[index.Length - 1] = 0;
            _circleLineVertices.Bind(vertices, index);
        }

        public static void Dispose()
        {
            _rectVertices.Dispose();
            _rectLineVertices.Dispose();
            _circleVertices.Dispose();
            _circleLineVertices.Dispose();
        }

        public static void FillRect(float x, float y, float z, float width, float height, rVector4 color)
        {
            DrawVertices(_rectVertices, x, y, z, width, height, color, rDrawMode.TriangleFan);
        }

        public static void FillRect(rRect rect, float z, rVector4 color)
        {
            FillRect(rect.x, rect.y, z, rect.width, rect.height, color);
        }

        public static void DrawRect(float x, float y, float z, float width, float height, rVector4 color, int lineWidth)
        {
            // Saves the current line width so it can be restored after the draw and later draws
            // are unaffected.
            var w = rGraphics.I.LineWidth;
            rGraphics.I.LineWidth = lineWidth;
            DrawVertices(_rectLineVertices, x, y, z, width, height, color, rDrawMode.LineStrip);
            rGraphics.I.LineWidth = w;
        }

        public static void DrawRect(rRect rect, float z, rVector4 color, int lineWidth)
        {
            DrawRect(rect.x, rect.y, z, rect.width, rect.height, color, lineWidth);
        }

        public static void DrawRect(rRect rect, float z, rVector4 color)
        {
            DrawRect(rect.x, rect.y, z, rect.width, rect.height, color, 0);
        }

        public static void FillCircle(float x, float y, float z, float radius, rVector4 color)
        {
            // The radius scales both axes of the unit circle, whose centre sits at x,y, unlike a
            // rectangle, which has its corner there.
            DrawVertices(_circleVertices, x, y, z, radius, radius, color, rDrawMode.TriangleFan);
        }

        public static void DrawCircle(float x, float y, float z, float radius, rVector4 color, int lineWidth)
        {
            var w = rGraphics.I.LineWidth;
            rGraphics.I.LineWidth = lineWidth;
            DrawVertices(_circleLineVertices, x, y, z, radius, radius, color, rDrawMode.LineStrip);
            rGraphics.I.LineWidth = w;
        }

        // draw prepared vertices by SimpleColorShader
        public static void DrawVertices(rIVerticesBuffer vertices, float x, float y, float z, float scaleX, float scaleY, rVector4 color, rDrawMode mode)
        {
            var t = rMatrix4.Translation(x, y, z);
            var s = rMatrix4.Scale(new rVector3(scaleX, scaleY, 1.0f));
            // The unit shape is scaled first and then moved; for example, corner (1,1) with width
            // 10, height 5 at (20,30) lands at (30,35).
            rMatrix4 matrix = t * s;
            matrix = rGraphics.I.Camera.Matrix * rGraphics.I.Matrix * matrix;
            // Slot 0 takes the combined matrix and slot 1 the color, and both are set before Set()
            // and the draw.
            rGraphics.I.SimpleColorShader.SetParameter(0, ref matrix);
            rGraphics.I.SimpleColorShader.SetParameter(1, ref color);
            rGraphics.I.SimpleColorShader.Set();
            vertices.Draw(mode);
        }
    }
}
