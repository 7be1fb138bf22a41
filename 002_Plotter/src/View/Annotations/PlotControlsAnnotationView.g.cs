#pragma warning disable 1591

namespace Plotter.View.Annotations {
    
    
    /// <summary>
    /// PlotControlsAnnotationView
    /// </summary>
    public partial class PlotControlsAnnotationView : System.Windows.Controls.StackPanel, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Button toggleMarkerNameVisibility;
        
        internal System.Windows.Controls.Button expand;
        
        internal System.Windows.Controls.Button fullScreen;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// PlotControlsAnnotationView
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Evrelix.Plotter;component/view/annotations/plotcontrolsannotationview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\view\annotations\PlotControlsAnnotationView.xaml"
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
            this.toggleMarkerNameVisibility = ((System.Windows.Controls.Button)(target));
            return;
            case 2:
            this.expand = ((System.Windows.Controls.Button)(target));
            return;
            case 3:
            this.fullScreen = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
