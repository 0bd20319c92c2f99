/*
 * Describes puzzle-piece edges in a 460 by 300 box whose default edge runs from (0,150) to
 * (460,150). EdgeInstructions holds one edge per side of a piece. CurveEdgeInstruction builds a
 * 13-point curved tab from jittered, scaled and optionally flipped default coordinates. It can
 * also mirror an existing curve so a neighbouring piece gets a matching edge. FlatEdgeInstruction
 * keeps only its two end points.
 */
using System;
using System.Windows;

namespace PuzzleEngine
{
	public class EdgeInstructions
	{
		public Point StartingPoint { get; set; }
		public EdgeInstructionBase LeftEdge { get { return Instructions[0]; } set { Instructions[0] = value; } }
		public EdgeInstructionBase TopEdge { get { return Instructions[1]; } set { Instructions[1] = value; } }
		public EdgeInstructionBase RightEdge { get { return Instructions[2]; } set { Instructions[2] = value; } }
		public EdgeInstructionBase BottomEdge { get { return Instructions[3]; } set { Instructions[3] = value; } }

		/// <summary>
		/// Slots 0 to 3 back LeftEdge, TopEdge, RightEdge and BottomEdge. They stay null until
		/// assigned.
		/// </summary>
		private EdgeInstructionBase[] Instructions = new EdgeInstructionBase[4];
	}

	public abstract class EdgeInstructionBase
	{
		public static double DefaultHoriztonalStartCoordinate = 0;
		public static double DefaultVerticalStartCoordinate = 150;
		public static double DefaultHoriztonalEndCoordinate = 460;
		public static double DefaultVerticalEndCoordinate = 150;
		public static double EdgeHeight = 300;
		public static double EdgeWidth = 460;
		protected static Random rnd = new Random();

		protected const int RandomOffset = 20;

		public virtual Point FirstPoint { get; set; }
		public virtual Point LastPoint { get; set; }

		public static Point CreateStartPoint()
		{
			return new Point(DefaultHoriztonalStartCoordinate, DefaultVerticalStartCoordinate);
		}

		public static Point CreateEndPoint()
		{
			return new Point(DefaultHoriztonalEndCoordinate, DefaultVerticalEndCoordinate);
		}

		public static Point CreateRandomStartPoint(bool Horizontal, bool Vertical)
		{
			return CreateRandomPoint(Horizontal, Vertical, DefaultHoriztonalStartCoordinate, DefaultVerticalStartCoordinate);
		}

		public static Point CreateRandomEndPoint(bool Horizontal, bool Vertical)
		{
			return CreateRandomPoint(Horizontal, Vertical, DefaultHoriztonalEndCoordinate, DefaultVerticalEndCoordinate);
		}

		/// <summary>
		/// rnd.Next excludes its upper bound, so X moves by -20 to 19. Y only moves by 0 to 39,
		/// which is always downward in screen coordinates.
		/// </summary>
		private static Point CreateRandomPoint(bool Horizontal, bool Vertical, double X, double Y)
		{
			if (Horizontal)
			{
				X = X + rnd.Next(-RandomOffset, RandomOffset);
			}
			if (Vertical)
			{
				Y = Y + rnd.Next(0, RandomOffset * 2);
			}
			return new Point(X, Y);
		}

		/// <summary>
		/// Shifts a point one edge width to the right, so (10,150) becomes (470,150).
		/// </summary>
		public static Point CarryOverPointFromAbove(Point p) {
			return new Point(EdgeWidth + p.X, p.Y);
		}
	}

	public class CurveEdgeInstruction : EdgeInstructionBase
	{
		/// <summary>
		/// Points 3, 6 and 9 sit exactly halfway between their neighbours, so recomputing them in
		/// CreateEdge keeps these defaults. For example, (230,150) and (150,55) give (190,102.5).
		/// </summary>
		public static double[] DefaultHorizontalCoordinates = new double[]{
				DefaultHoriztonalStartCoordinate,
				180,
				230,
				190,
				150,
				165,
				230,
				295,
				310,
				270,
				230,
				280,
				DefaultHoriztonalEndCoordinate,
			};

		public static double[] DefaultVerticalCoordinates = new double[]{
				DefaultVerticalStartCoordinate,
				200,
				150,
				102.5,
				55,
				3,
				3,
				3,
				55,
				102.5,
				150,
				200,
				DefaultVerticalEndCoordinate,
			};

