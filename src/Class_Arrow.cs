/*
 * Builds the outline of an arrow as seven connected line segments, rotated about its tip.
 * CalcArrow stores the vertices of an upward-pointing arrow with its tip at (Zx,Zy) in fields.
 * RotatePoint turns each vertex about the tip, which it reads from Ax and Ay, so those must be set
 * before it is called.
 */
using System;

namespace SurveyArea
{
    public class Class_Arrow
    {
        public struct PointType
        {
            public int x;
            public int y;
        }

        public struct LineType
        {
            public PointType start;
            public PointType end;
        }


        /// <summary>
        /// Arrow length and width in pixels. The shaft ends H/2 below the tip.
        /// </summary>
        const Int16 H=40;
        const Int16 W=20;
        Int16 Ax,Ay,Bx,By,Cx,Cy,Dx,Dy;
        Int16 Fx,Fy,Ex,Ey,Gx,Gy;


        public Class_Arrow() { }



        public System.Collections.ArrayList CalcArrow(double angle, int Zx, int Zy) {

            LineType linetype_tmp = new LineType();
            System.Collections.ArrayList tmpArray=new System.Collections.ArrayList();
            Ax =(short) Zx;
            Ay = (short)Zy;
            // Example: tip (100,50) gives barbs B(110,63) and G(90,63), and shaft corners
            // C(105,63), D(105,70), E(95,70) and F(95,63). The outline is traced A-B-C-D-E-F-G and
            // back to A.
            Bx = (short)(Zx + W / 2);
            By = (short)(Ay + 13);
            Cx = (short)(Zx + W / 4);
            Cy = By;
            Dx = Cx;
            Dy = (short)(Zy + H / 2);
            Fx = (short)(Zx - W / 4);
            Fy = Cy;
            Ex = Fx;
            Ey = Dy;
            Gx = (short)(Zx - W / 2);
            Gy = By;

            // Each segment starts where the previous one ended, so the seven segments form a
            // closed outline.
            linetype_tmp.start = RotatePoint(Ax, Ay, angle);
            linetype_tmp.end = RotatePoint(Bx, By, angle);

            tmpArray.Add(linetype_tmp);

            linetype_tmp.start = linetype_tmp.end;
            linetype_tmp.end = RotatePoint( Cx, Cy,angle);
            tmpArray.Add(linetype_tmp);

            linetype_tmp.start = linetype_tmp.end;
            linetype_tmp.end = RotatePoint(Dx, Dy, angle);
            tmpArray.Add(linetype_tmp);

            linetype_tmp.start = linetype_tmp.end;
            linetype_tmp.end = RotatePoint(Ex, Ey, angle);
            tmpArray.Add(linetype_tmp);            

            linetype_tmp.start = linetype_tmp.end;
            linetype_tmp.end = RotatePoint(Fx,Fy, angle);
            tmpArray.Add(linetype_tmp);            

            linetype_tmp.start = linetype_tmp.end;
            linetype_tmp.end = RotatePoint(Gx, Gy, angle);
            tmpArray.Add(linetype_tmp);            

            // This draws the last line required to complete the arrow
            linetype_tmp.start = linetype_tmp.end;
            linetype_tmp.end = RotatePoint(Ax, Ay, angle);
            tmpArray.Add(linetype_tmp);

            return(tmpArray);

        }





        private PointType RotatePoint(Int16 oldx, Int16 oldy, double rad)
        {
            Int32 origx = Ax;
            Int32 origy = Ay;

            double tx, ty, rx, ry;  
            PointType RotatedPoint = new PointType();


            tx = oldx - origx;
            ty = oldy - origy;


            // Standard rotation by rad radians about the tip. On a screen whose y grows downward,
            // a positive angle turns the arrow clockwise. The Int16 casts below drop the
            // fractional part.
            rx = tx * Math.Cos(rad) - ty * Math.Sin(rad);
            ry = tx * Math.Sin(rad) + ty * Math.Cos(rad);

            RotatedPoint.x = (Int16)(origx + rx);
            RotatedPoint.y = (Int16)(origy + ry);


            return RotatedPoint;

        }
}
}
