/*
 * Draws a table-fill icon as a WPF Shape. The visible picture is a DrawingBrush assigned to Fill,
 * while the shape's own geometry is only an IconSize square. Every dependency property redraws the
 * icon and raises PropertyChanged when it changes. On Loaded, the control walks up its ancestors.
 * Inside a Fluent QuickAccessMenuItem it marks itself as quick-access. Under a Fluent Ribbon it
 * binds IsQuickAccessAbove to the ribbon's toolbar placement and binds SelectedColor to the main
 * window's table cell fill picker. DefiningGeometry reads these flags to choose between the normal
 * colors and the single QuickAccessFill brush.
 */
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons;

/// <summary>
/// Raises PropertyChanged alongside the dependency property notifications, so listeners of either
/// kind see each change.
/// </summary>
public class TableFillIcon : Shape, System.ComponentModel.INotifyPropertyChanged
{
	/// <summary>
	/// The default is Transparent, so until the picker binding is set, the color bar paints nothing
	/// and the LineFill3 bar under it shows through.
	/// </summary>
	public static readonly DependencyProperty SelectedColorProperty
		= DependencyProperty.Register("SelectedColor", typeof(Color), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	public static readonly DependencyProperty LineFillProperty
		= DependencyProperty.Register("LineFill", typeof(Brush), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	public static readonly DependencyProperty LineFill2Property
		= DependencyProperty.Register("LineFill2", typeof(Brush), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	public static readonly DependencyProperty LineFill3Property
		= DependencyProperty.Register("LineFill3", typeof(Brush), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	/// <summary>
	/// The default is 16. DefiningGeometry compares against exactly 16 to pick the thicker bar
	/// layout, so any other value, 16.5 included, gets the thinner one.
	/// </summary>
	public static readonly DependencyProperty IconSizeProperty
		= DependencyProperty.Register("IconSize", typeof(double), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(16d, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	/// <summary>
	/// Paints every part of the icon, but only when IsQuickAccessAbove and IsParentQuickAccess are
	/// both true.
	/// </summary>
	public static readonly DependencyProperty QuickAccessFillProperty
		= DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	public static readonly DependencyProperty IsQuickAccessAboveProperty
		= DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	public static readonly DependencyProperty IsParentQuickAccessProperty
		= DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	/// <summary>
	/// Read and written only through the private IsBound wrapper; it records that the Ribbon
	/// bindings have already been set.
	/// </summary>
	public static readonly DependencyProperty IsBoundProperty
		= DependencyProperty.Register("IsBound", typeof(bool), typeof(TableFillIcon),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

	/// <summary>
	/// OnValueChanged passes the dependency property name explicitly; a call with no argument uses
	/// the caller's member name.
	/// </summary>
	protected void OnPropertyChanged([CallerMemberName] string name = null)
	{
		PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
	}

	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Every registered property uses this handler, so any change redraws the icon and raises
	/// PropertyChanged with the name of the property that changed.
	/// </summary>
	private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((TableFillIcon)d).InvalidateVisual();
		((TableFillIcon)d).OnPropertyChanged(e.Property.Name);
	}

	private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (e.NewValue != null)
		{
			try
			{
				DependencyObject p = VisualTreeHelper.GetParent((TableFillIcon)d);

				bool success = false;

				Enumerable.Range(0, 12).ToList().ForEach(x =>
				{
					if (p is Fluent.QuickAccessMenuItem)
						success = ((TableFillIcon)d).IsParentQuickAccess = true;
					else if (p is Fluent.Ribbon && !((TableFillIcon)d).IsBound)
					{
						Binding binding = new()
						{
							Source = p,
							Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
						};

						((TableFillIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
					}
					else if (x == Enumerable.Range(0, 12).Max() && !success)
						((TableFillIcon)d).IsParentQuickAccess = false;
					else
						p = VisualTreeHelper.GetParent(p);
				});
			}
			catch { ((TableFillIcon)d).IsParentQuickAccess = false; }
		}

		((TableFillIcon)d).InvalidateVisual();
		((TableFillIcon)d).OnPropertyChanged(e.Property.Name);
	}

	static TableFillIcon()
	{
		// Makes this type its own default style key, so a theme style keyed on TableFillIcon
		// applies instead of the Shape one.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(TableFillIcon), new FrameworkPropertyMetadata(typeof(TableFillIcon)));
	}

	public TableFillIcon()
	{
		// None keeps the defining square at IconSize rather than stretching it to the layout slot;
		// scaling of the picture is left to the brush.
		Stretch = Stretch.None;

		// The ancestor search waits for Loaded because the element has no parents until it is in
		// the tree, and IsBound stops a second Loaded from binding again.
		Loaded += TableFillIcon_Loaded;
	}

	/// <summary>
	/// Checks up to 12 ancestors, one per index. For example, for an icon whose parent is a
	/// QuickAccessMenuItem with a Ribbon higher up, index 0 sets IsParentQuickAccess and the Ribbon
	/// index sets both bindings.
	/// </summary>
	private void TableFillIcon_Loaded(object sender, RoutedEventArgs e)
	{
		try
		{
			// Starts from the logical parent, not the visual one.
			DependencyObject p = Parent;

			bool success = false;

			// A return inside this lambda only ends the current index, not the walk. After the
			// Ribbon match p is not advanced, so every remaining index sees IsBound and returns.
			Enumerable.Range(0, 12).ToList().ForEach(x =>
			{
				if (p is Fluent.QuickAccessMenuItem)
				{
					// The walk keeps climbing after this match so that a Ribbon further up can
					// still be bound.
					success = IsParentQuickAccess = true;

					try
					{
						// Controls and Grids climb by logical Parent, and other elements by visual
						// parent; any exception falls back to the visual parent.
						if (p is Control) p = ((Control)p).Parent;
						else if (p is Grid) p = ((Grid)p).Parent;
						else p = VisualTreeHelper.GetParent(p);
					}
					catch { p = VisualTreeHelper.GetParent(p); }
				}
				else if (p is Fluent.Ribbon && !IsBound)
				{
					Binding binding = new()
					{
						Source = p,
						Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
					};

					SetBinding(IsQuickAccessAboveProperty, binding);

					IsBound = true;
					success = true;

					// Loaded runs on the UI thread, so Invoke runs this delegate at once, before
					// the next index.
					Application.Current.Dispatcher.Invoke(() =>
					{
						Binding fillColorBinding = new()
						{
							Source = (Application.Current.MainWindow as MainWindow).TableCellFillColorPicker,
							Path = new PropertyPath(Fluent.ColorGallery.SelectedColorProperty)
						};

						SetBinding(SelectedColorProperty, fillColorBinding);
					});

				}
				else
				{
					if (IsBound) return;
					else
					{
						// Only the last index, 11, can clear IsParentQuickAccess, and only when
						// neither a menu item nor a Ribbon was met.
						if (x == Enumerable.Range(0, 12).Max() && !success)
							IsParentQuickAccess = false;
						else
						{
								// A null ancestor stops the climb. Later indices keep seeing null
								// and return, except index 11, which clears IsParentQuickAccess if
								// nothing matched.
								if (p == null) return;
								try
								{
									if (p is Control) p = ((Control)p).Parent;
									else if (p is Grid) p = ((Grid)p).Parent;
									else p = VisualTreeHelper.GetParent(p);
								}
								catch { p = VisualTreeHelper.GetParent(p); }
						}
					}
				}
			});
		}
		catch { IsParentQuickAccess = false; }
	}

	public Color SelectedColor
	{
		get { return (Color)GetValue(SelectedColorProperty); }
		set { SetValue(SelectedColorProperty, value); }
	}

	public double IconSize
	{
		get { return (double)GetValue(IconSizeProperty); }
		set { SetValue(IconSizeProperty, value); }
	}

	public Brush LineFill
	{
		get { return (Brush)GetValue(LineFillProperty); }
		set { SetValue(LineFillProperty, value); }
	}

	public Brush LineFill2
	{
		get { return (Brush)GetValue(LineFill2Property); }
		set { SetValue(LineFill2Property, value); }
	}

	public Brush LineFill3
	{
		get { return (Brush)GetValue(LineFill3Property); }
		set { SetValue(LineFill3Property, value); }
	}

	public Brush QuickAccessFill
	{
		get { return (Brush)GetValue(QuickAccessFillProperty); }
		set { SetValue(QuickAccessFillProperty, value); }
	}

	public bool IsQuickAccessAbove
	{
		get { return (bool)GetValue(IsQuickAccessAboveProperty); }
		set { SetValue(IsQuickAccessAboveProperty, value); }
	}

	public bool IsParentQuickAccess
	{
		get { return (bool)GetValue(IsParentQuickAccessProperty); }
		set { SetValue(IsParentQuickAccessProperty, value); }
	}

	private bool IsBound
	{
		get { return (bool)GetValue(IsBoundProperty); }
		set { SetValue(IsBoundProperty, value); }
	}

	/// <summary>
	/// Builds a new five-part drawing on each read and stores it in Fill. The drawing's
	/// coordinates, negative y included, are fitted into the returned square by the brush's Uniform
	/// stretch, which keeps the aspect ratio.
	/// </summary>
	protected override Geometry DefiningGeometry
	{
		get
		{
			DrawingGroup g = new DrawingGroup();

			// Two arcs on the right, blue with a navy outline, or all QuickAccessFill in
			// quick-access mode.
			g.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill.ToPen(PenLineCap.Flat, null, PenLineCap.Square, PenLineJoin.Round, null, PenLineCap.Flat, 1) : Brushes.Navy.ToPen(PenLineCap.Flat, null, PenLineCap.Square, PenLineJoin.Round, null, PenLineCap.Flat, 1), new PathGeometry(new List<PathFigure>()
				{
					new PathFigure(new Point(16.5, -3.5), new List<PathSegment>()
						{
							new ArcSegment(new Point(24.5, +8.5), new Size(5, 8), 0, false, SweepDirection.Clockwise, true),
							new ArcSegment(new Point(19.5, -0.5), new Size(4, 8), 0, false, SweepDirection.Counterclockwise, true)
						}, false)
				})));
			// A diamond through (16,-4), (20,0), (10,10), (0,0) and (10,-10), filled with LineFill
			// and outlined with LineFill2; in quick-access mode it has no fill.
			g.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? null : LineFill, IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill.ToPen(PenLineCap.Flat, null, PenLineCap.Flat, PenLineJoin.Miter, null, PenLineCap.Flat, 1) : LineFill2.ToPen(PenLineCap.Flat, null, PenLineCap.Flat, PenLineJoin.Miter, null, PenLineCap.Flat, 1), new PathGeometry(new List<PathFigure>()
				{
					new PathFigure(new Point(16, -04), new List<PathSegment>()
						{
							new PolyLineSegment(new List<Point>()
							{
							new Point(20, 0),
							new Point(10, 10),
							new Point(0, 0),
							new Point(10, -10)
							}, true),
						}, false)
				})));

			// The same diamond drawn again with a handle: up to (10,-14), a small arc to (13,-14),
			// then down to (13,-6). It is stroke only, so the outline sits on top of the filled
			// diamond.
			g.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill2).ToPen(PenLineCap.Flat, null, PenLineCap.Flat, PenLineJoin.Miter, null, PenLineCap.Flat, 1), new PathGeometry(new List<PathFigure>()
				{
					new PathFigure(new Point(16, -04), new List<PathSegment>()
						{
							new PolyLineSegment(new List<Point>()
							{
							new Point(20, 0),
							new Point(10, 10),
							new Point(0, 0),
							new Point(10, -10),
							new Point(10, -14)
							}, true),
							new ArcSegment(new Point(13, -14), new Size(1.5, 1.5), 0, false, SweepDirection.Clockwise, true),
							new LineSegment(new Point(13, -6), true)
						}, false)
				})));

			// A GeometryGroup fills with the even-odd rule by default, so the inner rectangle
			// becomes a hole. At IconSize 16 the outer rectangle is 28×6 at y 12–18 with a 24×2
			// hole; other sizes use 28×4 with a 26×2 hole.
			g.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill3, new Pen(null, 0),
				new GeometryGroup()
				{
					Children = new GeometryCollection()
					{
						new RectangleGeometry(IconSize == 16 ? new Rect(0, 12, 28, 6) : new Rect(0, 12, 28, 4)),
						new RectangleGeometry(IconSize == 16 ? new Rect(2, 14, 24, 2) : new Rect(1, 13, 26, 2)),
					}
				}));

			// Drawn last, the color bar covers y 12–16. At IconSize 16 the 2-unit strip of the
			// frame at y 16–18 stays visible below it. At other sizes the frame lies wholly under
			// the bar and shows only where the color is transparent.
			g.Children.Add(new GeometryDrawing(SelectedColor.ToBrush(), null, new RectangleGeometry(new Rect(0, 12, 28, 4))));

			DrawingBrush f = null;

			// The first call creates the DrawingBrush; later calls replace the Drawing of the
			// existing DrawingBrush, and a Fill of any other brush type, or a frozen one, gets a
			// new brush.
			if (!(Fill is DrawingBrush) || Fill.IsFrozen)
				f = new DrawingBrush()
				{
					Drawing = g,
					Stretch = Stretch.Uniform
				};
			else
			{
				f = (DrawingBrush)GetValue(FillProperty);
				f.Drawing = g;
			}

			SetValue(FillProperty, f);

			// Because Stretch is None, this IconSize square is used as it is for layout and hit
			// area.
			return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
		}
	}
}
