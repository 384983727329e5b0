/*
 * Draws an animated waiting overlay: an L-shaped double bracket in each corner and a three-band
 * line that sweeps down and back up. Each frame invalidates the element, so OnRender redraws
 * everything. The line's position comes from time elapsed since construction, not from the frame
 * count.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace WaitCV;

public sealed class WaitOverlay : FrameworkElement
{
	private const double CornerThickness = 5;
	private const double CornerDetailThickness = 2;
	private const double CornerDetailGap = 1;
	private const double EdgeScanLineThickness = 1;
	private const double ScanLineHorizontalInset = 5;
	private const double ScanLineGap = 1;
	private const double ScanLineThickness = 5;
	/// <summary>
	/// Total height of the scan-line group is 1 + 1 + 5 + 1 + 1 = 9 pixels.
	/// </summary>
	private const double ScanLineGroupThickness = EdgeScanLineThickness + ScanLineGap + ScanLineThickness + ScanLineGap + EdgeScanLineThickness;
	private const double ScanPixelsPerSecond = 360;
	/// <summary>
	/// Starts at construction, so the sweep begins at the top and moves at the same speed whatever
	/// the frame rate.
	/// </summary>
	private readonly Stopwatch stopwatch = Stopwatch.StartNew();
	private static readonly Brush AccentBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0x1B, 0xA1, 0xDB));
	/// <summary>
	/// These pens use AccentBrush, which is declared above them, so static initialization creates
	/// it first.
	/// </summary>
	private static readonly Pen CornerPen = CreateCornerPen(CornerThickness);
	private static readonly Pen CornerDetailPen = CreateCornerPen(CornerDetailThickness);

	public WaitOverlay()
	{
		AccentBrush.Freeze();
		IsHitTestVisible = false;
		// Rendering fires once per frame, and the handler's invalidation drives the animation.
		// Unsubscribing on Unloaded keeps the static event from holding this element and redrawing
		// it.
		CompositionTarget.Rendering += OnRendering;
		Unloaded += (_, _) => CompositionTarget.Rendering -= OnRendering;
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);
		var width = ActualWidth;
		var height = ActualHeight;
		// Before layout, or when collapsed, there is no area to draw in.
		if (width <= 0 || height <= 0)
		{
			return;
		}

		// Arm length is a quarter of the shorter side, capped at 60: a 256×256 window gets 60 and
		// a 100×200 window gets 25.
		var cornerLength = Math.Min(60, Math.Min(width, height) / 4);
		DrawCorners(drawingContext, width, height, cornerLength);
		// Drawn after the corners, so the line passes over them.
		DrawScanLine(drawingContext, width, height);
	}

	private void OnRendering(object sender, EventArgs e)
	{
		InvalidateVisual();
	}

	private void DrawCorners(DrawingContext drawingContext, double width, double height, double cornerLength)
	{
		// Insetting by half the pen width makes the 5-wide stroke span 0 to 5 from the edge.
		// Ending each arm at cornerLength - inset lets the round cap reach exactly cornerLength.
		const double inset = CornerThickness / 2;
		// The inner stroke, centered at 7 and 2 wide, spans 6 to 8, which leaves a 1-pixel gap
		// after the outer stroke ends at 5.
		const double detailInset = CornerThickness + CornerDetailGap + CornerDetailThickness / 2;
		// The floor keeps each inner arm at least 2 long past its bend at 7, so the inner bracket
		// doesn't collapse or invert in very small windows.
		var detailLength = Math.Max(detailInset + 2, cornerLength - detailInset);

		DrawCorner(drawingContext, inset, inset, cornerLength - inset, inset, inset, cornerLength - inset, CornerPen);
		DrawCorner(drawingContext, detailInset, detailInset, detailLength, detailInset, detailInset, detailLength, CornerDetailPen);

		// The other three corners mirror the top-left pair by measuring from width, height or
		// both.
		DrawCorner(drawingContext, width - inset, inset, width - cornerLength + inset, inset, width - inset, cornerLength - inset, CornerPen);
		DrawCorner(drawingContext, width - detailInset, detailInset, width - detailLength, detailInset, width - detailInset, detailLength, CornerDetailPen);

		DrawCorner(drawingContext, inset, height - inset, cornerLength - inset, height - inset, inset, height - cornerLength + inset, CornerPen);
		DrawCorner(drawingContext, detailInset, height - detailInset, detailLength, height - detailInset, detailInset, height - detailLength, CornerDetailPen);

		DrawCorner(drawingContext, width - inset, height - inset, width - cornerLength + inset, height - inset, width - inset, height - cornerLength + inset, CornerPen);
		DrawCorner(drawingContext, width - detailInset, height - detailInset, width - detailLength, height - detailInset, width - detailInset, height - detailLength, CornerDetailPen);
	}

	private void DrawScanLine(DrawingContext drawingContext, double width, double height)
	{
		// Travel ends where the group's bottom meets the element's bottom; a height of 256 gives a
		// travel of 247.
		var travel = Math.Max(0, height - ScanLineGroupThickness);
		var y = GetPingPongOffset(travel);
		var scanLineWidth = Math.Max(0, width - (ScanLineHorizontalInset * 2));

		// The bands stack as 1 thick at y, 5 thick at y + 2 and 1 thick at y + 8.
		DrawRect(drawingContext, ScanLineHorizontalInset, y, scanLineWidth, EdgeScanLineThickness);
		DrawRect(drawingContext, ScanLineHorizontalInset, y + EdgeScanLineThickness + ScanLineGap, scanLineWidth, ScanLineThickness);
		DrawRect(drawingContext, ScanLineHorizontalInset, y + EdgeScanLineThickness + ScanLineGap + ScanLineThickness + ScanLineGap, scanLineWidth, EdgeScanLineThickness);
	}

	private double GetPingPongOffset(double travel)
	{
		// If the element is no taller than the group, the line stays pinned at the top.
		if (travel <= 0)
		{
			return 0;
		}

		var cycleLength = travel * 2;
		var distance = stopwatch.Elapsed.TotalSeconds * ScanPixelsPerSecond;
		// Past travel, the position is reflected so the line comes back up. With travel 247, after
		// 1 second the distance is 360, so the offset is 494 - 360 = 134 on the way up.
		var position = distance % cycleLength;
		return position <= travel ? position : cycleLength - position;
	}

	private static void DrawRect(DrawingContext drawingContext, double x, double y, double width, double height)
	{
		// Negative sizes are clamped to zero because Rect throws on them.
		drawingContext.DrawRectangle(AccentBrush, null, new Rect(x, y, Math.Max(0, width), Math.Max(0, height)));
	}

	private static void DrawCorner(
		DrawingContext drawingContext,
		double cornerX,
		double cornerY,
		double horizontalX,
		double horizontalY,
		double verticalX,
		double verticalY,
		Pen pen)
	{
		var geometry = new StreamGeometry();
		using (var context = geometry.Open())
		{
			// The open, unfilled figure runs from the horizontal arm's end through the corner to
			// the vertical arm's end, giving one stroked L.
			context.BeginFigure(new Point(horizontalX, horizontalY), isFilled: false, isClosed: false);
			context.LineTo(new Point(cornerX, cornerY), isStroked: true, isSmoothJoin: false);
			context.LineTo(new Point(verticalX, verticalY), isStroked: true, isSmoothJoin: false);
		}

		geometry.Freeze();
		drawingContext.DrawGeometry(null, pen, geometry);
	}

	private static Pen CreateCornerPen(double thickness)
	{
		var pen = new Pen(AccentBrush, thickness)
		{
			StartLineCap = PenLineCap.Round,
			EndLineCap = PenLineCap.Round,
			LineJoin = PenLineJoin.Round
		};
		// Freezing lets the one static pen be shared by every overlay without change tracking.
		pen.Freeze();
		return pen;
	}
}
