#pragma warning disable 1591

namespace PRILALIO.Windows {
    
    
    /// <summary>
    /// Wizard
    /// </summary>
    public partial class Wizard : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 152 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabControl radTabControlMain;
        
        #line default
        #line hidden
        
        
        #line 155 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep1;
        
        #line default
        #line hidden
        
        
        #line 164 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Label label3;
        
        #line default
        #line hidden
        
        
        #line 165 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Label lblIsEN54;
        
        #line default
        #line hidden
        
        
        #line 166 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Label lblFailover;
        
        #line default
        #line hidden
        
        
        #line 169 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Label lblMode1Desc;
        
        #line default
        #line hidden
        
        
        #line 170 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Label lblMode2Desc;
        
        #line default
        #line hidden
        
        
        #line 176 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.TextBox txtProjectName;
        
        #line default
        #line hidden
        
        
        #line 181 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadNumericUpDown nudChannels;
        
        #line default
        #line hidden
        
        
        #line 189 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.CheckBox chkIsEN54;
        
        #line default
        #line hidden
        
        
        #line 195 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid gridEn54True;
        
        #line default
        #line hidden
        
        
        #line 335 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid gridEn54False;
        
        #line default
        #line hidden
        
        
        #line 355 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep2;
        
        #line default
        #line hidden
        
        
        #line 359 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step2Grid;
        
        #line default
        #line hidden
        
        
        #line 368 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep3;
        
        #line default
        #line hidden
        
        
        #line 372 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step3Grid;
        
        #line default
        #line hidden
        
        
        #line 381 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep4;
        
        #line default
        #line hidden
        
        
        #line 385 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step4Grid;
        
        #line default
        #line hidden
        
        
        #line 395 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep5;
        
        #line default
        #line hidden
        
        
        #line 399 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step5Grid;
        
        #line default
        #line hidden
        
        
        #line 408 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep6;
        
        #line default
        #line hidden
        
        
        #line 412 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step6Grid;
        
        #line default
        #line hidden
        
        
        #line 421 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep7;
        
        #line default
        #line hidden
        
        
        #line 425 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step7Grid;
        
        #line default
        #line hidden
        
        
        #line 434 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep8;
        
        #line default
        #line hidden
        
        
        #line 438 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step8Grid;
        
        #line default
        #line hidden
        
        
        #line 447 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep9;
        
        #line default
        #line hidden
        
        
        #line 451 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step9Grid;
        
        #line default
        #line hidden
        
        
        #line 460 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep10;
        
        #line default
        #line hidden
        
        
        #line 464 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step10Grid;
        
        #line default
        #line hidden
        
        
        #line 473 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep101;
        
        #line default
        #line hidden
        
        
        #line 477 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step101Grid;
        
        #line default
        #line hidden
        
        
        #line 486 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep11;
        
        #line default
        #line hidden
        
        
        #line 490 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step11Grid;
        
        #line default
        #line hidden
        
        
        #line 495 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step11EN54Grid;
        
        #line default
        #line hidden
        
        
        #line 500 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadTabItem tabStep12;
        
        #line default
        #line hidden
        
        
        #line 504 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Grid Step12Grid;
        
        #line default
        #line hidden
        
        
        #line 509 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Button btnDebugSave;
        
        #line default
        #line hidden
        
        
        #line 510 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.Button btndebugSaveXML;
        
        #line default
        #line hidden
        
        
        #line 517 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadButton RadButtonPrevious;
        
        #line default
        #line hidden
        
        
        #line 518 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadButton RadButtonSave;
        