		/// <summary>
		/// Equals 12 and is declared after the arrays so that their length is already known.
		/// </summary>
		public static int LastIndex = DefaultHorizontalCoordinates.Length - 1;
		public bool Inny { get; set; }
		public double[] HorizontalCoordinates = new double[DefaultHorizontalCoordinates.Length];
		public double[] VerticalCoordinates = new double[DefaultVerticalCoordinates.Length];

		/// <summary>
		/// Only interior points 1 to 11 are filled from the defaults. Without a StartPoint or
		/// EndPoint, index 0 or 12 keeps the array's zero value rather than (0,150) or (460,150).
		/// </summary>
		public static CurveEdgeInstruction CreateEdge(Point? StartPoint, Point? EndPoint, bool Randomize = true, bool? Inny = null)
		{
			var ret = new CurveEdgeInstruction();
			ret.Inny = Inny ?? (rnd.Next(2) == 1);
			for (int i = 1; i < LastIndex; i++)
			{
				// When randomizing, points 5 and 7 get the same jitter as the other non-midpoint
				// indices.
				if (Randomize && (i == 5 || i == 7))
				{
					ret.HorizontalCoordinates[i] = DefaultHorizontalCoordinates[i] + rnd.Next(-RandomOffset, RandomOffset);
					ret.VerticalCoordinates[i] = DefaultVerticalCoordinates[i] + rnd.Next(0, RandomOffset * 2);
				}
				else if (Randomize && i != 3 && i != 6 && i != 9) //dont randomize the midpoints we calculate below
				{
					ret.HorizontalCoordinates[i] = DefaultHorizontalCoordinates[i] + rnd.Next(-RandomOffset, RandomOffset);
					ret.VerticalCoordinates[i] = DefaultVerticalCoordinates[i] + rnd.Next(0, RandomOffset * 2);
				}
				else
				{
					ret.HorizontalCoordinates[i] = DefaultHorizontalCoordinates[i];
					ret.VerticalCoordinates[i] = DefaultVerticalCoordinates[i];
				}
			}

			//calculate the midpoint between each set of P to smooth out curve
			var mid = GetRandomMidpoint(
				new Point(ret.HorizontalCoordinates[2], ret.VerticalCoordinates[2]),
				new Point(ret.HorizontalCoordinates[4], ret.VerticalCoordinates[4])
				);
			ret.HorizontalCoordinates[3] = mid.X;
			ret.VerticalCoordinates[3] = mid.Y;

			mid = GetRandomMidpoint(
				new Point(ret.HorizontalCoordinates[5], ret.VerticalCoordinates[5]),
				new Point(ret.HorizontalCoordinates[7], ret.VerticalCoordinates[7])
				);
			ret.HorizontalCoordinates[6] = mid.X;
			ret.VerticalCoordinates[6] = mid.Y;

			mid = GetRandomMidpoint(
				new Point(ret.HorizontalCoordinates[8], ret.VerticalCoordinates[8]),
				new Point(ret.HorizontalCoordinates[10], ret.VerticalCoordinates[10])
				);
			ret.HorizontalCoordinates[9] = mid.X;
			ret.VerticalCoordinates[9] = mid.Y;

			if (Randomize)
			{
				//lets make some random bumps smaller
				var chopVal = 0.35;
				// chop falls between 0.825 and 1.175, so a value of 0.9 moves an X of 230 to 207.
				// Scaling about x = 0 stretches or squeezes the whole bump horizontally.
				var chop = 1 - (chopVal / 2) + ((rnd.NextDouble()) * chopVal);
				for (int i = 1; i < LastIndex; i++)
				{
					ret.HorizontalCoordinates[i] = ret.HorizontalCoordinates[i] * chop;
				}
			}

			// The end points are written after the scaling so that a caller's shared corner points
			// are never distorted.
			if (StartPoint.HasValue)
			{
				ret.HorizontalCoordinates[0] = StartPoint.Value.X;
				ret.VerticalCoordinates[0] = StartPoint.Value.Y;
			}

			if (EndPoint.HasValue)
			{
				ret.HorizontalCoordinates[LastIndex] = EndPoint.Value.X;
				ret.VerticalCoordinates[LastIndex] = EndPoint.Value.Y;
			}
			return ret;
		}

		/// <summary>
		/// The result is deterministic despite the name. When dx is nonzero, y equals dy/2, so the
		/// point lies exactly halfway between p1 and p2.
		/// </summary>
		private static Point GetRandomMidpoint(Point p1, Point p2)
		{
			var dx = p1.X- p2.X;
			var dy = p1.Y - p2.Y;
			var x = dx / 2;
			var y = dy * x / dx;
			return new Point( p2.X + x, p2.Y + y);
		}

