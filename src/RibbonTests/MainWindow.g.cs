#pragma warning disable 1591

namespace RibbonTests {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Fluent.RibbonWindow, System.Windows.Markup.IComponentConnector {
        
        #line 32 "..\..\MainWindow.xaml"
        internal Fluent.Button themeGalBtn;
        
        #line default
        #line hidden
        
        
        #line 54 "..\..\MainWindow.xaml"
        internal Fluent.QuickAccessMenuItem newItem;
        
        #line default
        #line hidden
        
        
        #line 55 "..\..\MainWindow.xaml"
        internal Fluent.Button NewBtn;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\MainWindow.xaml"
        internal Fluent.QuickAccessMenuItem openItem;
        
        #line default
        #line hidden
        
        
        #line 63 "..\..\MainWindow.xaml"
        internal Fluent.Button OpenBtn;
        
        #line default
        #line hidden
        
        
        #line 69 "..\..\MainWindow.xaml"
        internal Fluent.QuickAccessMenuItem saveItem;
        
        #line default
        #line hidden
        
        
        #line 70 "..\..\MainWindow.xaml"
        internal Fluent.Button SaveBtn;
        
        #line default
        #line hidden
        
        
        #line 76 "..\..\MainWindow.xaml"
        internal Fluent.QuickAccessMenuItem saveAsItem;
        
        #line default
        #line hidden
        
        
        #line 77 "..\..\MainWindow.xaml"
        internal Fluent.Button SaveAsBtn;
        
        #line default
        #line hidden
        
        
        #line 89 "..\..\MainWindow.xaml"
        internal Fluent.QuickAccessMenuItem undoItem;
        
        #line default
        #line hidden
        
        
        #line 90 "..\..\MainWindow.xaml"
        internal Fluent.Button undoBtn;
        
        #line default
        #line hidden
        
        
        #line 96 "..\..\MainWindow.xaml"
        internal Fluent.QuickAccessMenuItem redoItem;
        
        #line default
        #line hidden
        
        
        #line 97 "..\..\MainWindow.xaml"
        internal Fluent.Button redoBtn;
        
        #line default
        #line hidden
        
        
        #line 120 "..\..\MainWindow.xaml"
        internal Fluent.Backstage Backstage;
        
        #line default
        #line hidden
        
        
        #line 123 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabControl backstageHost;
        
        #line default
        #line hidden
        
        
        #line 124 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem HomeBackstageTab;
        
        #line default
        #line hidden
        
        
        #line 134 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem NewBackstageTab;
        
        #line default
        #line hidden
        
        
        #line 141 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem OpenBackstageTab;
        
        #line default
        #line hidden
        
        
        #line 151 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem PrintBackstageTab;
        
        #line default
        #line hidden
        
        
        #line 157 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem SettingsBackstageTab;
        
        #line default
        #line hidden
        
        
        #line 168 "..\..\MainWindow.xaml"
        internal Fluent.StartScreen StartScreen;
        
        #line default
        #line hidden
        
        
        #line 171 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabControl startScreenHost;
        
        #line default
        #line hidden
        
        
        #line 172 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem HomeStartScreenTab;
        
        #line default
        #line hidden
        
        
        #line 181 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem NewStartScreenTab;
        
        #line default
        #line hidden
        
        
        #line 188 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem OpenStartScreenTab;
        
        #line default
        #line hidden
        
        
        #line 196 "..\..\MainWindow.xaml"
        internal Fluent.BackstageTabItem settingsStartScreenTab;
        
        #line default
        #line hidden
        
        
        #line 248 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem homeTab;
        
        #line default
        #line hidden
        
        
        #line 250 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox clipBoardGroup;
        
        #line default
        #line hidden
        
        
        #line 253 "..\..\MainWindow.xaml"
        internal Fluent.Button pasteBtn;
        
        #line default
        #line hidden
        
        
        #line 263 "..\..\MainWindow.xaml"
        internal Fluent.Button cutBtn;
        
        #line default
        #line hidden
        
        
        #line 271 "..\..\MainWindow.xaml"
        internal Fluent.Button copyBtn;
        
        #line default
        #line hidden
        
        
        #line 281 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox playbackGroup;
        
