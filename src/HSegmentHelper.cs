/*
 * Builds and queries horizontal ground spans for 2D placement. An HSegmentListInspector collects
 * its active HSegment children as HSegmentElement spans, each a height y over an inclusive x
 * range. HSegmentGroupList.Construct sorts those spans by left edge, clusters chained x overlaps
 * into HSegmentGroup nodes and links the groups into a doubly linked list. GetY walks that list
 * from a cached current node to find the height under a position, and falls back to BaseY when
 * nothing matches. HSegmentList does the same walk over single HSegmentData spans, and HParallax
 * separately drags an object along x in proportion to a target's movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HParallax : MonoBehaviour
{
	private Transform _target;
	private float _targetStartX;
	private float _startX;

	[SerializeField]
	private float _factor = 1;

	public Transform Target
	{
		get { return _target; }
		set { _target = value; }
	}

	/// <summary>
	/// Target must be set first, and this must run before OnUpdate, because both starting x values
	/// are captured here.
	/// </summary>
	public void OnInit()
	{
		_targetStartX = _target.position.x;
		_startX = transform.position.x;
	}

	public void OnUpdate()
	{
		Vector3 v = transform.position;
		// Only x changes. With factor 0.5 and the target moving from 10 to 14, this object ends up
		// 2 units right of its start x.
		v.x = _startX + (_target.position.x - _targetStartX) * _factor;
		transform.position = v;
	}
}

[SelectionBase]
public class HSegment : MonoBehaviour
{
	/// <summary>
	/// The span runs from the object's x to x plus this value, at the object's y.
	/// </summary>
	[SerializeField]
	[InspectorName("Length")]
	private float _x2 = 1;

	private Color _color = Color.blue;

	public Color Color { set { _color = value; } }

	public HSegmentElement Element
	{
		get
		{
			Vector3 v = transform.position;
			return new HSegmentElement(v.y, v.x, v.x + _x2);
		}
	}

	private void OnValidate()
	{
		// Segments take the gizmo color from their parent inspector so a whole set draws in one
		// color.
		var container = transform.GetComponentInParent<HSegmentListInspector>();
		if (container != null)
		{
			_color = container.Color;
		}
	}

	private void OnDrawGizmos()
	{
		Vector3 v = transform.position;
		float x1 = v.x;
		float x2 = v.x + _x2;
		float y = v.y;
		GizmosHelper.DrawHLine(x1, x2, y + 0.01f, _color);
		GizmosHelper.DrawHLine(x1, x2, y, _color);
		GizmosHelper.DrawHLine(x1, x2, y - 0.01f, _color);
	}
}

public class HSegmentData
{
	private float _y;
	private float _x1;
	private float _x2;

	public HSegmentData(float y, float x1, float x2)
	{
		_y = y;
		_x1 = x1;
		_x2 = x2;
	}

	public float Y { get { return _y; } }
	public float X1 { get { return _x1; } }
	public float X2 { get { return _x2; } }

	private HSegmentData _prev;
	public HSegmentData Prev
	{
		get { return _prev; }
		set { _prev = value; }
	}

	private HSegmentData _next;
	public HSegmentData Next
	{
		get { return _next; }
		set { _next = value; }
	}

	public void OnDrawGizmos(Color color)
	{
		GizmosHelper.DrawHLine(_x1, _x2, _y + 0.01f, color);
		GizmosHelper.DrawHLine(_x1, _x2, _y, color);
		GizmosHelper.DrawHLine(_x1, _x2, _y - 0.01f, color);
	}
}

public class HSegmentElement
{
	private float _y;
	private float _x1;
	private float _x2;

	public HSegmentElement(float y, float x1, float x2)
	{
		_y = y;
		_x1 = x1;
		_x2 = x2;
	}

	public float Y { get { return _y; } }
	public float X1 { get { return _x1; } }
	public float X2 { get { return _x2; } }

	public bool Contains(float x)
	{
		// Both ends are inclusive, so an x exactly on an edge belongs to the span.
		return x >= _x1 && x <= _x2;
	}

	public void OnDrawGizmos(Color color)
	{
		GizmosHelper.DrawHLine(_x1, _x2, _y + 0.01f, color);
		GizmosHelper.DrawHLine(_x1, _x2, _y, color);
		GizmosHelper.DrawHLine(_x1, _x2, _y - 0.01f, color);
	}
}

public class HSegmentGroup
{
	private List<HSegmentElement> _segments;
	private bool _isAscending;
	private float _x1;
	private float _x2;

	/// <summary>
	/// The bounds start inverted so the first Add sets both edges to that segment's edges. Until
	/// then the group rejects any finite x in GetY, which keeps an empty group from indexing its
	/// list.
	/// </summary>
	public HSegmentGroup(int capacity, bool ascending)
	{
		_segments = new List<HSegmentElement>(capacity);
		_isAscending = ascending;
		_x1 = float.MaxValue;
		_x2 = float.MinValue;
	}

	public float X1 { get { return _x1; } }

	public float X2 { get { return _x2; } }

	public HSegmentGroup Prev { get; set; }
	public HSegmentGroup Next { get; set; }

	/// <summary>
	/// Widens the group's x bounds, then inserts the segment keeping Y sorted: increasing when
	/// ascending, decreasing otherwise. A segment with an equal Y goes after the existing ones.
	/// </summary>
	public void Add(HSegmentElement segment)
	{
		if (segment.X1 < _x1)
		{
			_x1 = segment.X1;
		}
		if (segment.X2 > _x2)
		{
			_x2 = segment.X2;
		}

		int count = _segments.Count;
		if (count == 0)
		{
			_segments.Add(segment);
			return;
		}

		float y = segment.Y;
		if (_isAscending)
		{
			// Appending when it keeps the order avoids scanning the list.
			if (y >= _segments[count - 1].Y)
			{
				_segments.Add(segment);
			}
			else
			{
				// With Ys [1, 3, 5], adding 2 fails the append test, and the scan inserts it
				// before 3 to give [1, 2, 3, 5].
				for (int i = 0; i < count; i++)
				{
					if (y < _segments[i].Y)
					{
						_segments.Insert(i, segment);
						break;
					}
				}
			}
		}
		else
		{
			if (y <= _segments[count - 1].Y)
			{
				_segments.Add(segment);
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					if (y > _segments[i].Y)
					{
						_segments.Insert(i, segment);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns defaultY when x lies outside the group's combined bounds, otherwise the Y of the
	/// first segment in sorted order that passes the checks below.
	/// </summary>
	public float GetY(Vector3 position, float defaultY)
	{
		float x = position.x;
		if (x < _x1 || x > _x2)
		{
			return defaultY;
		}

		float y = position.y;
		int count = _segments.Count;

		if (_isAscending)
		{
			// Ascending: a position above the highest segment gets defaultY. Otherwise the lowest
			// segment whose span contains x wins, whatever position.y is.
			if (y > _segments[count - 1].Y)
			{
				return defaultY;
			}

			for (int i = 0; i < count; i++)
			{
				HSegmentElement segment = _segments[i];
				if (segment.Contains(x))
				{
					return segment.Y;
				}
			}
		}
		else
		{
			// Descending: a position below the lowest segment gets defaultY. Segments above y are
			// skipped, so with Ys [5, 3, 1] and y = 4 the first containing span from 3 down is
			// returned.
			if (y < _segments[count - 1].Y)
			{
				return defaultY;
			}

			for (int i = 0; i < count; i++)
			{
				HSegmentElement segment = _segments[i];
				if (segment.Y > y)
				{
					continue;
				}

				if (segment.Contains(x))
				{
					return segment.Y;
				}
			}
		}

		return defaultY;
	}

	public void OnDrawGizmos(Color color)
	{
		int count = _segments != null ? _segments.Count : 0;
		for (int i = 0; i < count; i++)
		{
			_segments[i].OnDrawGizmos(color);
		}
	}
}

public class HSegmentList
{
	private float _baseY;
	private HSegmentData _head;
	private HSegmentData _tail;
	private HSegmentData _current;

	public HSegmentList()
	{
	}

	public float BaseY { get { return _baseY; } set { _baseY = value; } }

	/// <summary>
	/// Appends at the tail without sorting or checking overlap. The walk in GetY assumes spans were
	/// added left to right and do not overlap.
	/// </summary>
	public void Add(HSegmentData segment)
	{
		if (_head == null)
		{
			_head = segment;
			_tail = _head;
		}
		else
		{
			if (_head == _tail)
			{
				_tail = segment;
				_head.Next = _tail;
				_tail.Prev = _head;
			}
			else
			{
				_tail.Next = segment;
				segment.Prev = _tail;
				_tail = segment;
			}
		}
	}

	// Searching within big list is slow and may reduce performance!
	public float GetY(float x)
	{
		if (_head == null)
		{
			return _baseY;
		}

		// _current persists between calls, so nearby queries move only a few nodes from the last
		// hit.
		if (_current == null)
		{
			_current = _head;
		}

		// Walks left. If x falls in the gap after a previous span, it returns _baseY and leaves
		// _current where it was. For example, with spans [0,2] and [4,6], current [4,6] and x = 3,
		// the result is _baseY because 3 > 2.
		if (x < _current.X1)
		{
			while (true)
			{
				HSegmentData prev = _current.Prev;
				if (prev != null)
				{
					// We reach beyond segment range, stop here!
					if (x > prev.X2)
					{
						return _baseY;
					}
					_current = prev;

					if (x >= _current.X1)
					{
						return _current.Y;
					}
					else
					{
						continue;
					}
				}
				else
				{
					return _baseY;
				}
			}
		}
		else if (x > _current.X2)
		{
			while (true)
			{
				HSegmentData next = _current.Next;
				if (next != null)
				{
					// We reach beyond segment range, stop here!
					if (x < next.X1)
					{
						return _baseY;
					}

					_current = next;

					if (x <= _current.X2)
					{
						return _current.Y;
					}
					else
					{
						continue;
					}
				}
				else
				{
					return _baseY;
				}
			}
		}

		// Here x lies inside the current span, edges included.
		return _current.Y;
	}

	public void Traverse(Action<HSegmentData> callback)
	{
		HSegmentData c= _head;
		while (c != null)
		{
			callback.Invoke(c);
			c = c.Next;
		}
	}

	public void OnDrawGizmos(Color color)
	{
		HSegmentData d = _head;
		while (d != null)
		{
			d.OnDrawGizmos(color);
			d = d.Next;
		}

		// The base line is drawn over a fixed x range of -100 to 100.
		GizmosHelper.DrawHLine(-100, 100, _baseY, color);
	}
}

public class HSegmentGroupList
{
	private float _baseY;
	private HSegmentGroup _head;
	private HSegmentGroup _tail;
	private HSegmentGroup _current;

	public HSegmentGroupList()
	{
	}

	public float BaseY { get { return _baseY; } set { _baseY = value; } }

	// Does NOT check for data correctness. Must call this function before using anything else!
	public void Construct(List<HSegmentElement> segments, bool ascending)
	{
		var count = segments.Count;
		if (count == 0)
		{
			return;
		}

		// Sort ascendingly from left to right
		segments.Sort((segment1, segment2) => segment1.X1.CompareTo(segment2.X1));

		// Clusters the spans breadth-first. Each dequeued span pulls in the following spans whose
		// X1 is not past its X2, so chained overlaps join one group. For example, [0,2], [1,5],
		// [4,6] and [7,8] give groups {[0,2], [1,5], [4,6]} and {[7,8]}.
		var queue = new Queue<HSegmentElement>(count);
		do
		{
			// The passed list is sorted in place and shortened as spans move into groups. Each
			// group reserves capacity for the full starting count.
			var group = new HSegmentGroup(count, ascending);
			queue.Enqueue(segments.RemoveFirst());

			do
			{
				var first = queue.Dequeue();
				group.Add(first);

				while (segments.Count > 0)
				{
					var near = segments[0];
					if (near.X1 > first.X2)
					{
						break;
					}

					queue.Enqueue(near);
					segments.RemoveAt(0);
				}
			}
			while (queue.Count > 0);

			Add(group);
		}
		while (segments.Count > 0);
	}

	/// <summary>
	/// Same tail linking as HSegmentList.Add, but for groups.
	/// </summary>
	private void Add(HSegmentGroup group)
	{
		if (_head == null)
		{
			_head = group;
			_tail = _head;
		}
		else
		{
			if (_head == _tail)
			{
				_tail = group;
				_head.Next = _tail;
				_tail.Prev = _head;
			}
			else
			{
				_tail.Next = group;
				group.Prev = _tail;
				_tail = group;
			}
		}
	}

	// Searching within big list is slow and may reduce performance!
	public float GetY(Vector3 position)
	{
		if (_head == null)
		{
			return _baseY;
		}

		if (_current == null)
		{
			_current = _head;
		}

		// Same cached walk as HSegmentList.GetY, except a hit delegates to the group. The group
		// can still return _baseY when no segment in it matches.
		float x = position.x;

		if (x < _current.X1)
		{
			while (true)
			{
				HSegmentGroup prev = _current.Prev;
				if (prev != null)
				{
					// We reach beyond segment range, stop here!
					if (x > prev.X2)
					{
						return _baseY;
					}
					_current = prev;

					if (x >= _current.X1)
					{
						return _current.GetY(position, _baseY);
					}
					else
					{
						continue;
					}
				}
				else
				{
					return _baseY;
				}
			}
		}
		else if (x > _current.X2)
		{
			while (true)
			{
				HSegmentGroup next = _current.Next;
				if (next != null)
				{
					// We reach beyond segment range, stop here!
					if (x < next.X1)
					{
						return _baseY;
					}

					_current = next;

					if (x <= _current.X2)
					{
						return _current.GetY(position, _baseY);
					}
					else
					{
						continue;
					}
				}
				else
				{
					return _baseY;
				}
			}
		}

		return _current.GetY(position, _baseY);
	}

	public void Traverse(Action<HSegmentGroup> callback)
	{
		HSegmentGroup c = _head;
		while (c != null)
		{
			callback.Invoke(c);
			c = c.Next;
		}
	}

	public void OnDrawGizmos(Color color)
	{
		HSegmentGroup g = _head;
		while (g != null)
		{
			g.OnDrawGizmos(color);
			g = g.Next;
		}

		GizmosHelper.DrawHLine(-100, 100, _baseY, color);
	}
}

public class HSegmentListInspector : MonoBehaviour
{
	[SerializeField]
	private float _baseY;

	[SerializeField]
	private Color _color = Color.blue;

	public Color Color { get { return _color; } }

	/// <summary>
	/// Collects only active children that have an HSegment, in hierarchy order. Construct re-sorts
	/// them, so sibling order does not matter. The ascending flag is passed to every group.
	/// </summary>
	public HSegmentGroupList GetSegmentList(bool ascending)
	{
		var sl = new HSegmentGroupList();
		sl.BaseY = _baseY;
		int count = transform.childCount;

		var sePoints = new List<HSegmentElement>(count);
		for (int i = 0; i < count; i++)
		{
			var child = transform.GetChild(i);
			if (child.gameObject.activeInHierarchy)
			{
				var se = child.GetComponent<HSegment>();
				if (se != null)
				{
					sePoints.Add(se.Element);
				}
			}
		}

		sl.Construct(sePoints, ascending);
		return sl;
	}

	/// <summary>
	/// Pushes this color to each active child segment whenever inspector values change.
	/// </summary>
	private void OnValidate()
	{
		int count = transform.childCount;
		for (int i = 0; i < count; i++)
		{
			var child = transform.GetChild(i);
			if (child.gameObject.activeInHierarchy)
			{
				var se = child.GetComponent<HSegment>();
				if (se != null)
				{
					se.Color = _color;
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		GizmosHelper.DrawHLine(-100, 100, _baseY, _color);
	}
}
