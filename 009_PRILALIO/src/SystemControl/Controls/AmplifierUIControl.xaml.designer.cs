#pragma warning disable 1591

namespace PRILALIO.SystemControl.Controls {
    
    
    /// <summary>
    /// AmplifierUIControl
    /// </summary>
    public partial class AmplifierUIControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 21 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.TextBlock lblAmplifiers;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.ListView lvAmplifiers;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.Label lblAmpName;
        
        #line default
        #line hidden
        
        
        #line 43 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.Label lblAmpIP;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.TextBox txtIP;
        
        #line default
        #line hidden
        
        
        #line 73 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.Label lblAmpHiQNetSubscriptions;
        
        #line default
        #line hidden
        
        
        #line 75 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.ListView lvHiQnetSubscriptions;
        
        #line default
        #line hidden
        
        
        #line 150 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.ListView lvNewSubscription;
        
        #line default
        #line hidden
        
        
        #line 255 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.StackPanel pnlMain;
        
        #line default
        #line hidden
        
        
        #line 256 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal Telerik.Windows.Controls.RadButton radButtonAddSubscription;
        
        #line default
        #line hidden
        
        
        #line 259 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal Telerik.Windows.Controls.RadButton radButtonDeleteSubscription;
        
        #line default
        #line hidden
        
        
        #line 262 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal System.Windows.Controls.StackPanel pnlNew;
        
        #line default
        #line hidden
        
        
        #line 264 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal Telerik.Windows.Controls.RadButton radButtonSaveSubscription;
        
        #line default
        #line hidden
        
        
        #line 267 "..\..\..\Controls\AmplifierUIControl.xaml"
        internal Telerik.Windows.Controls.RadButton radButtonCancelSubscription;
        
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
            System.Uri resourceLocater = new System.Uri("/IDX100 Designer;component/controls/amplifieruicontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Controls\AmplifierUIControl.xaml"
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
            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
            return;
            case 2:
            this.lblAmplifiers = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.lvAmplifiers = ((System.Windows.Controls.ListView)(target));
            
            #line 23 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.lvAmplifiers.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.lvAmplifiers_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 4:
            this.lblAmpName = ((System.Windows.Controls.Label)(target));
            return;
            case 5:
            this.lblAmpIP = ((System.Windows.Controls.Label)(target));
            return;
            case 6:
            this.txtIP = ((System.Windows.Controls.TextBox)(target));
            
            #line 44 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.txtIP.LostFocus += new System.Windows.RoutedEventHandler(this.txtIP_LostFocus);
            
            #line default
            #line hidden
            
            #line 44 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.txtIP.GotFocus += new System.Windows.RoutedEventHandler(this.txtIP_GotFocus);
            
            #line default
            #line hidden
            return;
            case 7:
            this.lblAmpHiQNetSubscriptions = ((System.Windows.Controls.Label)(target));
            return;
            case 8:
            this.lvHiQnetSubscriptions = ((System.Windows.Controls.ListView)(target));
            return;
            case 12:
            this.lvNewSubscription = ((System.Windows.Controls.ListView)(target));
            return;
            case 15:
            this.pnlMain = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 16:
            this.radButtonAddSubscription = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 256 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.radButtonAddSubscription.Click += new System.Windows.RoutedEventHandler(this.radButtonAddSubscription_Click);
            
            #line default
            #line hidden
            return;
            case 17:
            this.radButtonDeleteSubscription = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 259 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.radButtonDeleteSubscription.Click += new System.Windows.RoutedEventHandler(this.radButtonDeleteSubscription_Click);
            
            #line default
            #line hidden
            return;
            case 18:
            this.pnlNew = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 19:
            this.radButtonSaveSubscription = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 264 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.radButtonSaveSubscription.Click += new System.Windows.RoutedEventHandler(this.radButtonSaveSubscription_Click);
            
            #line default
            #line hidden
            return;
            case 20:
            this.radButtonCancelSubscription = ((Telerik.Windows.Controls.RadButton)(target));
            
            #line 267 "..\..\..\Controls\AmplifierUIControl.xaml"
            this.radButtonCancelSubscription.Click += new System.Windows.RoutedEventHandler(this.radButtonCancelSubscription_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 9:
            
            #line 103 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((System.Windows.Controls.TextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.txtHiQNet_GotFocus);
            
            #line default
            #line hidden
            break;
            case 10:
            
            #line 119 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);

            #line default
            #line hidden

            #line 119 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((System.Windows.Controls.TextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.txtStationVariable_GotFocus);

            #line default
            #line hidden
            break;
            case 11:
            
            #line 130 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((Telerik.Windows.Controls.RadComboBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            
            #line 130 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((Telerik.Windows.Controls.RadComboBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.cmboEvent_GotFocus);
            
            #line default
            #line hidden
            break;
            case 13:
            
            #line 161 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            case 14:
            
            #line 178 "..\..\..\Controls\AmplifierUIControl.xaml"
            ((Telerik.Windows.Controls.RadComboBox)(target)).PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.control_PreviewKeyUp);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
