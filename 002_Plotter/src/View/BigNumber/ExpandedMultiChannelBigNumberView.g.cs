#pragma warning disable 1591

namespace Plotter.View.BigNumber {
    
    
    /// <summary>
    /// ExpandedMultiChannelBigNumberView
    /// </summary>
    public partial class ExpandedMultiChannelBigNumberView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Border BigNumberBorder;
        
        internal System.Windows.Controls.RowDefinition BigNumberRow;
        
        internal System.Windows.Controls.Primitives.UniformGrid ChildGrid;
        
        internal Plotter.View.UserControls.Overlay.PlotOverlayView CalibrationOverlay;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// ExpandedMultiChannelBigNumberView
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Evrelix.Plotter;component/view/bignumber/expandedmultichannelbignumberview.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\view\bignumber\ExpandedMultiChannelBigNumberView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        internal global::System.Delegate _CreateDelegate(global::System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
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
            this.BigNumberBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 2:
            this.BigNumberRow = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 3:
            this.ChildGrid = ((System.Windows.Controls.Primitives.UniformGrid)(target));
            return;
            case 4:
            this.CalibrationOverlay = ((Plotter.View.UserControls.Overlay.PlotOverlayView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