        #line default
        #line hidden
        
        
        #line 519 "..\..\..\Windows\Wizard.xaml"
        internal Telerik.Windows.Controls.RadButton RadButtonNext;
        #line default
        #line hidden
        
        
        #line 526 "..\..\..\Windows\Wizard.xaml"
        internal System.Windows.Controls.TextBlock HelpText;
        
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
            System.Uri resourceLocater = new System.Uri("/IDX100 Designer;component/windows/wizard.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\Wizard.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
            this.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            break;
            case 2:
            this.radTabControlMain = ((Telerik.Windows.Controls.RadTabControl)(target));
            
            #line 153 "..\..\..\Windows\Wizard.xaml"
            this.radTabControlMain.SelectionChanged += new System.Windows.RoutedEventHandler(this.radTabControlMain_SelectionChanged);
            
            #line default
            #line hidden
            break;
            case 3:
            this.tabStep1 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 4:
            this.label3 = ((System.Windows.Controls.Label)(target));
            break;
            case 5:
            this.lblIsEN54 = ((System.Windows.Controls.Label)(target));
            break;
            case 6:
            this.lblFailover = ((System.Windows.Controls.Label)(target));
            break;
            case 7:
            this.lblMode1Desc = ((System.Windows.Controls.Label)(target));
            break;
            case 8:
            this.lblMode2Desc = ((System.Windows.Controls.Label)(target));
            break;
            case 9:
            this.txtProjectName = ((System.Windows.Controls.TextBox)(target));
            
            #line 177 "..\..\..\Windows\Wizard.xaml"
            this.txtProjectName.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            
            #line 178 "..\..\..\Windows\Wizard.xaml"
            this.txtProjectName.Loaded += new System.Windows.RoutedEventHandler(this.txtProjectName_Loaded);
            
            #line default
            #line hidden
            break;
            case 10:
            this.nudChannels = ((Telerik.Windows.Controls.RadNumericUpDown)(target));
            
            #line 183 "..\..\..\Windows\Wizard.xaml"
            this.nudChannels.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            case 11:
            this.chkIsEN54 = ((System.Windows.Controls.CheckBox)(target));
            
            #line 190 "..\..\..\Windows\Wizard.xaml"
            this.chkIsEN54.Click += new System.Windows.RoutedEventHandler(this.chkIsEN54_Click);
            
            #line default
            #line hidden
            
            #line 191 "..\..\..\Windows\Wizard.xaml"
            this.chkIsEN54.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            case 12:
            
            #line 275 "..\..\..\Windows\Wizard.xaml"
            ((System.Windows.Controls.CheckBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            case 13:
            
            #line 280 "..\..\..\Windows\Wizard.xaml"
            ((System.Windows.Controls.CheckBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            case 14:
            
            #line 296 "..\..\..\Windows\Wizard.xaml"
            ((System.Windows.Controls.CheckBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            case 15:
            this.gridEn54True = ((System.Windows.Controls.Grid)(target));
            break;
            case 16:
            this.gridEn54False = ((System.Windows.Controls.Grid)(target));
            break;
            case 17:
            this.tabStep2 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 18:
            this.Step2Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 19:
            this.tabStep3 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 20:
            this.Step3Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 21:
            this.tabStep4 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 22:
            this.Step4Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 23:
            this.tabStep5 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 24:
            this.Step5Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 25:
            this.tabStep6 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 26:
            this.Step6Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 27:
            this.tabStep7 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 28:
            this.Step7Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 29:
            this.tabStep8 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 30:
            this.Step8Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 31:
            this.tabStep9 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 32:
            this.Step9Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 33:
            this.tabStep10 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 34:
            this.Step10Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 35:
            this.tabStep101 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 36:
            this.Step101Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 37:
            this.tabStep11 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 38:
            this.Step11Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 39:
            this.Step11EN54Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 40:
            this.tabStep12 = ((Telerik.Windows.Controls.RadTabItem)(target));
            break;
            case 41:
            this.Step12Grid = ((System.Windows.Controls.Grid)(target));
            break;
            case 42:
            this.btnDebugSave = ((System.Windows.Controls.Button)(target));
            
            #line 512 "..\..\..\Windows\Wizard.xaml"
            this.btnDebugSave.Click += new System.Windows.RoutedEventHandler(this.btnDebugSave_Click);
            
            #line default
            #line hidden
            break;
            case 43:
            this.btndebugSaveXML = ((System.Windows.Controls.Button)(target));
            
            #line 513 "..\..\..\Windows\Wizard.xaml"
            this.btndebugSaveXML.Click += new System.Windows.RoutedEventHandler(this.btnDebugSaveXML_Click);
            
            #line default
            #line hidden
            break;
            case 44:
            this.RadButtonPrevious = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 522 "..\..\..\Windows\Wizard.xaml"
            this.RadButtonPrevious.Click += new System.Windows.RoutedEventHandler(this.RadButtonPrevious_Click);
            
            #line default
            #line hidden
            break;
            case 45:
            this.RadButtonSave = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 523 "..\..\..\Windows\Wizard.xaml"
            this.RadButtonSave.Click += new System.Windows.RoutedEventHandler(this.RadButtonSave_Click);
            
            #line default
            #line hidden
            break;
            case 46:
            this.RadButtonNext = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 524 "..\..\..\Windows\Wizard.xaml"
            this.RadButtonNext.Click += new System.Windows.RoutedEventHandler(this.RadButtonNext_Click);
            
            #line default
            #line hidden
            break;
            case 47:
            this.HelpText = ((System.Windows.Controls.TextBlock)(target));
            break;
            default:
            this._contentLoaded = true;
            break;
            }
        }
    }
}

#pragma warning restore 1591