        #line default
        #line hidden
        
        
        #line 283 "..\..\MainWindow.xaml"
        internal Fluent.Button playBtn;
        
        #line default
        #line hidden
        
        
        #line 289 "..\..\MainWindow.xaml"
        internal Fluent.Button stopBtn;
        
        #line default
        #line hidden
        
        
        #line 295 "..\..\MainWindow.xaml"
        internal Fluent.Button skipBtn;
        
        #line default
        #line hidden
        
        
        #line 301 "..\..\MainWindow.xaml"
        internal Fluent.SplitButton ExportBtn;
        
        #line default
        #line hidden
        
        
        #line 335 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox FontGroup;
        
        #line default
        #line hidden
        
        
        #line 338 "..\..\MainWindow.xaml"
        internal Fluent.ComboBox fontCombo;
        
        #line default
        #line hidden
        
        
        #line 346 "..\..\MainWindow.xaml"
        internal Fluent.ComboBox fontSizeCombo;
        
        #line default
        #line hidden
        
        
        #line 355 "..\..\MainWindow.xaml"
        internal Fluent.Button btnGrowText;
        
        #line default
        #line hidden
        
        
        #line 361 "..\..\MainWindow.xaml"
        internal Fluent.Button btnShrinkText;
        
        #line default
        #line hidden
        
        
        #line 369 "..\..\MainWindow.xaml"
        internal Fluent.Button buttonClearFormatting;
        
        #line default
        #line hidden
        
        
        #line 375 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton boldBtn;
        
        #line default
        #line hidden
        
        
        #line 381 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton italicBtn;
        
        #line default
        #line hidden
        
        
        #line 390 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton underlineBtn;
        
        #line default
        #line hidden
        
        
        #line 399 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton subscriptBtn;
        
        #line default
        #line hidden
        
        
        #line 408 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton superscriptBtn;
        
        #line default
        #line hidden
        
        
        #line 415 "..\..\MainWindow.xaml"
        internal Fluent.SplitButton highlightBtn;
        
        #line default
        #line hidden
        
        
        #line 421 "..\..\MainWindow.xaml"
        internal Fluent.ColorGallery HighlightColorPicker;
        
        #line default
        #line hidden
        
        
        #line 432 "..\..\MainWindow.xaml"
        internal Fluent.SplitButton textColorBtn;
        
        #line default
        #line hidden
        
        
        #line 437 "..\..\MainWindow.xaml"
        internal Fluent.ColorGallery TextColorPicker;
        
        #line default
        #line hidden
        
        
        #line 450 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox paragraphGroup;
        
        #line default
        #line hidden
        
        
        #line 453 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton bulletsBtn;
        
        #line default
        #line hidden
        
        
        #line 459 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton numbersBtn;
        
        #line default
        #line hidden
        
        
        #line 466 "..\..\MainWindow.xaml"
        internal Fluent.Button decreaseIndentBtn;
        
        #line default
        #line hidden
        
        
        #line 471 "..\..\MainWindow.xaml"
        internal Fluent.Button increaseIndentBtn;
        
        #line default
        #line hidden
        
        
        #line 477 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton alignLeftBtn;
        
        #line default
        #line hidden
        
        
        #line 483 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton alignCenterBtn;
        
        #line default
        #line hidden
        
        
        #line 489 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton alignRightBtn;
        
        #line default
        #line hidden
        
        
        #line 495 "..\..\MainWindow.xaml"
        internal Fluent.ToggleButton alignJustifyBtn;
        
        #line default
        #line hidden
        
        
        #line 503 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox voicesGroup;
        
        #line default
        #line hidden
        
        
        #line 504 "..\..\MainWindow.xaml"
        internal Fluent.InRibbonGallery VoiceGallery;
        
        #line default
        #line hidden
        
        
        #line 512 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox editingGroup;
        
        #line default
        #line hidden
        
        
        #line 519 "..\..\MainWindow.xaml"
        internal Fluent.Button findBtn;
        
        #line default
        #line hidden
        
        
        #line 524 "..\..\MainWindow.xaml"
        internal Fluent.Button replaceBtn;
        
        #line default
        #line hidden
        
        
        #line 530 "..\..\MainWindow.xaml"
        internal Fluent.Button gotoBtn;
        
        #line default
        #line hidden
        
        
        #line 540 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem insertTab;
        
