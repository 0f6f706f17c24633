using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine
{
	/// <summary>
	/// Board helpers: the sides of a cell and their offsets (y grows upwards), the neighbour bit
	/// flags and border masks of bordered tiles, and small helpers for coroutines, random picks,
	/// vectors and sprites.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Corners of a tile; the value indexes BorderedTile.borders.
		/// </summary>
		public enum TileBorder
		{
			LeftTop = 0,
			RightTop = 1,
			RightBottom = 2,
			LeftBottom = 3,
		}

		// Neighbour bit flags, the keys of DirMap and of BorderedTile.Env.
		private const int TOP = 1;
		private const int BOTTOM = 2;
		private const int RIGHT = 4;
		private const int LEFT = 8;
		private const int TOP_RIGHT = 16;
		private const int TOP_LEFT = 32;
		private const int BOTTOM_RIGHT = 64;
		private const int BOTTOM_LEFT = 128;

		public static readonly Side[] straightSides = { Side.Top, Side.Bottom, Side.Right, Side.Left };

		public static readonly Side[] slantedSides = { Side.TopRight, Side.TopLeft, Side.BottomRight, Side.BottomLeft };

		public static readonly Side[] allSides =
		{
			Side.Top, Side.Bottom, Side.Right, Side.Left, Side.TopRight, Side.TopLeft, Side.BottomRight, Side.BottomLeft
		};

		/// <summary>
		/// Neighbour flag -> (x, y) offset of that neighbour.
		/// </summary>
		public static readonly Dictionary<int, int[]> DirMap = new Dictionary<int, int[]>
		{
			{ TOP, new[] { 0, 1 } },
			{ BOTTOM, new[] { 0, -1 } },
			{ RIGHT, new[] { 1, 0 } },
			{ LEFT, new[] { -1, 0 } },
			{ TOP_RIGHT, new[] { 1, 1 } },
			{ TOP_LEFT, new[] { -1, 1 } },
			{ BOTTOM_RIGHT, new[] { 1, -1 } },
			{ BOTTOM_LEFT, new[] { -1, -1 } },
		};

		/// <summary>
		/// The neighbours that decide each corner: its horizontal, vertical and diagonal neighbour.
		/// </summary>
		public static readonly Dictionary<TileBorder, int[]> GroundBorderNears = new Dictionary<TileBorder, int[]>
		{
			{ TileBorder.LeftTop, new[] { LEFT, TOP, TOP_LEFT } },
			{ TileBorder.RightTop, new[] { RIGHT, TOP, TOP_RIGHT } },
			{ TileBorder.RightBottom, new[] { RIGHT, BOTTOM, BOTTOM_RIGHT } },
			{ TileBorder.LeftBottom, new[] { LEFT, BOTTOM, BOTTOM_LEFT } },
		};

		/// <summary>
		/// Per corner, the open-neighbour masks that show a border; the position in the list is the
		/// sprite index: outer corner (with and without the diagonal), edge along the horizontal
		/// neighbour, edge along the vertical neighbour, inner corner.
		/// </summary>
		public static readonly Dictionary<TileBorder, int[]> GroundBorderMasks = new Dictionary<TileBorder, int[]>
		{
			{ TileBorder.LeftTop, CornerMasks(LEFT, TOP, TOP_LEFT) },
			{ TileBorder.RightTop, CornerMasks(RIGHT, TOP, TOP_RIGHT) },
			{ TileBorder.RightBottom, CornerMasks(RIGHT, BOTTOM, BOTTOM_RIGHT) },
			{ TileBorder.LeftBottom, CornerMasks(LEFT, BOTTOM, BOTTOM_LEFT) },
		};

		/// <summary>
		/// The same masks for narrow path tiles, where "open" means the neighbour has no path.
		/// </summary>
		public static readonly Dictionary<TileBorder, int[]> PathBorderMasks = new Dictionary<TileBorder, int[]>
		{
			{ TileBorder.LeftTop, CornerMasks(LEFT, TOP, TOP_LEFT) },
			{ TileBorder.RightTop, CornerMasks(RIGHT, TOP, TOP_RIGHT) },
			{ TileBorder.RightBottom, CornerMasks(RIGHT, BOTTOM, BOTTOM_RIGHT) },
			{ TileBorder.LeftBottom, CornerMasks(LEFT, BOTTOM, BOTTOM_LEFT) },
		};

		private static int[] CornerMasks(int horizontal, int vertical, int diagonal)
		{
			return new[]
			{
				horizontal | vertical | diagonal,
				horizontal | vertical,
				horizontal | diagonal,
				horizontal,
				vertical | diagonal,
				vertical,
				diagonal,
			};
		}

		public static Side MirrorSide(Side side)
		{
			switch (side)
			{
				case Side.Top:
					return Side.Bottom;
				case Side.Bottom:
					return Side.Top;
				case Side.Right:
					return Side.Left;
				case Side.Left:
					return Side.Right;
				case Side.TopRight:
					return Side.BottomLeft;
				case Side.TopLeft:
					return Side.BottomRight;
				case Side.BottomRight:
					return Side.TopLeft;
				case Side.BottomLeft:
					return Side.TopRight;
				default:
					return Side.Null;
			}
		}

		public static int SideOffsetX(Side side)
		{
			switch (side)
			{
				case Side.Right:
				case Side.TopRight:
				case Side.BottomRight:
					return 1;
				case Side.Left:
				case Side.TopLeft:
				case Side.BottomLeft:
					return -1;
				default:
					return 0;
			}
		}

		public static int SideOffsetY(Side side)
		{
			switch (side)
			{
				case Side.Top:
				case Side.TopRight:
				case Side.TopLeft:
					return 1;
				case Side.Bottom:
				case Side.BottomRight:
				case Side.BottomLeft:
					return -1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The horizontal part of a side (Right for TopRight); Null when it has none.
		/// </summary>
		public static Side SideHorizontal(Side side)
		{
			int x = SideOffsetX(side);
			return x > 0 ? Side.Right : (x < 0 ? Side.Left : Side.Null);
		}

		/// <summary>
		/// The vertical part of a side (Top for TopRight); Null when it has none.
		/// </summary>
		public static Side SideVertical(Side side)
		{
			int y = SideOffsetY(side);
			return y > 0 ? Side.Top : (y < 0 ? Side.Bottom : Side.Null);
		}

		/// <summary>
		/// The vector turned by angle degrees in the XY plane.
		/// </summary>
		public static Vector3 Rotate2DVec(this Vector3 vector, float angle)
		{
			float radians = angle * Mathf.Deg2Rad;
			float sin = Mathf.Sin(radians);
			float cos = Mathf.Cos(radians);
			return new Vector3(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos, vector.z);
		}

		/// <summary>
		/// Adds a child object with a SpriteRenderer on the parent's sorting layer at the given
		/// order.
		/// </summary>
		public static SpriteRenderer CreateChildSprite(Transform parent, string name, int sortingOrder)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent, false);
			child.transform.localPosition = Vector3.zero;
			SpriteRenderer renderer = child.AddComponent<SpriteRenderer>();
			SpriteRenderer parentRenderer = parent.GetComponent<SpriteRenderer>();
			if (parentRenderer != null)
			{
				renderer.sortingLayerName = parentRenderer.sortingLayerName;
			}
			renderer.sortingOrder = sortingOrder;
			return renderer;
		}

		/// <summary>
		/// Name of the clip the Animation is playing; null when none is.
		/// </summary>
		public static string GetCurrAnimationName(Animation animation)
		{
			foreach (AnimationState state in animation)
			{
				if (animation.IsPlaying(state.name))
				{
					return state.name;
				}
			}
			return null;
		}

		/// <summary>
		/// Waits until the condition holds, checking it every interval seconds (every frame when no
		/// interval is given).
		/// </summary>
		public static IEnumerator WaitFor(Func<bool> condition, float interval = 0f)
		{
			while (!condition())
			{
				if (interval > 0f)
				{
					yield return new WaitForSeconds(interval);
				}
				else
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Moves random items from source into result until result holds count items or source is
		/// empty. Items in the blacklist or already in result are dropped from source without being
		/// taken.
		/// </summary>
		public static void RandomMigrate<T>(this List<T> result, List<T> source, int count, List<T> blacklist)
		{
			while (result.Count < count && source.Count > 0)
			{
				int index = Random.Range(0, source.Count);
				T item = source[index];
				source.RemoveAt(index);
				if ((blacklist != null && blacklist.Contains(item)) || result.Contains(item))
				{
					continue;
				}
				result.Add(item);
			}
		}

		/// <summary>
		/// A Catmull-Rom curve through the given points (the array is read again on every Update),
		/// with about smoothness x 4 segments between two points.
		/// </summary>
		public class SmoothCurve
		{
			private readonly Vector3[] _points;

			private readonly int _segments;

			public Vector3[] curvedPoints;

			public int curvedLength;

			public SmoothCurve(Vector3[] points, float smoothness)
			{
				_points = points;
				_segments = Mathf.Max(1, Mathf.RoundToInt(smoothness * 4f));
				curvedLength = points.Length < 2 ? points.Length : (points.Length - 1) * _segments + 1;
				curvedPoints = new Vector3[curvedLength];
				Update();
			}

			public void Update()
			{
				if (_points.Length < 2)
				{
					Array.Copy(_points, curvedPoints, _points.Length);
					return;
				}
				int n = 0;
				for (int i = 0; i < _points.Length - 1; i++)
				{
					Vector3 p0 = _points[Mathf.Max(i - 1, 0)];
					Vector3 p1 = _points[i];
					Vector3 p2 = _points[i + 1];
					Vector3 p3 = _points[Mathf.Min(i + 2, _points.Length - 1)];
					for (int s = 0; s < _segments; s++)
					{
						float t = (float)s / _segments;
						curvedPoints[n++] = CatmullRom(p0, p1, p2, p3, t);
					}
				}
				curvedPoints[n] = _points[_points.Length - 1];
			}

			private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
			{
				float t2 = t * t;
				float t3 = t2 * t;
				return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
			}
		}
	}
}
