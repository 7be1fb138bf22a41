#pragma warning disable 1591

namespace Plotter.View.BigNumber {
    
    
    /// <summary>
    /// BigNumberView
    /// </summary>
    public partial class BigNumberView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal Plotter.View.BigNumber.BigNumberView BigNumberControl;
        
        internal System.Windows.Controls.StackPanel mainPanel;
        
        internal System.Windows.Controls.Viewbox NumberViewbox;
        
        internal System.Windows.Controls.TextBlock unitText;
        
        internal System.Windows.Controls.TextBlock ChannelName;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// BigNumberView
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Evrelix.Plotter;component/view/bignumber/bignumberview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\view\bignumber\BigNumberView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        /// <summary>
        /// Connect
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.BigNumberControl = ((Plotter.View.BigNumber.BigNumberView)(target));
            return;
            case 2:
            this.mainPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 3:
            this.NumberViewbox = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 4:
            this.unitText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.ChannelName = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
