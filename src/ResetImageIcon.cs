/*
 * Draws a small icon as a WPF Shape whose geometry is an IconSize square and whose Fill is a
 * DrawingBrush built from layered geometries. Every dependency property routes changes through
 * OnValueChanged, which invalidates rendering and raises PropertyChanged, so the next
 * DefiningGeometry evaluation rebuilds the drawing. On Loaded the control climbs up to twelve
 * ancestors to learn whether it sits in a QuickAccessMenuItem and to bind IsQuickAccessAbove to
 * the enclosing Ribbon's ShowQuickAccessToolBarAboveRibbon. When both flags are true the icon
 * switches to a single QuickAccessFill colour with cut-out shapes instead of the three LineFill
 * layers.
 */
using Fluent;
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
	public class ResetImageIcon : Shape, INotifyPropertyChanged
	{
		/// <summary>
		/// CallerMemberName fills in the caller's name only when no argument is given;
		/// OnValueChanged always passes the property name explicitly.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Shared change callback for every property of this class; the registered names match the
		/// CLR wrapper names, so PropertyChanged listeners see names such as "LineFill".
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as ResetImageIcon).InvalidateVisual();
			(d as ResetImageIcon).OnPropertyChanged(e.Property.Name);
		}

		private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				try
				{
					DependencyObject p = VisualTreeHelper.GetParent(d as ResetImageIcon);
					bool success = false;
					Enumerable.Range(0, 12).ToList().ForEach(x =>
					{
						if (p is QuickAccessMenuItem) success = (d as ResetImageIcon).IsParentQuickAccess = true;
						else if (p is Ribbon && !(d as ResetImageIcon).IsBound)
						{
							Binding b = new Binding()
							{
								Source = p,
								Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
							};
							(d as ResetImageIcon).SetBinding(IsQuickAccessAboveProperty, b);
						}
						else if (x == Enumerable.Range(0, 12).Max() && !success) (d as ResetImageIcon).IsParentQuickAccess = false;
						else p = VisualTreeHelper.GetParent(p);
					});
				}
				catch { (d as ResetImageIcon).IsParentQuickAccess = false; }
			}
			(d as ResetImageIcon).InvalidateVisual();
			(d as ResetImageIcon).OnPropertyChanged(e.Property.Name);
		}

		/// <summary>
		/// Stretch None keeps the Shape from scaling the returned square, so the 16- or 32-unit
		/// drawing coordinates map one-to-one onto the control. The ancestor search waits for
		/// Loaded because Parent and the visual tree are not yet populated in the constructor.
		/// </summary>
		public ResetImageIcon()
		{
			Stretch = Stretch.None;
			Loaded += ResetImageIcon_Loaded;
		}

		/// <summary>
		/// A return inside the ForEach lambda only ends that iteration, not the loop. Finding a
		/// QuickAccessMenuItem sets IsParentQuickAccess but keeps climbing, so a Ribbon further up
		/// can still be bound. Any exception clears IsParentQuickAccess, including one thrown after
		/// a menu item was found.
		/// </summary>
		private void ResetImageIcon_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				DependencyObject p = Parent;
				bool success = false;
				// Enumerable.Range(0, 12) gives x from 0 to 11; only x == 11 with no success
				// explicitly clears IsParentQuickAccess.
				Enumerable.Range(0, 12).ToList().ForEach(x =>
				{
					if (p is QuickAccessMenuItem)
					{
						success = IsParentQuickAccess = true;
						try
						{
							// The logical Parent is preferred for controls and grids, and other
							// elements fall back to the visual parent; if the retry in the catch
							// throws as well, the outer catch ends the walk.
							if (p is System.Windows.Controls.Control) { p = (p as System.Windows.Controls.Control).Parent; }
							else if (p is Grid) { p = (p as Grid).Parent; }
							else { p = VisualTreeHelper.GetParent(p); }
						}
						catch { p = VisualTreeHelper.GetParent(p); }
					}
					else if (p is Ribbon && !IsBound) 
					{
						// The binding keeps IsQuickAccessAbove in step with the Ribbon's toolbar
						// position, and its AffectsRender metadata redraws the icon whenever the
						// toolbar moves.
						Binding b = new Binding()
						{
							Source = p,
							Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
						};
						// p is not advanced here; IsBound makes every later iteration return early
						// and stops a second binding if Loaded fires again after re-parenting.
						SetBinding(IsQuickAccessAboveProperty, b);
						IsBound = true;
						success = true;
					}
					else
					{
						// After binding the remaining iterations do nothing; a null parent also
						// ends the climb.
						if (IsBound) return;
						else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
						else if (p == null) return;
						else
						{
							try
							{
								if (p is System.Windows.Controls.Control) { p = (p as System.Windows.Controls.Control).Parent; }
								else if (p is Grid) { p = (p as Grid).Parent; }
								else { p = VisualTreeHelper.GetParent(p); }
							}
							catch { p = VisualTreeHelper.GetParent(p); }
						}
					}
				});
			}
			catch { IsParentQuickAccess = false; }
		}

		/// <summary>
		/// Fills the outer rectangle, the first path and the circle in the normal state; with the
		/// null default those layers paint nothing until a brush is supplied.
		/// </summary>
		public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(ResetImageIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public double IconSize
		{
			get => (double)GetValue(IconSizeProperty);
			set => SetValue(IconSizeProperty, value);
		}

		public Brush LineFill
		{
			get => (Brush)GetValue(LineFillProperty);
			set => SetValue(LineFillProperty, value);
		}

		/// <summary>
		/// Paints the inner rectangle over the outer one in the normal state; this layer is skipped
		/// in quick-access mode.
		/// </summary>
		public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(ResetImageIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public Brush LineFill2
		{
			get => (Brush)GetValue(LineFill2Property);
			set => SetValue(LineFill2Property, value);
		}

		/// <summary>
		/// Paints the second path over the first in the normal state; this layer is skipped in
		/// quick-access mode.
		/// </summary>
		public static readonly DependencyProperty LineFill3Property = DependencyProperty.Register("LineFill3", typeof(Brush), typeof(ResetImageIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public Brush LineFill3
		{
			get => (Brush)GetValue(LineFill3Property);
			set => SetValue(LineFill3Property, value);
		}

		/// <summary>
		/// Default 16; only exactly 16 selects the small coordinate set, while every other value
		/// draws the 32-unit layout and the outline square follows IconSize itself.
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(ResetImageIcon),
			new FrameworkPropertyMetadata(16.0,
			FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		/// <summary>
		/// The single colour for all filled and stroked layers when both quick-access flags hold;
		/// defaults to white.
		/// </summary>
		public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(ResetImageIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public Brush QuickAccessFill
		{
			get => (Brush)GetValue(QuickAccessFillProperty);
			set => SetValue(QuickAccessFillProperty, value);
		}

		/// <summary>
		/// Driven by the Ribbon binding made on Loaded; false by default, so outside a Ribbon the
		/// normal colours apply.
		/// </summary>
		public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(ResetImageIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
		public bool IsQuickAccessAbove
		{
			get => (bool)GetValue(IsQuickAccessAboveProperty);
			set => SetValue(IsQuickAccessAboveProperty, value);
		}

		/// <summary>
		/// Set by the Loaded ancestor walk; together with IsQuickAccessAbove it selects
		/// quick-access rendering.
		/// </summary>
		public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(ResetImageIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
		public bool IsParentQuickAccess
		{
			get => (bool)GetValue(IsParentQuickAccessProperty);
			set => SetValue(IsParentQuickAccessProperty, value);
		}

		/// <summary>
		/// Records that the Ribbon binding exists, so it is created at most once per instance.
		/// </summary>
		public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(ResetImageIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
		
		bool IsBound
		{
			get => (bool)GetValue(IsBoundProperty);
			set => SetValue(IsBoundProperty, value);
		}

		/// <summary>
		/// Makes the framework look up a default style keyed on this type rather than on Shape.
		/// </summary>
		static ResetImageIcon()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ResetImageIcon), new FrameworkPropertyMetadata(typeof(ResetImageIcon)));
		}

		/// <summary>
		/// Rebuilds every geometry each time WPF asks for the outline, stores the painted picture
		/// in Fill as a side effect, and returns only the square g[6], which becomes the shape's
		/// bounds and hit-test area.
		/// </summary>
		protected override Geometry DefiningGeometry
		{
			get
			{
				DrawingGroup d = new DrawingGroup();

				/// Start Geometric Definitions
				List<Geometry> g = new List<Geometry>()
				{
					new RectangleGeometry(IconSize == 16 ? new Rect(0, 2.75, 16, 11) : new Rect(0, 5.5, 32, 22)),//top half of back plane
					new RectangleGeometry(IconSize == 16 ? new Rect(1, 3.75, 14, 9) : new Rect(1, 6.5, 30, 20)),//inner rectangle
					new PathGeometry(new List<PathFigure>()
					{
						new PathFigure(IconSize == 16 ? new Point(1, 12.75) : new Point(1, 25.5), new PathSegment[]
						{
							new PolyLineSegment(new List<Point>()
							{
								IconSize == 16 ? new Point(1, 8.75) : new Point(1, 18.5),
								IconSize == 16 ? new Point(4, 5.75) : new Point(8, 11.5),
								IconSize == 16 ? new Point(8.5, 10.25) : new Point(17, 20.5),
								IconSize == 16 ? new Point(11, 7.75) : new Point(22, 15.5),
								IconSize == 16 ? new Point(15, 12.25) : new Point(31, 24.5),//right half of plane
								IconSize == 16 ? new Point(15, 12.75) : new Point(31, 26.5),//right edge
								IconSize == 16 ? new Point(1, 12.75) : new Point(1, 26.5)
							}, true),
						}, true)
					}),
					new PathGeometry(new List<PathFigure>()
					{
						new PathFigure(IconSize == 16 ? new Point(1, 12.75) : new Point(1, 26.5), new PathSegment[]
						{
							new PolyLineSegment(new List<Point>()
							{
								IconSize == 16 ? new Point(1, 9.25) : new Point(1, 19.5),
								IconSize == 16 ? new Point(4, 6.25) : new Point(8, 12.5),
								IconSize == 16 ? new Point(7.5, 9.75) : new Point(15, 19.5),
								IconSize == 16 ? new Point(11, 12.75) : new Point(22, 26.5)
							}, true)
						}, true),//left half of plane
						new PathFigure(IconSize == 16 ? new Point(8.75, 10.5) : new Point(17.5,21), new List<PathSegment>()
						{
							new PolyLineSegment(IconSize == 16 ? new List<Point>()
							{
								new Point(11, 8.25),
								new Point(15,12.75),
								new Point(11.5,12.75)
							} : new List<Point>()
							{
								new Point(22, 16.5),
								new Point(27, 21.5),
								new Point(31, 25.5),
								new Point(31, 26.5),
								new Point(23, 26.5)
							}, true)
						}, true)//white flag
					})
				};

				// Positions matter: g[0] to g[3] come from the initializer, then both branches
				// add, in the same order, the circle g[4], the arc g[5], the outline square g[6]
				// and the edge path g[7], which the steps below address by index.
				if (IconSize != 16)
				{
					g.Add(new EllipseGeometry(new Point(25, 11.5), 2, 2));//white circle on white flag
					// The arc figure is created unfilled, so it shows only as a stroke.
					g.Add(new PathGeometry(new List<PathFigure>()
					{
						new PathFigure(new Point(10, 18), new List<PathSegment>()
						{
							new ArcSegment(new Point(3,11), new Size(7,7), 0, false, SweepDirection.Counterclockwise, true),
							new PolyLineSegment(new List<Point>()
							{
								new Point(1, 11),
								new Point(4, 14),
								new Point(1, 11),
								new Point(4, 8),
								new Point(1, 11),
								new Point(2, 11),
							}, true)
					}, false)
					}));//arc path outline
					g.Add(new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)));//image outline rectangle
					g.Add(new PathGeometry(new List<PathFigure>()
					{
						new PathFigure(new Point(10, 19), new List<PathSegment>()
						{
							new PolyLineSegment(new List<Point>()
							{
								new Point(0,12),
								new Point(0,5.5),
								new Point(4, 5.5),
								new Point(11,18),//white outline of edge
								new Point(11, 9)//white outline of blue line
							}, true)
						},false)
					}));
				}
				else
				{
					// The same four shapes at half scale, for example a circle of radius 1 at
					// (12.5, 5.75) against radius 2 at (25, 11.5).
					g.Add(new EllipseGeometry(new Point(12.5, 5.75), 1, 1));//white circle on white flag
					g.Add(new PathGeometry(new List<PathFigure>()
					{
						new PathFigure(new Point(5, 9), new List<PathSegment>()
						{
							new ArcSegment(new Point(1.5,5.5), new Size(3.5,3.5), 0, false, SweepDirection.Counterclockwise, true),
							new PolyLineSegment(new List<Point>()
							{
								new Point(1, 5.5),
								new Point(2,7),
								new Point(1, 5.5),
								new Point(2, 4),
								new Point(1, 5.5),
								new Point(2, 5.5)
							}, true),
						}, false)
					}));//arc path outline
					g.Add(new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)));//image outline rectangle
					g.Add(new PathGeometry(new List<PathFigure>()
					{
						new PathFigure(new Point(5, 10), new List<PathSegment>()
						{
							new PolyLineSegment(new List<Point>()
							{
								new Point(0,6),
								new Point(0,2.75),
								new Point(3, 2.75),
								new Point(6,10),//white outline of edge
								new Point(6, 4)//white outline of blue line
							}, true)
						}, false)
					}));
				}

				// Quick-access mode turns the coloured layers into cut-outs: g[0] minus g[1]
				// leaves a one-unit frame band, g[2] minus g[3] keeps only the part of the first
				// path outside the second, and g[7] is removed from both.
				if (IsQuickAccessAbove && IsParentQuickAccess)
				{
					g[0] = new CombinedGeometry(GeometryCombineMode.Exclude, g[0], g[1]);//combines the two back-plane geometries into one
					g[2] = new CombinedGeometry(GeometryCombineMode.Exclude, g[2], g[3]);
					g[0] = new CombinedGeometry(GeometryCombineMode.Exclude, g[0], g[7]);
					g[2] = new CombinedGeometry(GeometryCombineMode.Exclude, g[2], g[7]);
				}

				// Children paint in order, so each later layer covers earlier ones; the
				// zero-thickness pens with null brushes leave only the fills visible.
				d.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen() { Brush = null, Thickness = 0 }, g[0])); //draw top half of back plane

				if(!(IsQuickAccessAbove && IsParentQuickAccess)) d.Children.Add(new GeometryDrawing(LineFill2, new Pen() { Brush = null, Thickness = 0 }, g[1]));//draw inner plane over top part of back plane

				d.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen() { Brush = null, Thickness = 0 }, g[2]));//draw left-half back plane on first

				if (!(IsQuickAccessAbove && IsParentQuickAccess)) d.Children.Add(new GeometryDrawing(LineFill3, new Pen() { Brush = null, Thickness = 0 }, g[3]));//darken right half back plane

				d.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen() { Brush = null, Thickness = 0 }, g[4]));//draw circle over top

				// Only the arc is stroked, with a null fill; its pen is DodgerBlue in the normal
				// state.
				d.Children.Add(new GeometryDrawing(null, 
					(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue).ToPen(dashCap: PenLineCap.Flat, endLineCap: PenLineCap.Square, lineJoin: PenLineJoin.Round, startLineCap: PenLineCap.Square), g[5]));//arc path outline
					// The full square is added so the drawing's bounds span 0 to IconSize, which
					// keeps the DrawingBrush, mapping those bounds onto the shape, from shifting
					// the icon to its painted extent.
					d.Children.Add(new GeometryDrawing(ColorExtensions.FromHexToBrush("#00FFFFFF"), new Pen() { Brush = null, Thickness = 0 }, g[6]));//image outline rectangle

				// Fill is reused as the drawing's host: on the first pass, or when Fill is not an
				// unfrozen DrawingBrush, a new DrawingBrush is created; later passes replace the
				// existing brush's Drawing.
				DrawingBrush db = !(Fill is DrawingBrush) || Fill.IsFrozen ? new DrawingBrush()
				{
					Drawing = d,
					Stretch = Stretch.None
				} as DrawingBrush : (DrawingBrush)GetValue(FillProperty);
				// Also covers the reused brush; for a freshly created brush it repeats the
				// initializer's assignment.
				db.Drawing = d;

				// Stored as a local value, so it replaces any styled Fill; the next evaluation
				// finds this unfrozen brush and reuses it.
				SetValue(FillProperty, db);

				// With Stretch None this square is laid out at its own size, for example 16 by 16
				// for the default IconSize.
				return g[6];
			}
		}
	}
}
