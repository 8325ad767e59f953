/*
 * Draws a page glyph as a WPF Shape: a dim gray page with its top-right corner cut at 45 degrees,
 * a white inner page shrunk ten percent about its centre, and a fold line inside the cut corner.
 * DefiningGeometry stacks three layers in one DrawingGroup, stores the group in Fill as a
 * DrawingBrush, and returns a plain IconSize square for that brush to paint. Both dependency
 * properties route through OnValueChanged, so each change invalidates the visual and rebuilds the
 * drawing.
 */
#pragma warning disable IDE1006

#region Using Directives

using RibbonTests.ExtensionMethods;

using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

#endregion

#nullable enable

namespace RibbonTests.Icons
{
	/// <summary>
	///		Icon inspired by fluent itemplates
	/// </summary>
	/// <remarks>
	/// This control is generated from an SVG, so might be unnecessarily complex
	/// </remarks>
	public class InsertPagesGroupIcon : Shape, INotifyPropertyChanged
	{
		#region Settings

		#region Properties

		#region LineFill

		/// <summary>
		/// Registered with a null default and AffectsRender; a change invalidates the visual and
		/// raises PropertyChanged through OnValueChanged.
		/// </summary>
		public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register
		(
			"LineFill",
			typeof(Brush),
			typeof(InsertPagesGroupIcon),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public Brush LineFill
		{
			get => (Brush) GetValue(LineFillProperty);
			set => SetValue(LineFillProperty, value);
		}

		#endregion

		#region IconSize

		/// <summary>
		/// Defaults to 32. It sizes only the returned square. The page coordinates stay within a
		/// 12.36 by 16 box and reach the icon size through the Uniform DrawingBrush.
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register
		(
			"IconSize",
			typeof(double),
			typeof(InsertPagesGroupIcon),
			new FrameworkPropertyMetadata((double) 32, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public double IconSize
		{
			get => (double) GetValue(IconSizeProperty);
			set => SetValue(IconSizeProperty, value);
		}

		#endregion

		#endregion
		#endregion
		#region INotifyPropertyChanged Implementation

		public event PropertyChangedEventHandler? PropertyChanged;
		/// <summary>
		/// OnValueChanged passes the registered property name explicitly. A call with no argument
		/// would use the calling member's name.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string? name = null) => PropertyChanged?.Invoke
		(
			this,
			new PropertyChangedEventArgs(name)
		);

		#endregion

		#region Invalidator

		/// <summary>
		/// Any property change redraws. PropertyChanged carries the property's name.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((InsertPagesGroupIcon) d).InvalidateVisual();
			((InsertPagesGroupIcon) d).OnPropertyChanged(e.Property.Name);
		}
		/// <summary>
		/// Points DefaultStyleKey at this type, so a style keyed on InsertPagesGroupIcon is the one
		/// looked up for it.
		/// </summary>
		static InsertPagesGroupIcon()
			=> DefaultStyleKeyProperty.OverrideMetadata(typeof(InsertPagesGroupIcon),
			                                            new FrameworkPropertyMetadata(typeof(InsertPagesGroupIcon)));

		/// <summary>
		/// Stretch.None keeps the returned IconSize square at its own size rather than stretching
		/// it to the layout slot.
		/// </summary>
		public InsertPagesGroupIcon() => Stretch = Stretch.None;

		#endregion
		#region Overrides of Shape

		/// <summary>
		/// Builds the drawing from scratch on every read. The layers are added in paint order: the
		/// dim gray page, the scaled white page with the fold cut out, then the scaled white page
		/// with its top-right notch removed.
		/// </summary>
		protected override Geometry DefiningGeometry
		{
			get
			{
				// A pen with no brush and zero width is shared by every GeometryDrawing here, so
				// all shapes are filled only.
				Pen p = new Pen(null, 0);
				Pen p1 = Brushes.LightGray.ToPen();

				// The origin (0, 0), which is the start point of the page outlines.
				Point P = new Point();

				DrawingGroup drawingGroup = new DrawingGroup();

				DrawingGroup pageFillLayer = new DrawingGroup();
				// Scales by 0.9 about (6.18, 8), the centre of the 12.36 by 16 page. Example: x 0
				// maps to 0.618 and x 12.36 maps to 11.745, while y 0 maps to 0.8 and y 16 maps to
				// 15.2. This leaves a dim gray border about 0.6 wide at the sides and 0.8 at the
				// top and bottom.
				pageFillLayer.Transform = new ScaleTransform(0.9, 0.9, 6.1818181818, 8);

				DrawingGroup notchedTopLayer = new DrawingGroup();
				// Uses the same scale and centre as pageFillLayer, so this layer lines up exactly
				// with the white page beneath it.
				notchedTopLayer.Transform = new ScaleTransform(0.9, 0.9, 6.1818181818, 8);

				DrawingCollection dc;


				// The outer page in dim gray runs along the top edge to x 9.27, cuts 3.09 across
				// and 3.09 down to (12.36, 3.09), then follows the right and bottom edges back to
				// the origin. It is drawn unscaled, so it forms both the border and the colour
				// that shows through gaps in the white layer.
				drawingGroup.Children.Add(new GeometryDrawing(Brushes.DimGray, p, new PathGeometry(new List<PathFigure>()
				                                                                                   {
					                                                                                   new PathFigure(
					                                                                                                  P,
					                                                                                                  new PathSegmentCollection()
					                                                                                                  {
						                                                                                                  new PolyLineSegment(
						                                                                                                   new PointCollection()
						                                                                                                   {
							                                                                                                   new Point(
							                                                                                                             9.2727272727,
							                                                                                                             0),
							                                                                                                   new Point(
							                                                                                                             12.3636363636,
							                                                                                                             3.0909090909),
							                                                                                                   new Point(
							                                                                                                             12.3636363636,
							                                                                                                             16),
							                                                                                                   new Point(0, 16)
						                                                                                                   },
						                                                                                                   true
						                                                                                                  )
					                                                                                  },
					                                                                                  true
					                                                                                 )
				                                                                                   }
				                                                                                  )
				                                )
				               );
				// Two figures share one PathGeometry, whose default EvenOdd fill rule leaves their
				// overlap unfilled. The second figure is an L-shaped strip one unit wide: x
				// 8.27–9.27 from the top down to y 4.09, then across to x 12.36 at y 3.09–4.09. It
				// lies wholly inside the page, so it becomes a gap through which the dim gray
				// shows as the fold line.
				pageFillLayer.Children.Add(new GeometryDrawing(Brushes.White, p, new PathGeometry(new List<PathFigure>()
				                                                                                 {
					                                                                                 new PathFigure(
					                                                                                                P,
					                                                                                                new PathSegmentCollection()
					                                                                                                {
						                                                                                                new PolyLineSegment(
						                                                                                                 new PointCollection()
						                                                                                                 {
							                                                                                                 new Point(
							                                                                                                           9.2727272727,
							                                                                                                           0),
							                                                                                                 new Point(
							                                                                                                           12.3636363636,
							                                                                                                           3.0909090909),
							                                                                                                 new Point(
							                                                                                                           12.3636363636,
							                                                                                                           16),
							                                                                                                 new Point(0, 16)
						                                                                                                 },
						                                                                                                 true
						                                                                                                )
					                                                                                },
					                                                                                true
					                                                                               ),
					                                                                                 new PathFigure(
					                                                                                                new Point(
					                                                                                                          9.2727272727,
					                                                                                                          0),
					                                                                                                new PathSegmentCollection()
					                                                                                                {
						                                                                                                new PolyLineSegment(
						                                                                                                 new PointCollection()
						                                                                                                 {
							                                                                                                 new Point(
							                                                                                                           9.2727272727,
							                                                                                                           3.0909090909),
							                                                                                                 new Point(
							                                                                                                           12.3636363636,
							                                                                                                           3.0909090909),
							                                                                                                 new Point(
							                                                                                                           12.3636363636,
							                                                                                                           4.0909090909),
							                                                                                                 new Point(
							                                                                                                           8.2727272727,
							                                                                                                           4.0909090909),
							                                                                                                 new Point(
							                                                                                                           8.2727272727,
							                                                                                                           0)
						                                                                                                 },
						                                                                                                 true
						                                                                                                )
					                                                                                },
					                                                                                true
					                                                                               )
				                                                                                 }
				                                                                                )
				                                )
				              );
				// Added before notchedTopLayer, so the next layer paints over it.
				drawingGroup.Children.Add(pageFillLayer);
				dc = notchedTopLayer.Children;
				// A white page with the block x above 8.27, y below 4.09 taken out. Painted on
				// top, it covers everything except that notch. Only inside the notch do the fold
				// line and the small white triangle between the cut and the fold remain from the
				// layer below.
				dc.Add(new GeometryDrawing(Brushes.White, p, new PathGeometry(new List<PathFigure>()
				                                                              {
					                                                              new PathFigure(P,
					                                                              new PathSegmentCollection()
					                                                              {
						                                                              new PolyLineSegment(new PointCollection()
						                                                              {
							                                                              new Point(8.2727272727, 0), new Point(8.2727272727, 4.0909090909),
							                                                              new Point(12.3636363636, 4.0909090909), new Point(12.3636363636, 16),
							                                                              new Point(0, 16)
						                                                              }, true)
					                                                              }, true)
				                                                              }
				                                                             )
				                              )
				      );
				drawingGroup.Children.Add(notchedTopLayer);
				DrawingBrush drawingBrush = null;
				// First call creates the brush. Later calls reuse the one in Fill and replace only
				// its Drawing; a Fill set from outside that is not an unfrozen DrawingBrush gets a
				// new brush.
				if (!(Fill is DrawingBrush) || Fill.IsFrozen) drawingBrush = new DrawingBrush() { Drawing = drawingGroup, Stretch = Stretch.Uniform };
				else
				{ drawingBrush = (DrawingBrush)GetValue(FillProperty); drawingBrush.Drawing = drawingGroup; }
				// The Shape paints its returned square with this brush, which is how the three
				// layers reach the screen.
				SetValue(FillProperty, drawingBrush);

				// No background square is drawn here, so the brush stretches the page's own 12.36
				// by 16 bounds. Example with IconSize 32: the Uniform scale is min(32/12.36,
				// 32/16) = 2, giving a 24.7 by 32 page. With the brush's default centre alignment,
				// about 3.6 units stay empty on each side.
				return new RectangleGeometry(new Rect(0,0, IconSize, IconSize));
			}
		}

		#endregion
	}
}