        #line default
        #line hidden
        
        
        #line 546 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox insertPagesGroup;
        
        #line default
        #line hidden
        
        
        #line 568 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox insertTableGroup;
        
        #line default
        #line hidden
        
        
        #line 585 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox insertVoicesGroup;
        
        #line default
        #line hidden
        
        
        #line 586 "..\..\MainWindow.xaml"
        internal Fluent.InRibbonGallery VoiceGallery2;
        
        #line default
        #line hidden
        
        
        #line 594 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox objectsGroup;
        
        #line default
        #line hidden
        
        
        #line 605 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox linksGroup;
        
        #line default
        #line hidden
        
        
        #line 607 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox SymbolsAndTextGroup;
        
        #line default
        #line hidden
        
        
        #line 619 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem layoutTab;
        
        #line default
        #line hidden
        
        
        #line 641 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox PageSetupGroup;
        
        #line default
        #line hidden
        
        
        #line 844 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox ParagraphLayoutGroup;
        
        #line default
        #line hidden
        
        
        #line 913 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem reviewTab;
        
        #line default
        #line hidden
        
        
        #line 923 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox ProofingGroup;
        
        #line default
        #line hidden
        
        
        #line 933 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox CommentsGroup;
        
        #line default
        #line hidden
        
        
        #line 937 "..\..\MainWindow.xaml"
        internal Fluent.Button DeleteCommentBtn;
        
        #line default
        #line hidden
        
        
        #line 943 "..\..\MainWindow.xaml"
        internal Fluent.Button GoToCommentBtn;
        
        #line default
        #line hidden
        
        
        #line 949 "..\..\MainWindow.xaml"
        internal Fluent.Button PreviousCommentBtn;
        
        #line default
        #line hidden
        
        
        #line 955 "..\..\MainWindow.xaml"
        internal Fluent.Button NextCommentBtn;
        
        #line default
        #line hidden
        
        
        #line 963 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox ProtectGroup;
        
        #line default
        #line hidden
        
        
        #line 977 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem viewTab;
        
        #line default
        #line hidden
        
        
        #line 1004 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem shapeFormatTab;
        
        #line default
        #line hidden
        
        
        #line 1009 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox ShapesGroup;
        
        #line default
        #line hidden
        
        
        #line 1230 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox ArrangeShapeFormatGroup;
        
        #line default
        #line hidden
        
        
        #line 1290 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox SizeShapeFormatGroup;
        
        #line default
        #line hidden
        
        
        #line 1350 "..\..\MainWindow.xaml"
        internal Fluent.Spinner ShapeHeight;
        
        #line default
        #line hidden
        
        
        #line 1363 "..\..\MainWindow.xaml"
        internal Fluent.Spinner ShapeWidth;
        
        #line default
        #line hidden
        
        
        #line 1377 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem pictureFormatTab;
        
        #line default
        #line hidden
        
        
        #line 1382 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox AdjustPictureGroup;
        
        #line default
        #line hidden
        
        
        #line 1514 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox AccessibilityPictureFormatGroup;
        
        #line default
        #line hidden
        
        
        #line 1531 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox ArrangePictureFormatGroup;
        
        #line default
        #line hidden
        
        
        #line 1671 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox SizePictureFormatGroup;
        
        #line default
        #line hidden
        
        
        #line 1734 "..\..\MainWindow.xaml"
        internal Fluent.Spinner PicHeight;
        
        #line default
        #line hidden
        
        
        #line 1747 "..\..\MainWindow.xaml"
        internal Fluent.Spinner PicWidth;
        
        #line default
        #line hidden
        
        
        #line 1761 "..\..\MainWindow.xaml"
        internal Fluent.RibbonTabItem tableTab;
        
        #line default
        #line hidden
        
        
        #line 1779 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox TableDesignGroup;
        
        #line default
        #line hidden
        
        
        #line 1795 "..\..\MainWindow.xaml"
        internal Fluent.ColorGallery TableCellFillColorPicker;
        
        #line default
        #line hidden
        
        
        #line 1815 "..\..\MainWindow.xaml"
        internal Fluent.SplitButton BorderSettings;
        