		public Point[] GetPoints()
		{
			var ret = new Point[LastIndex + 1];
			for (int i = 0; i <= LastIndex; i++)
			{
				// An inny edge mirrors Y about the box height, so a tab tip at 3 is drawn at 297
				// and points the other way.
				ret[i] = new Point(HorizontalCoordinates[i], Inny ? EdgeHeight - VerticalCoordinates[i] : VerticalCoordinates[i]);
			}
			return ret;
		}

		public override Point LastPoint
		{
			get { return new Point(HorizontalCoordinates[LastIndex], Inny ? EdgeHeight - VerticalCoordinates[LastIndex] : VerticalCoordinates[LastIndex]); }
			set { 
				HorizontalCoordinates[LastIndex] = value.X;
				// The setter undoes the flip applied by the getter, so reading LastPoint back
				// returns the value just set.
				VerticalCoordinates[LastIndex] = Inny ? EdgeHeight - value.Y : value.Y;
			}
		}

		public override Point FirstPoint
		{
			get
			{
				return new Point(HorizontalCoordinates[0], Inny ? EdgeHeight - VerticalCoordinates[0] : VerticalCoordinates[0]);
			}
			set { 
				HorizontalCoordinates[0] = value.X;
				VerticalCoordinates[0] = Inny ? EdgeHeight - value.Y : value.Y;
			}
		}

		/// <summary>
		/// Point i is taken from point 12 - i, and both X and Y are mirrored. Because Inny is
		/// toggled as well, the drawn Y of each point equals the opposing edge's drawn Y. For
		/// example, an opposing outy point at (230,3) becomes a raw (230,297) that is drawn at
		/// (230,3). The result is the same shape traced in the opposite direction with X mirrored,
		/// so it fits against the opposing edge.
		/// </summary>
		public static CurveEdgeInstruction CreateReverse(CurveEdgeInstruction OpposingEdge)
		{
			var ret = new CurveEdgeInstruction();
			ret.Inny = !OpposingEdge.Inny;
			for (int i = 0; i <= LastIndex; i++)
			{
				ret.HorizontalCoordinates[i] = EdgeWidth - OpposingEdge.HorizontalCoordinates[LastIndex - i];
				ret.VerticalCoordinates[i] = EdgeHeight - OpposingEdge.VerticalCoordinates[LastIndex - i];
			}

			return ret;
		}
	}
	public class FlatEdgeInstruction : EdgeInstructionBase
	{

		/// <summary>
		/// These four fields hold the only state of a flat edge. FirstPoint and LastPoint read and
		/// write them directly without any flip.
		/// </summary>
		public double HoriztonalStartCoordinate;
		public double VerticalStartCoordinate;
		public double HoriztonalEndCoordinate;
		public double VerticalEndCoordinate;

		public override Point FirstPoint
		{
			get { return new Point(HoriztonalStartCoordinate, VerticalStartCoordinate); }
			set
			{
				HoriztonalStartCoordinate = value.X;
				VerticalStartCoordinate = value.Y;
			}
		}

		public override Point LastPoint
		{
			get { return new Point(HoriztonalEndCoordinate, VerticalEndCoordinate); }
			set
			{
				HoriztonalEndCoordinate = value.X;
				VerticalEndCoordinate = value.Y;
			}
		}
		/// <summary>
		/// A null StartPoint or EndPoint falls back to (0,150) or (460,150) respectively, unlike
		/// the curved edge.
		/// </summary>
		public static FlatEdgeInstruction CreateEdge(Point? StartPoint, Point? EndPoint)
		{
			var ret = new FlatEdgeInstruction();
			if (StartPoint.HasValue)
			{
				ret.HoriztonalStartCoordinate = StartPoint.Value.X;
				ret.VerticalStartCoordinate = StartPoint.Value.Y;
			}
			else
			{
				ret.HoriztonalStartCoordinate = DefaultHoriztonalStartCoordinate;
				ret.VerticalStartCoordinate = DefaultVerticalStartCoordinate;
			}

			if (EndPoint.HasValue)
			{
				ret.HoriztonalEndCoordinate = EndPoint.Value.X;
				ret.VerticalEndCoordinate = EndPoint.Value.Y;
			}
			else
			{
				ret.HoriztonalEndCoordinate = DefaultHoriztonalEndCoordinate;
				ret.VerticalEndCoordinate = DefaultVerticalEndCoordinate;
			}
			return ret;
		}
	}
}
