/*
 * Provides 2D line helpers: line coefficients in a·x + b·y + c = 0 form built from two points,
 * segment intersection from signed triangle areas, a side-of-line test and a point-on-segment
 * range check.
 */
using UnityEngine;
using System;

[Serializable]
public class LineDesc
{
				public float a;
	public float b;
	public float c;
	public Vector2 pA;
	public Vector2 pB;
	public static Vector2 segmentsIntr(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
	{
		// These are twice the signed areas of triangles abc and abd; opposite signs put c and d on
		// opposite sides of line ab.
		float area_abc = (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
		float area_abd = (a.x - d.x) * (b.y - d.y) - (a.y - d.y) * (b.x - d.x);
		// Unless c and d lie strictly on opposite sides, Vector2.zero is returned, which callers
		// in this code read as no crossing; touching or collinear segments count as no crossing.
		if (!(area_abc * area_abd < 0)) return Vector2.zero;
		float area_cda = (c.x - a.x) * (d.y - a.y) - (c.y - a.y) * (d.x - a.x);
		float area_cdb = area_cda + area_abc - area_abd;
		if (!(area_cda * area_cdb < 0)) return Vector2.zero;
		// t is the fraction of the way from a to b at which the crossing lies.
		float t = area_cda / (area_abd - area_abc);
		float x = t * (b.x - a.x);
		float y = t * (b.y - a.y);
		return new Vector2(a.x + x, a.y + y);
	}
	public static Vector2 GetSegmentsInsectionPoint(LineDesc l1, LineDesc l2)
	{
		return ( LineDesc.segmentsIntr(l1.pA, l1.pB, l2.pA, l2.pB) );
	}
	public static float PointOnSideOfLine(Vector2 p, LineDesc l)
	{
		// Cross product of pA→pB with pA→p: positive when p is left of the direction pA→pB,
		// negative when right, zero on the line. E.g. pA (0,0), pB (1,0), p (0,1) gives 1.
		return (l.pB.x - l.pA.x) * (p.y - l.pA.y) - (p.x - l.pA.x) * (l.pB.y - l.pA.y);
	}
	/// <summary>
	/// Vertical lines get a=1, b=0; others store the negated slope as a with b=1, so a is not normalised.
	/// </summary>
	public static LineDesc GetLineDescFromPoints(Vector2 p1, Vector2 p2)
	{
		LineDesc l = new LineDesc();
		if (p1.x == p2.x)
		{
			l.a = 1;
			l.b = 0;
			l.c = -p1.x;
		}
		else
		{
			l.b = 1;
			l.a = (p2.y - p1.y) / (p1.x - p2.x);
			l.c = -(p1.y + l.a * p1.x);
		}
		l.pA = p1;
		l.pB = p2;
		return l;
	}
	public static bool isPointOfLineOnSegment(Vector2 p, Vector2 p1, Vector2 p2)
	{
		// For sloped segments only the bounding box is checked, so p is assumed to lie on the line
		// through p1 and p2 already.
		if (p1.x == p2.x)
		{
			return (p.x == p1.x) && Mathf.Min(p1.y, p2.y) <= p.y && p.y <= Mathf.Max(p1.y, p2.y);
		}
		else if (p1.y == p2.y)
		{
            return (p.y == p1.y) && Mathf.Min(p1.x, p2.x) <= p.x && p.x <= Mathf.Max(p1.x, p2.x);
		}
		else
		{
			if (Mathf.Min(p1.x, p2.x) > p.x)
			{
				return false;
			}
			if (Mathf.Max(p1.x, p2.x) < p.x)
			{
				return false;
			}
			if (Mathf.Min(p1.y, p2.y) > p.y)
			{
				return false;
			}
			if (Mathf.Max(p1.y, p2.y) < p.y)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void dump()
	{
		Log.Debug("LINE: " + a + "X + " + b + "Y + " + c);
	}
}