        #line default
        #line hidden
        
        
        #line 1840 "..\..\MainWindow.xaml"
        internal Fluent.ColorGallery TableCellBorderColorPicker;
        
        #line default
        #line hidden
        
        
        #line 1857 "..\..\MainWindow.xaml"
        internal Fluent.Spinner BorderWidthSpinner;
        
        #line default
        #line hidden
        
        
        #line 1932 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox TablePropertiesGroup;
        
        #line default
        #line hidden
        
        
        #line 1963 "..\..\MainWindow.xaml"
        internal Fluent.RibbonGroupBox TableRowsColumnsGroup;
        
        #line default
        #line hidden
        
        
        #line 2011 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.RichTextBox RichTextBoxHost;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RibbonTests;component/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.themeGalBtn = ((Fluent.Button)(target));
            return;
            case 2:
            this.newItem = ((Fluent.QuickAccessMenuItem)(target));
            return;
            case 3:
            this.NewBtn = ((Fluent.Button)(target));
            return;
            case 4:
            this.openItem = ((Fluent.QuickAccessMenuItem)(target));
            return;
            case 5:
            this.OpenBtn = ((Fluent.Button)(target));
            return;
            case 6:
            this.saveItem = ((Fluent.QuickAccessMenuItem)(target));
            return;
            case 7:
            this.SaveBtn = ((Fluent.Button)(target));
            return;
            case 8:
            this.saveAsItem = ((Fluent.QuickAccessMenuItem)(target));
            return;
            case 9:
            this.SaveAsBtn = ((Fluent.Button)(target));
            return;
            case 10:
            this.undoItem = ((Fluent.QuickAccessMenuItem)(target));
            return;
            case 11:
            this.undoBtn = ((Fluent.Button)(target));
            return;
            case 12:
            this.redoItem = ((Fluent.QuickAccessMenuItem)(target));
            return;
            case 13:
            this.redoBtn = ((Fluent.Button)(target));
            return;
            case 14:
            this.Backstage = ((Fluent.Backstage)(target));
            return;
            case 15:
            this.backstageHost = ((Fluent.BackstageTabControl)(target));
            return;
            case 16:
            this.HomeBackstageTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 17:
            this.NewBackstageTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 18:
            this.OpenBackstageTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 19:
            this.PrintBackstageTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 20:
            this.SettingsBackstageTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 21:
            this.StartScreen = ((Fluent.StartScreen)(target));
            return;
            case 22:
            this.startScreenHost = ((Fluent.BackstageTabControl)(target));
            return;
            case 23:
            this.HomeStartScreenTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 24:
            this.NewStartScreenTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 25:
            this.OpenStartScreenTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 26:
            this.settingsStartScreenTab = ((Fluent.BackstageTabItem)(target));
            return;
            case 27:
            this.homeTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 28:
            this.clipBoardGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 29:
            this.pasteBtn = ((Fluent.Button)(target));
            return;
            case 30:
            this.cutBtn = ((Fluent.Button)(target));
            return;
            case 31:
            this.copyBtn = ((Fluent.Button)(target));
            return;
            case 32:
            this.playbackGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 33:
            this.playBtn = ((Fluent.Button)(target));
            return;
            case 34:
            this.stopBtn = ((Fluent.Button)(target));
            return;
            case 35:
            this.skipBtn = ((Fluent.Button)(target));
            return;
            case 36:
            this.ExportBtn = ((Fluent.SplitButton)(target));
            return;
            case 37:
            this.FontGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 38:
            this.fontCombo = ((Fluent.ComboBox)(target));
            return;
            case 39:
            this.fontSizeCombo = ((Fluent.ComboBox)(target));
            return;
            case 40:
            this.btnGrowText = ((Fluent.Button)(target));
            return;
            case 41:
            this.btnShrinkText = ((Fluent.Button)(target));
            return;
            case 42:
            this.buttonClearFormatting = ((Fluent.Button)(target));
            return;
            case 43:
            this.boldBtn = ((Fluent.ToggleButton)(target));
            return;
            case 44:
            this.italicBtn = ((Fluent.ToggleButton)(target));
            return;
            case 45:
            this.underlineBtn = ((Fluent.ToggleButton)(target));
            return;
            case 46:
            this.subscriptBtn = ((Fluent.ToggleButton)(target));
            return;
            case 47:
            this.superscriptBtn = ((Fluent.ToggleButton)(target));
            return;
            case 48:
            this.highlightBtn = ((Fluent.SplitButton)(target));
            return;
            case 49:
            this.HighlightColorPicker = ((Fluent.ColorGallery)(target));
            return;
            case 50:
            this.textColorBtn = ((Fluent.SplitButton)(target));
            return;
            case 51:
            this.TextColorPicker = ((Fluent.ColorGallery)(target));
            return;
            case 52:
            this.paragraphGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 53:
            this.bulletsBtn = ((Fluent.ToggleButton)(target));
            return;
            case 54:
            this.numbersBtn = ((Fluent.ToggleButton)(target));
            return;
            case 55:
            this.decreaseIndentBtn = ((Fluent.Button)(target));
            return;
            case 56:
            this.increaseIndentBtn = ((Fluent.Button)(target));
            return;
            case 57:
            this.alignLeftBtn = ((Fluent.ToggleButton)(target));
            return;
            case 58:
            this.alignCenterBtn = ((Fluent.ToggleButton)(target));
            return;
            case 59:
            this.alignRightBtn = ((Fluent.ToggleButton)(target));
            return;
            case 60:
            this.alignJustifyBtn = ((Fluent.ToggleButton)(target));
            return;
            case 61:
            this.voicesGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 62:
            this.VoiceGallery = ((Fluent.InRibbonGallery)(target));
            return;
            case 63:
            this.editingGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 64:
            this.findBtn = ((Fluent.Button)(target));
            return;
            case 65:
            this.replaceBtn = ((Fluent.Button)(target));
            return;
            case 66:
            this.gotoBtn = ((Fluent.Button)(target));
            return;
            case 67:
            this.insertTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 68:
            this.insertPagesGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 69:
            this.insertTableGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 70:
            this.insertVoicesGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 71:
            this.VoiceGallery2 = ((Fluent.InRibbonGallery)(target));
            return;
            case 72:
            this.objectsGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 73:
            this.linksGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 74:
            this.SymbolsAndTextGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 75:
            this.layoutTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 76:
            this.PageSetupGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 77:
            this.ParagraphLayoutGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 78:
            this.reviewTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 79:
            this.ProofingGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 80:
            this.CommentsGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 81:
            this.DeleteCommentBtn = ((Fluent.Button)(target));
            return;
            case 82:
            this.GoToCommentBtn = ((Fluent.Button)(target));
            return;
            case 83:
            this.PreviousCommentBtn = ((Fluent.Button)(target));
            return;
            case 84:
            this.NextCommentBtn = ((Fluent.Button)(target));
            return;
            case 85:
            this.ProtectGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 86:
            this.viewTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 87:
            this.shapeFormatTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 88:
            this.ShapesGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 89:
            this.ArrangeShapeFormatGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 90:
            this.SizeShapeFormatGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 91:
            this.ShapeHeight = ((Fluent.Spinner)(target));
            return;
            case 92:
            this.ShapeWidth = ((Fluent.Spinner)(target));
            return;
            case 93:
            this.pictureFormatTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 94:
            this.AdjustPictureGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 95:
            this.AccessibilityPictureFormatGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 96:
            this.ArrangePictureFormatGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 97:
            this.SizePictureFormatGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 98:
            this.PicHeight = ((Fluent.Spinner)(target));
            return;
            case 99:
            this.PicWidth = ((Fluent.Spinner)(target));
            return;
            case 100:
            this.tableTab = ((Fluent.RibbonTabItem)(target));
            return;
            case 101:
            this.TableDesignGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 102:
            this.TableCellFillColorPicker = ((Fluent.ColorGallery)(target));
            return;
            case 103:
            this.BorderSettings = ((Fluent.SplitButton)(target));
            return;
            case 104:
            this.TableCellBorderColorPicker = ((Fluent.ColorGallery)(target));
            return;
            case 105:
            this.BorderWidthSpinner = ((Fluent.Spinner)(target));
            return;
            case 106:
            this.TablePropertiesGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 107:
            this.TableRowsColumnsGroup = ((Fluent.RibbonGroupBox)(target));
            return;
            case 108:
            this.RichTextBoxHost = ((System.Windows.Controls.RichTextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
