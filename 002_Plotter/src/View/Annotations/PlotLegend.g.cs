#pragma warning disable 1591

namespace Plotter.View.Annotations {
    
    
    /// <summary>
    /// PlotLegend
    /// </summary>
    public partial class PlotLegend : System.Windows.Controls.ItemsControl, System.Windows.Markup.IComponentConnector {
        
        internal Plotter.View.Annotations.PlotLegend itemcontrol;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// PlotLegend
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Evrelix.Plotter;component/view/annotations/plotlegend.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\view\annotations\PlotLegend.xaml"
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
            this.itemcontrol = ((Plotter.View.Annotations.PlotLegend)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
