/*
 * Draws a page-break icon as a WPF shape whose colours change when it sits inside a Fluent quick
 * access menu item and the ribbon shows its quick access toolbar above itself. On Loaded, the icon
 * climbs its ancestors, setting IsParentQuickAccess and binding IsQuickAccessAbove to the
 * enclosing Ribbon's ShowQuickAccessToolBarAboveRibbon. Every registered dependency property
 * change invalidates the visual and raises PropertyChanged under that property's name.
 * DefiningGeometry builds the picture, pushes it into Fill as a DrawingBrush, and returns only an
 * IconSize square for the shape to fill.
 */
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
	public class PageBreakIcon : Shape, INotifyPropertyChanged
	{
		#region Constructor
		/// <summary>
		/// Overriding the default style key makes WPF look for a theme style keyed to PageBreakIcon
		/// rather than to Shape's.
		/// </summary>
		static PageBreakIcon() {
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PageBreakIcon), new FrameworkPropertyMetadata(typeof(PageBreakIcon)));
		}

		public PageBreakIcon() {
			// Stretch None keeps the returned square and the brush at their own coordinates
			// instead of scaling them to the layout size.
			Stretch = Stretch.None;
			// The parent search waits for Loaded because Parent and the visual tree are only in
			// place once the icon is in the tree.
			Loaded += PageBreakIcon_Loaded;
		}

		private void PageBreakIcon_Loaded(object sender, RoutedEventArgs e) {
			try {
				DependencyObject parent = Parent;
				bool success = false;
				// Each lambda pass handles one ancestor, and a return inside it ends only that
				// pass, so all twelve passes always run. Once IsBound is true, every remaining
				// pass returns at once.
				Enumerable.Range(0, 12).ToList().ForEach(x => {

					// Finding a quick access menu item does not stop the climb; the walk keeps
					// going so it can reach the Ribbon and make the above-or-below binding.
					if (parent is Fluent.QuickAccessMenuItem) {
						success = IsParentQuickAccess = true;
						try {
							// Controls and Grids are climbed through their logical Parent and
							// anything else through its visual parent. If that step throws, the
							// visual parent is tried instead.
							if (parent is Control) {
								parent = ((Control)parent).Parent;
							} else if (parent is Grid) {
								parent = ((Grid)parent).Parent;
							} else {
								parent = VisualTreeHelper.GetParent(parent);
							}
						} catch {
							parent = VisualTreeHelper.GetParent(parent);
						}
					} else if (parent is Fluent.Ribbon && !IsBound) {
						// The value is bound rather than copied, so moving the toolbar later
						// re-renders the icon through the property's change callback. Parent is
						// not advanced here, and the IsBound check then ends every later pass.
						Binding QATbind = new Binding() {
							Source = parent,
							Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty),
						};

						SetBinding(IsQuickAccessAboveProperty, QATbind);
						IsBound = true;
						success = true;
					} else if (IsBound) {
						return;
					} else {
						// The last index is 11, and reaching it without having seen a menu item or
						// a Ribbon clears IsParentQuickAccess. For example, an icon placed
						// straight in a window climbs until parent is null, each later pass
						// returns early, and at x = 11 the flag is set to false.
						if (x == Enumerable.Range(0, 12).Max() && !success) {
							IsParentQuickAccess = false;
						} else {

							// A null parent means the walk has passed the top of the tree, so the
							// remaining passes do nothing except the last-index check above.
							if (parent == null) return; try {
								if (parent is Control) {
									parent = ((Control)parent).Parent;
								} else if (parent is Grid) {
									parent = ((Grid)parent).Parent;
								} else {
									parent = VisualTreeHelper.GetParent(parent);
								}
							} catch {
								parent = VisualTreeHelper.GetParent(parent);
							}
						}
					}
				});
			} catch {
				// Any exception from the walk, including one from SetBinding, leaves the icon in
				// its ordinary, non-quick-access colours.
				IsParentQuickAccess = false;
			}
		}

		#endregion //Constructor

		#region Dependency Properties

		/// <summary>
		/// Every property below shares OnValueChanged and AffectsRender, so any change requests a
		/// new render and raises PropertyChanged.
		/// </summary>
		public static readonly DependencyProperty LineFillProperty =
			DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(PageBreakIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public static readonly DependencyProperty LineFill2Property =
			DependencyProperty.Register(nameof(LineFill2), typeof(Brush), typeof(PageBreakIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		/// <summary>
		/// IconSize chooses between two hard-coded coordinate sets: exactly 16.0 gives the small
		/// set, and any other value gives the large one, with points up to 30. The transparent
		/// square and the returned geometry use the value itself, so IconSize 32 draws the large
		/// set inside a 32 by 32 square.
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty =
			DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(PageBreakIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		/// <summary>
		/// QuickAccessFill defaults to white and replaces all the other brushes when the icon sits
		/// in a quick access item shown above the ribbon.
		/// </summary>
		public static readonly DependencyProperty QuickAccessFillProperty =
			DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(PageBreakIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		/// <summary>
		/// This is normally driven by the binding made during the Loaded walk rather than set
		/// directly.
		/// </summary>
		public static readonly DependencyProperty IsQuickAccessAboveProperty =
			DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(PageBreakIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public static readonly DependencyProperty IsParentQuickAccessProperty =
			DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(PageBreakIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		/// <summary>
		/// IsBound records that the binding was made, so later passes of the walk do not call
		/// SetBinding again. Its CLR wrapper is private, but it is still a registered dependency
		/// property.
		/// </summary>
		public static readonly DependencyProperty IsBoundProperty =
			DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(PageBreakIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public Brush LineFill {
			get { return (Brush)GetValue(LineFillProperty); }
			set { SetValue(LineFillProperty, value); }
		}
		public Brush LineFill2 {
			get { return (Brush)GetValue(LineFill2Property); }
			set { SetValue(LineFill2Property, value); }
		}
		public double IconSize {
			get { return (double)GetValue(IconSizeProperty); }
			set { SetValue(IconSizeProperty, value); }
		}
		public Brush QuickAccessFill {
			get { return (Brush)GetValue(QuickAccessFillProperty); }
			set { SetValue(QuickAccessFillProperty, value); }
		}
		public bool IsQuickAccessAbove {
			get { return (bool)GetValue(IsQuickAccessAboveProperty); }
			set { SetValue(IsQuickAccessAboveProperty, value); }
		}
		public bool IsParentQuickAccess {
			get { return (bool)GetValue(IsParentQuickAccessProperty); }
			set { SetValue(IsParentQuickAccessProperty, value); }
		}
		private bool IsBound {
			get { return (bool)GetValue(IsBoundProperty); }
			set { SetValue(IsBoundProperty, value); }
		}

		/// <summary>
		/// The property name raised is that of the changed property.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((PageBreakIcon)d).InvalidateVisual();
			((PageBreakIcon)d).OnPropertyChanged(e.Property.Name);
		}
		private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			if (e.NewValue != null) {
				try {
					DependencyObject parent = VisualTreeHelper.GetParent((PageBreakIcon)d);
					bool success = false;
					Enumerable.Range(0, 12).ToList().ForEach(x => {
						if (parent is Fluent.QuickAccessMenuItem) {
							success = ((PageBreakIcon)d).IsParentQuickAccess = true;
						} else if (parent is Fluent.Ribbon && !((PageBreakIcon)d).IsBound) {
							Binding QATbind = new Binding() {
								Source = parent,
								Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
							};

							((PageBreakIcon)d).SetBinding(IsQuickAccessAboveProperty, QATbind);
						}
						else if (x == Enumerable.Range(0, 12).Max() && !success) {
							((PageBreakIcon)d).IsParentQuickAccess = false;
						} else {
							parent = VisualTreeHelper.GetParent(parent);
						}
					});
				} catch {
					((PageBreakIcon)d).IsParentQuickAccess = false;
				}
			}

			((PageBreakIcon)d).InvalidateVisual();
			((PageBreakIcon)d).OnPropertyChanged(e.Property.Name);
		}
		#endregion //Dependency Properties

		/// <summary>
		/// Three filled figures are built. At size 16 they are an outer polyline spanning x 2 to 14
		/// and y 0 to 15, two inner rectangles at y 0 to 4 and 11 to 15, and a notched strip along
		/// y 7 to 8.
		/// </summary>
		protected override Geometry DefiningGeometry {
			get {
				try {
					DrawingGroup drawingGroup = new DrawingGroup();
					List<Geometry> geometries = new List<Geometry>() {
						new PathGeometry(new List<PathFigure>() {
							new PathFigure(IconSize == 16.0 ? new Point(2.0, 0.0) : new Point(5.0, 3.0),
							new List<PathSegment>() { 
								new PolyLineSegment(new List<Point>() {
									IconSize == 16.0 ? new Point(14.0, 0.0) : new Point(26.0, 3.0),
									IconSize == 16.0 ? new Point(14.0, 5.0) : new Point(26.0, 13.0),
									IconSize == 16.0 ? new Point(2.0, 5.0) : new Point(5.0, 13.0),
									IconSize == 16.0 ? new Point(2.0, 10.0) : new Point(5.0, 20.0),
									IconSize == 16.0 ? new Point(14.0, 10.0) : new Point(26.0, 20.0),
									IconSize == 16.0 ? new Point(14.0, 15.0) : new Point(26.0, 30.0),
									IconSize == 16.0 ? new Point(2.0, 15.0) : new Point(5.0, 30.0)
								}, true)
							}, true)
						}),
						new PathGeometry(new List<PathFigure>() {
							new PathFigure(IconSize == 16.0 ? new Point(3.0, 0.0) : new Point(6.0, 3.0),
							new List<PathSegment>() {
								new PolyLineSegment(new List<Point>() {
									IconSize == 16.0 ? new Point(13.0, 0.0) : new Point(25.0, 3.0),
									IconSize == 16.0 ? new Point(13.0, 4.0) : new Point(25.0, 12.0),
									IconSize == 16.0 ? new Point(3.0, 4.0) : new Point(6.0, 12.0)
								}, true)
							}, true),
							new PathFigure(IconSize == 16.0 ? new Point(3.0, 11.0) : new Point(6.0, 21.0),
							new List<PathSegment>() {
								new PolyLineSegment(new List<Point>() {
									IconSize == 16.0 ? new Point(13.0, 11.0) : new Point(25.0, 21.0),
									IconSize == 16.0 ? new Point(13.0, 15.0) : new Point(25.0, 30.0),
									IconSize == 16.0 ? new Point(3.0, 15.0) : new Point(6.0, 30.0)
								}, true)
							}, true)
						}),
						new PathGeometry(new List<PathFigure>() {
							new PathFigure(IconSize == 16.0 ? new Point(0.0, 7.0) : new Point(1.0, 16.0),
							new List<PathSegment>() {
								new PolyLineSegment(IconSize != 16.0 ? new List<Point>() {
									new Point(5.0, 16.0),
									new Point(5.0, 17.0),
									new Point(6.0, 17.0),
									new Point(6.0, 16.0),
									new Point(10.0, 16.0),
									new Point(10.0, 17.0),
									new Point(11.0, 17.0),
									new Point(11.0, 16.0),
									new Point(15.0, 16.0),
									new Point(15.0, 17.0),
									new Point(16.0, 17.0),
									new Point(16.0, 16.0),
									new Point(20.0, 16.0),
									new Point(20.0, 17.0),
									new Point(21.0, 17.0),
									new Point(21.0, 16.0),
									new Point(25.0, 16.0),
									new Point(25.0, 17.0),
									new Point(26.0, 17.0),
									new Point(26.0, 16.0),
									new Point(30.0, 16.0),
									new Point(30.0, 17.0),
									new Point(1.0, 17.0)
								} : new List<Point>() {
									new Point(3.0, 7.0),
									new Point(3.0, 8.0),
									new Point(4.0, 8.0),
									new Point(4.0, 7.0),
									new Point(7.0, 7.0),
									new Point(7.0, 8.0),
									new Point(8.0, 8.0),
									new Point(8.0, 7.0),
									new Point(11.0, 7.0),
									new Point(11.0, 8.0),
									new Point(12.0, 8.0),
									new Point(12.0, 7.0),
									new Point(15.0, 7.0),
									new Point(15.0, 8.0),
									new Point(1.0, 8.0)
								}, true)
							}, true)
						})
					};
					// In the quick access above case, Exclude cuts the inner rectangles out of the
					// outer figure, leaving only the frame in QuickAccessFill. Otherwise the whole
					// outer figure is painted in LineFill and the rectangles are drawn on top of
					// it in LineFill2.
					if (IsQuickAccessAbove && IsParentQuickAccess) geometries[0] = new CombinedGeometry(GeometryCombineMode.Exclude, geometries[0], geometries[1]);
					drawingGroup.Children.Add(
						new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill,
						new Pen(null, 0),
						geometries[0])
					);
					// This condition is the exact negation of the quick access case, so the inner
					// rectangles are drawn only when they were not cut away.
					if (!IsQuickAccessAbove || !IsParentQuickAccess) drawingGroup.Children.Add(
						new GeometryDrawing(LineFill2, 
						new Pen(null, 0),
						geometries[1])
					);
					// The strip is added after the other figures so it sits on top; it is
					// DodgerBlue unless the quick access case applies.
					drawingGroup.Children.Add(
						new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess? QuickAccessFill : Brushes.DodgerBlue,
						new Pen(null, 0),
						geometries[2])
					);
					//This is a shiesty way to ensure it has a bounds area, not sure will always make it appear the correct size this way.
					drawingGroup.Children.Add(
						new GeometryDrawing(
							RibbonTests.ExtensionMethods.ColorExtensions.FromHexToBrush("#00FFFFFF"),
							new Pen(null, 0),
							new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)))
					);

					// The drawn icon is painted through Fill as a DrawingBrush and the returned
					// geometry is only a square; any Fill set from outside that is not an
					// unfrozen DrawingBrush is replaced by a new one.
					if (!(Fill is DrawingBrush) || Fill.IsFrozen) SetValue(FillProperty, new DrawingBrush {Drawing = drawingGroup, Stretch = Stretch.None });
					else {
						// An unfrozen DrawingBrush is reused: only its Drawing is swapped, and the
						// same brush object is written back to Fill.
						DrawingBrush db = (DrawingBrush)GetValue(FillProperty);
						db.Drawing = drawingGroup;
						SetValue(FillProperty, db);
					}
				} catch { }

				// Whatever happened above, including a swallowed exception, the shape receives an
				// IconSize square. If building failed, Fill keeps the drawing it had before.
				return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
			}
		}

		//This helps implement the calls for binding on a base shape.
		#region INotifyProperty Implementation
		protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

		/// <summary>
		/// Raised by OnValueChanged with the dependency property's name, so listeners on
		/// INotifyPropertyChanged see the same changes as dependency property bindings.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
