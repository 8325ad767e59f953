/*
 * Draws a table-editing glyph as a WPF Shape. Delete chooses between removal and insertion
 * pictures; TableModifyState picks the removal picture, and TableModifyDirection picks and mirrors
 * the insertion picture. Every dependency property is registered to re-render on change and to
 * raise PropertyChanged with its own name through OnValueChanged. When the element is loaded,
 * TableModifyIcon_Loaded climbs its ancestors, sets IsParentQuickAccess if a QuickAccessMenuItem
 * is among them, and binds IsQuickAccessAbove to the first Ribbon it meets. DefiningGeometry reads
 * all of these values, builds a DrawingGroup, stores it in Fill as a DrawingBrush and returns an
 * IconSize square that the Shape paints with that brush. The one-colour QuickAccessFill look is
 * drawn only when both quick-access flags are true, so it can appear only after Loaded or a caller
 * has set them.
 */
using Fluent;
using RibbonTests.ExtensionMethods;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace RibbonTests.Icons
{ 
	/// <summary>
	/// Derives from Shape, so the base class paints the rectangle returned by DefiningGeometry with
	/// Fill, and DefiningGeometry itself keeps Fill holding the icon drawing.
	/// INotifyPropertyChanged sits alongside the dependency properties, so plain CLR listeners also
	/// hear of each change.
	/// </summary>
	public class TableModifyIcon : Shape, INotifyPropertyChanged
	{
		//static constructor
		static TableModifyIcon()
		{
			//register DepdencyProperty
			LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(TableModifyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// Defaults to null. A GeometryDrawing with a null brush and the zero-width empty pen
			// paints nothing, so the inner shape stays invisible until LineFill2 is set; LineFill
			// above has the same null default for the outer shape.
			LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(TableModifyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// The default 16.0 is the one value that DefiningGeometry treats as the small size.
			// The test is an exact double comparison, so 16 from XAML matches but 15.99 falls to
			// the large coordinate set.
			IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(TableModifyIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// Cell is the default removal picture, but it only shows once Delete is set to true,
			// because Delete defaults to false.
			TableModifyStateProperty = DependencyProperty.Register("TableModifyState", typeof(ModifyState), typeof(TableModifyIcon), new FrameworkPropertyMetadata(ModifyState.Cell, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// With Down as the default and Delete false, a new icon draws the vertical insertion
			// picture mirrored top to bottom.
			TableModifyDirectionProperty = DependencyProperty.Register("TableModifyDirection", typeof(ModifyDirection), typeof(TableModifyIcon), new FrameworkPropertyMetadata(ModifyDirection.Down, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// False by default, so DefiningGeometry starts in its insertion branch and does not
			// read TableModifyState until this is set.
			DeleteProperty = DependencyProperty.Register("Delete", typeof(bool), typeof(TableModifyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// White is the default single colour used for every filled shape and every stroke in
			// the quick-access look.
			QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(TableModifyIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// Both quick-access flags start false, so the normal multi-colour drawing is used
			// until TableModifyIcon_Loaded or a caller sets both of them.
			IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(TableModifyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(TableModifyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			// IsBound is registered like the public properties, so setting it during the Loaded
			// walk also invalidates the visual and raises PropertyChanged with the name IsBound.
			IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(TableModifyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
			//overwrite default style key property
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TableModifyIcon), new FrameworkPropertyMetadata(typeof(TableModifyIcon)));
		}

		/// <summary>
		/// Called without an argument, CallerMemberName supplies the calling member's name.
		/// OnValueChanged instead always passes the registered dependency property name, such as
		/// LineFill, which matches the CLR wrapper, so listeners bound to the wrapper see the
		/// change.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			// The null-conditional call does nothing when no handler is attached, so changes made
			// before anyone subscribes raise no event and throw nothing.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Raised after InvalidateVisual for every registered property, including the private
		/// IsBound.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The event is raised with the property's name, so listeners can tell from the event
		/// which property changed.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((TableModifyIcon)d).InvalidateVisual();
			((TableModifyIcon)d).OnPropertyChanged(e.Property.Name);
		}

		private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				try
				{
					var p = VisualTreeHelper.GetParent((TableModifyIcon)d);
					bool success = false;
					Enumerable.Range(0, 12).ToList().ForEach(x =>
					{
						if (p is QuickAccessMenuItem) success = ((TableModifyIcon)d).IsParentQuickAccess = true;
						else if (p is Ribbon && !((TableModifyIcon)d).IsBound)
						{
							var b = new Binding()
							{
								Source = p,
								Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
							};
							((TableModifyIcon)d).SetBinding(IsQuickAccessAboveProperty, b);
						}
						else if (x == Enumerable.Range(0, 12).Max() && !success) ((TableModifyIcon)d).IsParentQuickAccess = false;
						else p = VisualTreeHelper.GetParent(p);
					});
				}
				catch
				{
					((TableModifyIcon)d).IsParentQuickAccess = false;
				}
			}
			((TableModifyIcon)d).InvalidateVisual();
			((TableModifyIcon)d).OnPropertyChanged(e.Property.Name);
		}

		/// <summary>
		/// Only sets up rendering and the Loaded hook. The parent walk cannot run here, because the
		/// element has no parents until it is placed in a tree.
		/// </summary>
		public TableModifyIcon()
		{
			// Stretch.None makes Shape draw the geometry from DefiningGeometry at its own
			// coordinates instead of scaling it to the element's Width and Height. A 16-unit
			// square therefore stays 16 device-independent units across.
			Stretch = Stretch.None;
			// Loaded can fire again when the element is removed from a tree and added back, so the
			// handler may run more than once; IsBound keeps it from binding a second time.
			this.Loaded += TableModifyIcon_Loaded;
		}

		/// <summary>
		/// Climbs at most twelve steps up from the element, deciding IsParentQuickAccess and
		/// binding IsQuickAccessAbove to the first Ribbon found. Control and Grid ancestors are
		/// climbed through their logical Parent, and every other ancestor through the visual tree.
		/// </summary>
		private void TableModifyIcon_Loaded(object sender, RoutedEventArgs e)
		{
			// Any exception that escapes the climb is caught below and leaves the icon in the
			// normal look rather than the quick-access look.
			try
			{
				// Starts from the logical parent. If that is null, no step finds anything; the
				// step with x equal to 11 sees success still false and sets IsParentQuickAccess to
				// false, so an icon with no parent ends up in the normal look.
				var p = this.Parent;
				// Captured by the lambda and shared across all twelve calls. It turns true on a
				// QuickAccessMenuItem or after binding to a Ribbon, and once it is true the last
				// step no longer clears IsParentQuickAccess.
				bool success = false;
				// Range(0, 12) yields x from 0 to 11, and List.ForEach calls the lambda once for
				// each value. A return inside the lambda ends only that call, so all twelve calls
				// run and each one re-checks p, IsBound and success. Max() of the same range is
				// 11, which marks the last step.
				Enumerable.Range(0, 12).ToList().ForEach(x =>
				{
					// Tested before IsBound. Even on a repeated Loaded after binding, a run of
					// QuickAccessMenuItem ancestors is still recognised before the IsBound check
					// stops the walk.
					if (p is QuickAccessMenuItem)
					{
						// The chained assignment sets the dependency property and the local flag
						// to true together.
						success = IsParentQuickAccess = true;
						try
						{
							// Moves p one step up, so the next call tests the next ancestor.
							switch (p)
							{
								// Control.Parent is the logical parent, which is null for an
								// element with no logical parent; the next call then meets p ==
								// null.
								case Control c:
									p = c.Parent;
									break;
								// Grid is a Panel, not a Control, so it needs its own case to be
								// climbed through its logical Parent as well.
								case Grid g:
									p = g.Parent;
									break;
								// VisualTreeHelper.GetParent throws for a null argument and for an
								// object that is neither Visual nor Visual3D.
								default:
									p = VisualTreeHelper.GetParent(p);
									break;
							}
						}
						catch
						{
							// Repeats the visual-tree call. If that throws again, the exception
							// leaves the lambda and ForEach and is handled by the outer catch.
							p = VisualTreeHelper.GetParent(p);
						}
					}
					else if (p is Ribbon && !IsBound)
					{
						// The binding takes its value from the found Ribbon's
						// ShowQuickAccessToolBarAboveRibbon property. The IsQuickAccessAbove
						// metadata does not ask for two-way binding, so the binding is one-way by
						// default.
						var b = new Binding()
						{
							Source = p,
							Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
						};
						// SetBinding replaces any local value on IsQuickAccessAbove. From then on,
						// toggling the Ribbon setting re-renders the icon through OnValueChanged.
						SetBinding(IsQuickAccessAboveProperty, b);
						// Setting IsBound makes every later call return at the IsBound check, so
						// the walk effectively ends here and a later Loaded will not bind again.
						// Setting success keeps the last step from clearing IsParentQuickAccess,
						// even if no QuickAccessMenuItem was seen.
						IsBound = success = true;
					}
					else if (IsBound) return;
					else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
					else if (p == null) return;
					else
					{
						// Same climb as in the QuickAccessMenuItem branch. It is used for every
						// ancestor that is neither a QuickAccessMenuItem nor an unbound Ribbon, as
						// long as p is not null and this is not a last step without success.
						try
						{
							switch (p)
							{
								case Control c:
									p = c.Parent;
									break;
								case Grid g:
									p = g.Parent;
									break;
								default:
									p = VisualTreeHelper.GetParent(p);
									break;
							}
						}
						catch
						{
							// As above, a second failure here is left to the outer catch.
							p = VisualTreeHelper.GetParent(p);
						}
					}
				});
			}
			catch
			{
				// Reached when a visual-tree call throws twice in a row, or when anything else in
				// the walk fails. A binding already made before the failure stays in place.
				IsParentQuickAccess = false;
			}
        }

       /// <summary>
        /// Gets or sets the icon size.
        /// </summary>
        /// <value>The icon size.</value>
        public double IconSize
		{
			// DefiningGeometry compares this with 16 exactly: 16 picks the small coordinates, and
			// any other value, for example 32, picks the larger set whose points run up to 30. The
			// value also sizes the background square and the returned rectangle, so 32 gives a 32
			// by 32 element.
			get { return (double)GetValue(IconSizeProperty); }
			// Setting the value re-renders the icon through AffectsRender and OnValueChanged. The
			// cell, column and row removal pictures have a single coordinate set within 16 units,
			// so they keep that size whatever value is set.
			set { SetValue(IconSizeProperty, value); }
        }

		/// <summary>
		/// Gets or sets the icon fill.
		/// </summary>
		/// <value>The icon fill.</value>
		public Brush LineFill
		{
			// Fills the outer shape of the chosen picture, which is entry 0, 3, 8, 13, 18 or 23 of
			// the geometry list, in the normal look. In the quick-access look QuickAccessFill is
			// used instead, and this brush is not read.
			get { return (Brush)GetValue(LineFillProperty); }
			set { SetValue(LineFillProperty, value); }
		}

		/// <summary>
		/// Gets or sets the icon fill.
		/// </summary>
		/// <value>The icon fill.</value>
		public Brush LineFill2
		{
			// Fills the inner shape drawn right after the outer one, which is entry 1, 4, 9, 14,
			// 19 or 24. In the quick-access look that shape is not drawn but cut out of the outer
			// shape, so this brush has no effect there.
			get { return (Brush)GetValue(LineFill2Property); }
			set { SetValue(LineFill2Property, value); }
		}

		/// <summary>
		/// Gets or sets the Table state.
		/// </summary>
		/// <value>The Table state.</value>
		public ModifyState TableModifyState
		{
			// Read only when Delete is true. Table, Cell and Column each have their own branch;
			// any other value draws the last removal group.
			get { return (ModifyState)GetValue(TableModifyStateProperty); }
			set { SetValue(TableModifyStateProperty, value); }
		}

		/// <summary>
		/// Gets or sets the Table direction.
		/// </summary>
		/// <value>The Table direction.</value>
		public ModifyDirection TableModifyDirection
		{
			// Read only when Delete is false. Up and Down draw the first insertion group, with
			// Down mirrored top to bottom. Every other value draws the second group, with Right
			// mirrored left to right.
			get { return (ModifyDirection)GetValue(TableModifyDirectionProperty); }
			set { SetValue(TableModifyDirectionProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the delete variant is drawn.
		/// </summary>
		/// <value>The delete flag.</value>
		public bool Delete
		{
			// True draws a removal picture chosen by TableModifyState; false draws an insertion
			// picture chosen by TableModifyDirection. Each of those two properties is ignored in
			// the other mode.
			get { return (bool)GetValue(DeleteProperty); }
			set { SetValue(DeleteProperty, value); }
		}
		
		/// <summary>
		/// Identifies the <see cref="LineFill" /> dependency property.
		/// </summary>
		/// <value>The line fill.</value>
		public static readonly DependencyProperty LineFillProperty;

        /// <summary>
        /// Identifies the <see cref="LineFill2" /> dependency property.
        /// </summary>
        /// <value>The line fill.</value>
        public static readonly DependencyProperty LineFill2Property;

        /// <summary>
        /// Identifies the <see cref="IconSize" /> dependency property.
        /// </summary>
        /// <value>The IconSize property.</value>
        public static readonly DependencyProperty IconSizeProperty;

		/// <summary>
		/// Identifies the <see cref="TableModifyState" /> dependency property.
		/// </summary>
		/// <value>The Table state.</value>
		public static readonly DependencyProperty TableModifyStateProperty;

		/// <summary>
		/// Identifies the <see cref="TableModifyDirection" /> dependency property.
		/// </summary>
		/// <value>The Table direction.</value>
		public static readonly DependencyProperty TableModifyDirectionProperty;

		/// <summary>
		/// Identifies the <see cref="Delete" /> dependency property.
		/// </summary>
		/// <value>The delete flag.</value>
		public static readonly DependencyProperty DeleteProperty;

		/// <summary>
		/// Gets or sets the icon fill.
		/// </summary>
		/// <value>The icon fill.</value>
		public Brush QuickAccessFill
		{
			// Used only when IsQuickAccessAbove and IsParentQuickAccess are both true. It then
			// replaces LineFill, every fixed accent colour and the colour of every stroked pen,
			// giving a one-colour icon.
			get { return (Brush)GetValue(QuickAccessFillProperty); }
			set { SetValue(QuickAccessFillProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the quick access toolbar is shown above the ribbon.
		/// </summary>
		/// <value>The quick access position flag.</value>
		public bool IsQuickAccessAbove
		{
			// Normally driven by the one-way binding to the Ribbon made in TableModifyIcon_Loaded.
			// It affects drawing only together with IsParentQuickAccess.
			get { return (bool)GetValue(IsQuickAccessAboveProperty); }
			set { SetValue(IsQuickAccessAboveProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the icon is hosted in a quick access item.
		/// </summary>
		/// <value>The quick access parent flag.</value>
		public bool IsParentQuickAccess
		{
			// Set by TableModifyIcon_Loaded: true when a QuickAccessMenuItem is among the
			// ancestors it climbs, false when the walk ends without success or throws.
			get { return (bool)GetValue(IsParentQuickAccessProperty); }
			set { SetValue(IsParentQuickAccessProperty, value); }
		}

		/// <summary>
		/// Private wrapper over the public IsBoundProperty. It records that IsQuickAccessAbove has
		/// been bound to a Ribbon, so on later runs the Loaded walk neither binds again nor climbs
		/// past the first ancestor that is not a QuickAccessMenuItem.
		/// </summary>
		private bool IsBound
		{
			get { return (bool)GetValue(IsBoundProperty); }
			set { SetValue(IsBoundProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="QuickAccessFill" /> dependency property.
		/// </summary>
		/// <value>The quick access fill.</value>
		public static readonly DependencyProperty QuickAccessFillProperty;

		/// <summary>
		/// Identifies the <see cref="IsQuickAccessAbove" /> dependency property.
		/// </summary>
		/// <value>The quick access position flag.</value>
		public static readonly DependencyProperty IsQuickAccessAboveProperty;
		/// <summary>
		/// Identifies the <see cref="IsParentQuickAccess" /> dependency property.
		/// </summary>
		/// <value>The quick access parent flag.</value>
		public static readonly DependencyProperty IsParentQuickAccessProperty;

		/// <summary>
		/// Identifies the <see cref="IsBound" /> dependency property.
		/// </summary>
		/// <value>The binding flag.</value>
		public static readonly DependencyProperty IsBoundProperty;

		/// <summary>
		/// When overridden in a derived class, returns a <see cref="T:System.Windows.Media.Geometry" /> value that represents the shape of the rendered <see cref="System.Windows.Shapes.Shape" />.
		/// </summary>
		/// <value></value>
		/// <returns>A <see cref="System.Windows.Media.Geometry" />. The <see cref="Shape.DefiningGeometry" /> property might return <see cref="Geometry.Empty" /> when the <see cref="System.Windows.Shapes.Shape" /> object is not initialized, which occurs when any of the following properties are not initialized: <see cref="Shape.Stretch" />, <see cref="FrameworkElement.Height" />, <see cref="FrameworkElement.Width" />.</returns>
		protected override Geometry DefiningGeometry
		{
			// Builds all 28 geometries on every call, then draws only the three or five that
			// belong to the chosen picture. Besides returning geometry, each call writes the
			// resulting drawing into Fill, so the icon's look is carried by the brush, not by the
			// returned rectangle.
			get
			{
				//create empty geometry group
				DrawingGroup drawing = new DrawingGroup();
                // A pen with no brush and zero thickness. Every filled drawing gets it, so none of
                // them is outlined.
                Pen emptyPen = new Pen(null, 0.0);
                // Filled shapes are closed figures. The stroked ones, entries 2, 7, 12, 17, 20 and
                // 25, are open figures that mix stroked segments with unstroked moves, so one
                // figure can hold separate lines. In the small set, entry 20 is an upward chevron
                // from (4.5,3.5) over (7.5,0.5) to (10.5,3.5) with a stem down to (7.5,7.5), and
                // entry 25 is the same arrow pointing left.
                List<Geometry> gs = new List<Geometry>();

				#region table icons
				//icon 1: Pc
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(0, 0) : new Point(2, 5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											IconSize == 16 ? new Point(16, 0) : new Point(30, 5),
											IconSize == 16 ? new Point(16, 5) : new Point(30, 17),
											IconSize == 16 ? new Point(12, 9) : new Point(25, 22),
											IconSize == 16 ? new Point(8, 5) : new Point(20, 17),
											IconSize == 16 ? new Point(6, 7) : new Point(18, 19),
											IconSize == 16 ? new Point(10, 11) : new Point(23, 24),
											IconSize == 16 ? new Point(7, 14) : new Point(20, 27),
											IconSize == 16 ? new Point(0, 14) : new Point(2, 27)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 2: Pl
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(1, 1) : new Point(3, 6),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ?
										new List<Point>
										{
											new Point(15, 1),
											new Point(15, 6),
											new Point(12, 9),
											new Point(8, 5),
											new Point(6, 7),
											new Point(10, 11),
											new Point(8, 13),
											new Point(1, 13),
											new Point(1, 5),
											new Point(5, 5),
											new Point(5, 9),
											new Point(1, 9),
											new Point(1, 10),
											new Point(5, 10),
											new Point(5, 13),
											new Point(6, 13),
											new Point(6, 10),
											new Point(9, 10),
											new Point(8, 9),
											new Point(6, 9),
											new Point(6, 5),
											new Point(10, 5),
											new Point(10, 7),
											new Point(11, 8),
											new Point(11, 5),
											new Point(15, 5),
											new Point(15, 4),
											new Point(11, 4),
											new Point(11, 1),
											new Point(10, 1),
											new Point(10, 4),
											new Point(6, 4),
											new Point(6, 1),
											new Point(5, 1),
											new Point(5, 4),
											new Point(1, 4),
										}
										: new List<Point>
										{
											new Point(29, 6),
											new Point(29, 18),
											new Point(25, 22),
											new Point(20, 17),
											new Point(18, 19),
											new Point(23, 24),
											new Point(21, 26),
											new Point(3, 26),
											new Point(3, 13),
											new Point(11, 13),
											new Point(11, 19),
											new Point(3, 19),
											new Point(3, 20),
											new Point(11, 20),
											new Point(11, 26),
											new Point(12, 26),
											new Point(12, 20),
											new Point(19, 20),
											new Point(18, 19),
											new Point(12, 19),
											new Point(12, 13),
											new Point(20, 13),
											new Point(20, 17),
											new Point(21, 18),
											new Point(21, 13),
											new Point(29, 13),
											new Point(29, 12),
											new Point(21, 12),
											new Point(21, 6),
											new Point(20, 6),
											new Point(20, 12),
											new Point(12, 12),
											new Point(12, 6),
											new Point(11, 6),
											new Point(11, 12),
											new Point(3, 12),
										},										
										true
									)
								},
								true
							)
						}
					));

				//icon 3: plus
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(8.5, 7.5) : new Point(20.0, 19.0),
								new List<PathSegment>
								{
									new LineSegment(
										IconSize == 16 ? new Point(15.5, 14.5) : new Point(30, 29),
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(8.5, 14.5) : new Point(20, 29),
										false
									),
									new LineSegment(
										IconSize == 16 ? new Point(15.5, 7.5) : new Point(30, 19),
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(15.5, 14.5) : new Point(30, 29),
										false
									),
									new LineSegment(
										IconSize == 16 ? new Point(8.5, 7.5) : new Point(20, 19),
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(8.5, 14.5) : new Point(30, 29),
										false
									)
								},
								false
							)
						}
					));

				//icon 4: ---
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(0, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(16, 0),
											new Point(16, 3),
											new Point(9, 3),
											new Point(9, 5),
											new Point(0, 5)
										},
										true
									)
								},
								true
							),
							new PathFigure(
								new Point(0, 9),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(9, 9),
											new Point(9, 11),
											new Point(16, 11),
											new Point(16, 14),
											new Point(0, 14)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 5: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(1, 1),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(15, 1),
											new Point(15, 3),
											new Point(11, 3),
											new Point(11, 1),
											new Point(10, 1),
											new Point(10, 3),
											new Point(9, 3),
											new Point(9, 4),
											new Point(6, 4),
											new Point(6, 1),
											new Point(5, 1),
											new Point(5, 4),
											new Point(1, 4)
										},
										true
									)
								},
								true
							),
							new PathFigure(
								new Point(1, 10),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(9, 10),
											new Point(9, 11),
											new Point(15, 11),
											new Point(15, 13),
											new Point(11, 13),
											new Point(11, 11),
											new Point(10, 11),
											new Point(10, 13),
											new Point(6, 13),
											new Point(6, 10),
											new Point(5, 10),
											new Point(5, 13),
											new Point(1, 13)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 6: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(3, 4),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(9, 4),
											new Point(9, 10),
											new Point(3, 10),
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 7: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(4, 5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(8, 5),
											new Point(8, 9),
											new Point(4, 9),
										},
										true
									)
								},
								true
							)	
						}
					));

				//icon 8: ---
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(10.5, 4.5),
								new List<PathSegment>
								{
									new LineSegment(
										new Point(15.5, 9.5),
										true
									),
									new LineSegment(
										new Point(10.5, 9.5),
										false
									),
									new LineSegment(
										new Point(15.5, 4.5),
										true
									),
									new LineSegment(
										new Point(15.5, 9.5),
										false
									),
									new LineSegment(
										new Point(10.5, 4.5),
										true
									),
									new LineSegment(
										new Point(10.5, 9.5),
										false
									)
								},
								false
							)
						}
					));

				//icon 9: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(0, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(4, 0),
											new Point(4, 7),
											new Point(0, 7)
										},
										true
									)
								},
								true
							),
							new PathFigure(
								new Point(11, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(15, 0),
											new Point(15, 7),
											new Point(11, 7)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 10: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(1, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(4, 0),
											new Point(4, 6),
											new Point(1, 6)
										},
										true
									)
								},
								true
							),
							new PathFigure(
								new Point(11, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(14, 0),
											new Point(14, 6),
											new Point(11, 6),
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 11: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(5, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(10, 0),
											new Point(10, 8),
											new Point(5, 8)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 12: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(6, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(6, 8),
											new Point(7, 8),
											new Point(7, 9),
											new Point(8, 9),
											new Point(8, 8),
											new Point(9, 8),
											new Point(9, 0)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 13: ---
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(5, 10),
								new List<PathSegment>
								{
									new LineSegment(
										new Point(10, 15),
										true
									),
									new LineSegment(
										new Point(5, 15),
										false
									),
									new LineSegment(
										new Point(10, 10),
										true
									),
									new LineSegment(
										new Point(10, 15),
										false
									),
									new LineSegment(
										new Point(5, 10),
										true
									),
									new LineSegment(
										new Point(5, 15),
										false
									)
								},
								false
							)
						}
					));

				//icon 14: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(0, 0),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(7, 0),
											new Point(7, 4),
											new Point(0, 4)
										},
										true
									)
								},
								true
							),
							new PathFigure(
								new Point(0, 11),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(7, 11),
											new Point(7, 15),
											new Point(0, 15)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 15: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(0, 1),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(6, 1),
											new Point(6, 4),
											new Point(0, 4)
										},
										true
									)
								},
								true
							),
							new PathFigure(
								new Point(0, 11),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(6, 11),
											new Point(6, 14),
											new Point(0, 14)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 16: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(0, 5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(8, 5),
											new Point(8, 10),
											new Point(0, 10)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 17: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(0, 6),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											new Point(8, 6),
											new Point(8, 7),
											new Point(9, 7),
											new Point(9, 8),
											new Point(8, 8),
											new Point(8, 9),
											new Point(0, 9)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 18: ---
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								new Point(10, 5),
								new List<PathSegment>
								{
									new LineSegment(
										new Point(15, 10),
										true
									),
									new LineSegment(
										new Point(15, 5),
										false
									),
									new LineSegment(
										new Point(10, 10),
										true
									),
									new LineSegment(
										new Point(15, 10),
										false
									),
									new LineSegment(
										new Point(10, 5),
										true
									),
									new LineSegment(
										new Point(15, 5),
										false
									)
								},
								false
							)
						}
					));

				//icon 19: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(0, 1) : new Point(2, 5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(4, 1),
											new Point(4, 2),
											new Point(1, 2),
											new Point(1, 10),
											new Point(15, 10),
											new Point(15, 2),
											new Point(11, 2),
											new Point(11, 1),
											new Point(16, 1),
											new Point(16, 15),
											new Point(0, 15)
										}
										: new List<Point>
										{
											new Point(8, 5),
											new Point(8, 6),
											new Point(7, 6),
											new Point(7, 12),
											new Point(14, 16),
											new Point(17, 16),
											new Point(24, 12),
											new Point(24, 6),
											new Point(23, 6),
											new Point(23, 5),
											new Point(30, 5),
											new Point(30, 27),
											new Point(2, 27),
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 20: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(1, 2) : new Point(3, 6),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(3, 2),
											new Point(3, 3),
											new Point(2, 3),
											new Point(2, 4),
											new Point(3, 4),
											new Point(3, 5),
											new Point(4, 5),
											new Point(4, 6),
											new Point(5, 6),
											new Point(5, 5),
											new Point(6, 5),
											new Point(6, 9),
											new Point(9, 9),
											new Point(9, 5),
											new Point(10, 5),
											new Point(10, 6),
											new Point(11, 6),
											new Point(11, 5),
											new Point(12, 5),
											new Point(12, 4),
											new Point(13, 4),
											new Point(13, 3),
											new Point(12, 3),
											new Point(12, 2),
											new Point(15, 2),
											new Point(15, 14),
											new Point(11, 14),
											new Point(11, 10),
											new Point(10, 10),
											new Point(10, 14),
											new Point(6, 14),
											new Point(6, 10),
											new Point(5, 10),
											new Point(5, 14),
											new Point(1, 14),
										}
										: new List<Point>
										{
											new Point(7, 6),
											new Point(7, 7),
											new Point(8, 7),
											new Point(8, 8),
											new Point(9, 8),
											new Point(9, 9),
											new Point(10, 9),
											new Point(10, 8),
											new Point(11, 8),
											new Point(11, 7),
											new Point(12, 7),
											new Point(12, 6),
											new Point(13, 6),
											new Point(13, 5),
											new Point(14, 5),
											new Point(14, 16),
											new Point(17, 16),
											new Point(17, 5),
											new Point(18, 5),
											new Point(18, 6),
											new Point(19, 6),
											new Point(19, 7),
											new Point(20, 7),
											new Point(20, 8),
											new Point(21, 8),
											new Point(21, 9),
											new Point(22, 9),
											new Point(22, 8),
											new Point(23, 8),
											new Point(23, 7),
											new Point(24, 7),
											new Point(24, 6),
											new Point(29, 6),
											new Point(29, 13),
											new Point(17, 13),
											new Point(17, 16),
											new Point(14, 16),
											new Point(14, 13),
											new Point(3, 13),
											new Point(3, 19),
											new Point(29, 19),
											new Point(29, 26),
											new Point(21, 26),
											new Point(21, 19),
											new Point(20, 19),
											new Point(20, 26),
											new Point(12, 26),
											new Point(12, 19),
											new Point(11, 19),
											new Point(11, 26),
											new Point(3, 26)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 21: ~
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(4.5, 3.5) : new Point(9.5, 6.5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											IconSize == 16 ? new Point(7.5, 0.5) : new Point(15.5, 0.5),
											IconSize == 16 ? new Point(10.5, 3.5) : new Point(21.5, 6.5)
										},
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(7.5, 1.5) : new Point(15.5, 1.5), 
										false
									),
									new LineSegment(
										IconSize == 16 ? new Point(7.5, 7.5) : new Point(15.5, 14.5), 
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(10.5, 3.5) : new Point(21.5, 6.5), 
										false
									),
									new PolyLineSegment(
										new List<Point>
										{
											IconSize == 16 ? new Point(7.5, 0.5) : new Point(15.5, 0.5),
											IconSize == 16 ? new Point(4.5, 3.5) : new Point(9.5, 6.5)
										},
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(7.5, 7.5) : new Point(21.5, 6.5), 
										false
									)
								},
								false
							)
						}
					));

				//icon 22: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(1, 5) : new Point(3, 12),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(4, 5),
											new Point(4, 7),
											new Point(5, 7),
											new Point(5, 5),
											new Point(6, 5),
											new Point(6, 10),
											new Point(9, 10),
											new Point(9, 5),
											new Point(10, 5),
											new Point(10, 7),
											new Point(11, 7),
											new Point(11, 5),
											new Point(15, 5),
											new Point(15, 11),
											new Point(1, 11)
										}
										: new List<Point>
										{
											new Point(14, 12),
											new Point(14, 16),
											new Point(17, 16),
											new Point(17, 12),
											new Point(29, 12),
											new Point(29, 20),
											new Point(3, 20)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 23: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(1, 6) : new Point(3, 13),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(6, 6),
											new Point(6, 9),
											new Point(9, 9),
											new Point(9, 6),
											new Point(15, 6),
											new Point(15, 10),
											new Point(1, 10)
										}
										: new List<Point>
										{
											new Point(14, 13),
											new Point(14, 16),
											new Point(17, 16),
											new Point(17, 13),
											new Point(29, 13),
											new Point(29, 19),
											new Point(3, 19)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 24: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(0, 1) : new Point(2, 5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(16, 1),
											new Point(16, 15),
											new Point(0, 15),
											new Point(0, 10),
											new Point(1, 10),
											new Point(1, 14),
											new Point(9, 14),
											new Point(9, 2),
											new Point(1, 2),
											new Point(1, 5),
											new Point(0, 5)
										}
										: new List<Point>
										{
											new Point(30, 5),
											new Point(30, 27),
											new Point(2, 27),
											new Point(2, 20),
											new Point(3, 20),
											new Point(3, 24),
											new Point(17, 24),
											new Point(17, 6),
											new Point(3, 6),
											new Point(3, 11),
											new Point(2, 11)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 25: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(1, 2) : new Point(3, 6),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(15, 2),
											new Point(15, 5),
											new Point(10, 5),
											new Point(10, 6),
											new Point(15, 6),
											new Point(15, 10),
											new Point(10, 10),
											new Point(10, 11),
											new Point(15, 11),
											new Point(15, 14),
											new Point(1, 14),
											new Point(1, 11),
											new Point(2, 11),
											new Point(2, 12),
											new Point(3, 12),
											new Point(3, 13),
											new Point(4, 13),
											new Point(4, 12),
											new Point(5, 12),
											new Point(5, 11),
											new Point(6, 11),
											new Point(6, 10),
											new Point(5, 10),
											new Point(5, 9),
											new Point(9, 9),
											new Point(9, 6),
											new Point(5, 6),
											new Point(5, 5),
											new Point(6, 5),
											new Point(6, 4),
											new Point(5, 4),
											new Point(5, 3),
											new Point(4, 3),
											new Point(4, 2),
											new Point(3, 2),
											new Point(3, 3),
											new Point(2, 3),
											new Point(2, 4),
											new Point(1, 4)
										}
										: new List<Point>
										{
											new Point(29, 6),
											new Point(29, 12),
											new Point(20, 12),
											new Point(20, 13),
											new Point(29, 13),
											new Point(29, 19),
											new Point(20, 19),
											new Point(20, 20),
											new Point(29, 20),
											new Point(29, 26),
											new Point(3, 26),
											new Point(3, 21),
											new Point(4, 21),
											new Point(4, 22),
											new Point(5, 22),
											new Point(5, 23),
											new Point(6, 23),
											new Point(6, 24),
											new Point(7, 24),
											new Point(7, 23),
											new Point(8, 23),
											new Point(8, 22),
											new Point(9, 22),
											new Point(9, 21),
											new Point(8, 21),
											new Point(8, 20),
											new Point(7, 20),
											new Point(7, 19),
											new Point(6, 19),
											new Point(6, 18),
											new Point(5, 18),
											new Point(5, 17),
											new Point(16, 17),
											new Point(16, 14),
											new Point(5, 14),
											new Point(5, 13),
											new Point(6, 13),
											new Point(6, 12),
											new Point(7, 12),
											new Point(7, 11),
											new Point(8, 11),
											new Point(8, 10),
											new Point(9, 10),
											new Point(9, 9),
											new Point(8, 9),
											new Point(8, 8),
											new Point(7, 8),
											new Point(7, 7),
											new Point(6, 7),
											new Point(6, 8),
											new Point(5, 8),
											new Point(5, 9),
											new Point(4, 9),
											new Point(4, 10),
											new Point(3, 10)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 26: ~
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(3.5, 10.5) : new Point(6.5, 21.5),
								new List<PathSegment>
								{
									new PolyLineSegment(
										new List<Point>
										{
											IconSize == 16 ? new Point(0.5, 7.5) : new Point(0.5, 15.5),
											IconSize == 16 ? new Point(3.5, 4.5) : new Point(6.5, 9.5)
										},
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(1.5, 7.5) : new Point(1.5, 15.5), 
										false
									),
									new LineSegment(
										IconSize == 16 ? new Point(7.5, 7.5) : new Point(14.5, 15.5), 
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(3.5, 4.5) : new Point(6.5, 9.5), 
										false
									),
									new PolyLineSegment(
										new List<Point>
										{
											IconSize == 16 ? new Point(0.5, 7.5) : new Point(0.5, 15.5),
											IconSize == 16 ? new Point(3.5, 10.5) : new Point(6.5, 21.5)
										},
										true
									),
									new LineSegment(
										IconSize == 16 ? new Point(7.5, 7.5) : new Point(14.5, 15.5), 
										false
									)
								},
								false
							)
						}
					));

				//icon 27: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(5, 2) : new Point(11, 6),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(11, 2),
											new Point(11, 14),
											new Point(5, 14),
											new Point(5, 11),
											new Point(7, 11),
											new Point(7, 10),
											new Point(5, 10),
											new Point(5, 9),
											new Point(10, 9),
											new Point(10, 6),
											new Point(5, 6),
											new Point(5, 5),
											new Point(7, 5),
											new Point(7, 4),
											new Point(5, 4)
										}
										: new List<Point>
										{
											new Point(21, 6),
											new Point(21, 26),
											new Point(11, 26),
											new Point(11, 17),
											new Point(16, 17),
											new Point(16, 14),
											new Point(11, 14)
										},
										true
									)
								},
								true
							)
						}
					));

				//icon 28: |
				gs.Add(
					new PathGeometry(
						new List<PathFigure>
						{
							new PathFigure(
								IconSize == 16 ? new Point(6, 2) : new Point(12, 6),
								new List<PathSegment>
								{
									new PolyLineSegment(
										IconSize == 16 ? 
										new List<Point>
										{
											new Point(10, 2),
											new Point(10, 14),
											new Point(6, 14),
											new Point(6, 9),
											new Point(9, 9),
											new Point(9, 6),
											new Point(6, 6)
										}
										: new List<Point>
										{
											new Point(20, 6),
											new Point(20, 26),
											new Point(12, 26),
											new Point(12, 17),
											new Point(16, 17),
											new Point(16, 14),
											new Point(12, 14)
										},
										true
									)
								},
								true
							)
						}
					));

				#endregion

				// Added first, so every shape draws over it. It spans the whole IconSize square,
				// so the DrawingGroup's bounds run from (0,0) to (IconSize,IconSize) even where no
				// shape reaches an edge. Its brush comes from the FromHexToBrush extension, and it
				// has no outline.
				drawing.Children.Add(new GeometryDrawing(ColorExtensions.FromHexToBrush("#00FFFFFF"), emptyPen, new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
				// The indices used below depend on the exact order of the gs.Add calls above: 0–2
				// delete table, 3–7 delete cell, 8–12 delete column, 13–17 delete row,
				// 18–22 insert up or down, 23–27 insert on the horizontal axis. Adding,
				// removing or reordering a shape shifts every later index.
				if (Delete)
				{
					// In the quick-access look the table picture is the outer shape minus the
					// inner grid, plus the X, all in QuickAccessFill. Otherwise it uses LineFill,
					// then LineFill2, then a red X.
					if (TableModifyState == ModifyState.Table)
                    {
						// Exclude subtracts the inner shape from the outer one and leaves holes
						// where the inner grid would be, so a single brush still shows the table's
						// cells. Replacing the list entry affects only this call, because the list
						// is rebuilt every time.
						if (IsQuickAccessAbove && IsParentQuickAccess) gs[0] = new CombinedGeometry(GeometryCombineMode.Exclude, gs[0], gs[1]);
                        // The outer shape is added before the inner one, so the inner shape paints
                        // over it in the normal look.
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, emptyPen, gs[0]));
                        // Skipped in the quick-access look because the inner shape is already cut
                        // out; drawing it would fill those holes again.
                        if(!IsQuickAccessAbove || !IsParentQuickAccess) drawing.Children.Add(new GeometryDrawing(LineFill2, emptyPen, gs[1]));
                        // A null brush with a pen from ToPen strokes the open X figure instead of
                        // filling it; in the small set the X runs between (8.5,7.5) and
                        // (15.5,14.5).
                        drawing.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.Red).ToPen(), gs[2]));
                    }
					else if (TableModifyState == ModifyState.Cell)
					{
						// Same pattern for the cell picture, with two overlapping filled squares
						// as accents before the stroked X.
						if (IsQuickAccessAbove && IsParentQuickAccess) gs[3] = new CombinedGeometry(GeometryCombineMode.Exclude, gs[3], gs[4]);
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, emptyPen, gs[3]));
                        if (!IsQuickAccessAbove || !IsParentQuickAccess) drawing.Children.Add(new GeometryDrawing(LineFill2, emptyPen, gs[4]));
                        // Entry 5 spans (3,4) to (9,10) and entry 6 the smaller (4,5) to (8,9).
                        // Entry 6 is added later, so it paints over the middle of entry 5 and
                        // leaves a one-unit border in the first accent colour.
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(), emptyPen, gs[5]));
						// In the quick-access look both squares get QuickAccessFill, so the border
						// between them no longer shows.
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, emptyPen, gs[6]));
						drawing.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.Red).ToPen(), gs[7]));
					}
					else if (TableModifyState == ModifyState.Column)
					{
						// Column picture, drawn in the same order as the cell picture; its accents
						// are entries 10 and 11 and its X is entry 12.
						if (IsQuickAccessAbove && IsParentQuickAccess) gs[8] = new CombinedGeometry(GeometryCombineMode.Exclude, gs[8], gs[9]);
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, emptyPen, gs[8]));
						if (!IsQuickAccessAbove || !IsParentQuickAccess) drawing.Children.Add(new GeometryDrawing(LineFill2, emptyPen, gs[9]));
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(), emptyPen, gs[10]));
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, emptyPen, gs[11]));
						drawing.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.Red).ToPen(), gs[12]));
					}
					else
                    {
                        // Any state other than Table, Cell or Column lands here and draws entries
                        // 13 to 17.
                        if (IsQuickAccessAbove && IsParentQuickAccess) gs[13] = new CombinedGeometry(GeometryCombineMode.Exclude, gs[13], gs[14]);
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, emptyPen, gs[13]));
                        if (!IsQuickAccessAbove || !IsParentQuickAccess) drawing.Children.Add(new GeometryDrawing(LineFill2, emptyPen, gs[14]));
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(), emptyPen, gs[15]));
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, emptyPen, gs[16]));
                        drawing.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.Red).ToPen(), gs[17]));
                    }
				}
				else
                {
					// `is` with a constant enum pattern compares values the same way as ==.
					if (TableModifyDirection is ModifyDirection.Up || TableModifyDirection is ModifyDirection.Down)
                    {
						if (IsQuickAccessAbove && IsParentQuickAccess) gs[18] = new CombinedGeometry(GeometryCombineMode.Exclude, gs[18], gs[19]);
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, emptyPen, gs[18]));
                        if (!IsQuickAccessAbove || !IsParentQuickAccess) drawing.Children.Add(new GeometryDrawing(LineFill2, emptyPen, gs[19]));
                        // Entry 20 is the stroked arrow, so its colour is carried by a pen; the
                        // filled accents 21 and 22 are added after it and paint over anything they
                        // share with it.
                        drawing.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue).ToPen(), gs[20]));
						// The accent fills use a brush from FromHexToBrush and DodgerBlue, unless
						// the quick-access look replaces both with QuickAccessFill.
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(), emptyPen, gs[21]));
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, emptyPen, gs[22]));
						// ScaleY = -1 mirrors the whole group, background square included, about
						// the x axis, which turns the upward arrow of entry 20 into a downward
						// one. Up keeps the drawing as built.
						if(TableModifyDirection is ModifyDirection.Down) drawing.Transform = new ScaleTransform() { ScaleY = -1, ScaleX = 1 };
					}
					else
					{
						// Horizontal insertion: Left, or any value other than Up, Down and Right,
						// draws entries 23 to 27 as built, with the arrow of entry 25 pointing
						// left.
						if (IsQuickAccessAbove && IsParentQuickAccess) gs[23] = new CombinedGeometry(GeometryCombineMode.Exclude, gs[23], gs[24]);
                        drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, emptyPen, gs[23]));
                        if (!IsQuickAccessAbove || !IsParentQuickAccess) drawing.Children.Add(new GeometryDrawing(LineFill2, emptyPen, gs[24]));
                        // As in the vertical group, the arrow is stroked with a pen whose colour
                        // follows the same quick-access test.
                        drawing.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue).ToPen(), gs[25]));
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(), emptyPen, gs[26]));
						drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, emptyPen, gs[27]));
						// ScaleX = -1 mirrors the group about the y axis, so the arrow of entry 25
						// points right.
						if (TableModifyDirection is ModifyDirection.Right) drawing.Transform = new ScaleTransform() { ScaleY = 1, ScaleX = -1 };
					}
				}
				

				// An unfrozen DrawingBrush in Fill is reused, with only its Drawing replaced; a
				// Fill of any other brush type is replaced by a new brush.
				DrawingBrush brush = null;
				// Modifying a frozen Freezable throws, so a frozen DrawingBrush is not reused. A
				// new brush gets Stretch.None, so the drawing keeps its 16- or 32-unit coordinates
				// instead of being scaled to the fill area.
				if (!(Fill is DrawingBrush) || Fill.IsFrozen) brush = new DrawingBrush { Drawing = drawing, Stretch = Stretch.None  };
				else
				{
					// GetValue(FillProperty) returns the same brush object that Fill just tested,
					// so the next line changes the brush already attached to the element.
					brush = (DrawingBrush)GetValue(FillProperty);
					// Only Drawing changes; the reused brush's other settings, including its
					// Stretch, stay as they were.
					brush.Drawing = drawing;
				}
				// SetValue stores a local value, which takes precedence over a style setter for
				// Fill. With the reused brush, the same object is stored again.
				this.SetValue(Shape.FillProperty, (brush));

				// The Shape fills this IconSize square with Fill, which now holds the drawing.
				// With IconSize 16 the square is Rect(0, 0, 16, 16), matching the bounds set by
				// the background square.
				return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
			}
		}
	}
}
